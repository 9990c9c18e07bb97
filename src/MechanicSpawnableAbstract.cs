using System.Linq;
using System.Collections.Generic;

 /// <summary>
 /// Mechanica Spawnable Abstraction
 ///
 /// This class is base for all mechanics modules of spawnable types like Kakapo, SinkerSnail,
 /// SuspiceBox among others <see cref="MechanicSinkerSnail"/> <see cref="MechanicSurpriseBox"/>.
 /// This abtraction to creates spawning the same element type in specific border (top/bottom).
 /// </summary>
 /// <see cref="MechanicAbstract"/>
 public class MechanicSpawnableAbstract : MechanicElementAbstract, MechanicSpawnableInterface {
  /// <summary>
  /// Columns absent from this list spawn by default.
  /// </summary>
  private List<int> disabledSpawnColumns = new List<int>(9);

  private int concurrentLimit;
  private float probability;
  private readonly SpawningBorder spawningBorder;

  private bool isSpawningEnabled;

  /// <summary>
  /// Element type managed.
  /// </summary>
  public ElementType ElementType {
   get { return elementType; }
  }
  
  /// <summary>
  /// Creates a instance of MechanicSpawnableAbstract
  /// </summary>
  /// <param name="elementType">Element type managed</param>
  /// <param name="border">Board border where this mechanism is autorized to spawn the element type. Default: SpawningBorder.TOP</param>
  public MechanicSpawnableAbstract (ElementType elementType, SpawningBorder border = SpawningBorder.TOP) :base(elementType) {
   this.spawningBorder = border;
   this.isSpawningEnabled = true;
   this.concurrentLimit = 0;
   this.probability = 0;
  }
  
  /// <summary>
  /// Allow or disallow creation spawnable elements in column. By default all column are able to spawn.
  /// </summary>
  /// <param name="column">Column</param>
  /// <param name="spawnable">To allow enter <c>true</c> to disallow enter <c>false</c></param>
  public void setColumnSpawnable (int column, bool spawnable = true) {
   // The IsColumnSpawnable checks keep duplicates out of the list. A column not on the grid is
   // never added.
   if (spawnable) {
    if (!this.IsColumnSpawnable(column)) {
     this.disabledSpawnColumns.Remove(column);
    }
   } else if (this.IsColumnSpawnable(column)) {
    this.disabledSpawnColumns.Add(column);
   }
  }

  protected bool IsColumnSpawnable (int column) {
   bool spawnable = grid.hasColumn(column);
   if (spawnable && disabledSpawnColumns.Contains(column)) {
    spawnable = false;
   }
   return spawnable;
  }
   
  /// <summary>
  /// True only for the border cell of an enabled column. A border other than TOP or BOTTOM matches
  /// no cell.
  /// </summary>
  private bool CellIsSpawning (CellRC rc) {
   bool isSpawning = false;
   if (grid.hasCell(rc) && IsColumnSpawnable(rc.column)) {
    isSpawning = rc.Equals((spawningBorder == SpawningBorder.TOP ? grid.GetColumnTopCell(rc.column)
      : spawningBorder == SpawningBorder.BOTTOM ? grid.GetColumnBottomCell(rc.column)
      : CellHolder.Undefined).rc);
   }
   return isSpawning;
  }

  /// <summary>
  /// Check if mechanic borders can spawn rules
  /// </summary>
  /// <param name="border">Border to check(SpawningBorder)</param>
  /// <returns>returns <code>true</code> if can be spawned<code>false</code> otherwhise</returns>
  public bool CanSpawn (SpawningBorder border) {
   return spawningBorder == border;
  }

  /// <summary>
  /// Determines whether this instance can spawn in specific cell position with a random chance.
  /// </summary>
  /// <param name="rc">Cell where spawn this mechanism</param>
  /// <param name="chance">Random Chance is a value between 0 and 1</param>
  protected virtual bool CanSpawn (CellRC rc, float chance) {
   // Spawns only when chance < probability, so a probability of 0 never spawns. A limit of 0 means
   // unlimited; a limit of 3 with 3 alive blocks spawning.
   if (isSpawningEnabled && chance < probability && (concurrentLimit == 0 || Elements.Count() < concurrentLimit)
     && CellIsSpawning(rc)) {
    return CheckOnGoalMissing();
   }
   return false;
  }

 protected virtual bool CheckOnGoalMissing()
 {
   // A negative rest means no cap and 0 means the goal is done. A rest of 2 allows spawning while
   // fewer than 2 are alive.
   int missingGoal = HDGlobal.LevelConfig.Objective.getGoalRest(new GoalDescriptor(elementType, 0, 0));
   return missingGoal < 0 || (missingGoal > 0 && Elements.Count() < missingGoal);
 }

  /// <summary>
  /// Creates a element when this instance can spawn in specific cell position with a random chance.
  /// </summary>
  /// <param name="rc">Cell where spawn this mechanism</param>
  /// <param name="chance">Random Chance is a value between 0 and 1</param>
  public IElement Spawn (CellRC rc, float chance) {
   if (CanSpawn(rc, chance) == false) { return null; }
   return createElement();
  }

  /// <summary>
  /// Creates a element without checking spawn rules.
  /// </summary>
  public IElement Spawn () {
   // Skips border, chance, limit and goal checks.
   return createElement();
  }

  public virtual void clear () { }

  #region getter / setter.

  /// <summary>
  /// 0 removes the concurrent limit.
  /// </summary>
  public void setConcurrentLimit (int value) {
   this.concurrentLimit = value;
  }
  
  public int getConcurrentLimit () {
   return this.concurrentLimit;
  }

  public void setProbability (float value) {
   this.probability = value;
  }

  public float getProbability () {
   return this.probability;
  }
  #endregion getter / setter.

  /// <summary>
  /// Spawning is disabled while retained and re-enabled on release.
  /// </summary>
  protected override bool onRetain () {
   bool retain = base.onRetain();
   this.SetSpawningEnabled(retain == false);

   return retain;
  }
  
  protected override void onRelease () {
   this.SetSpawningEnabled(true);
   base.onRelease();
  }

  protected virtual void SetSpawningEnabled (bool value = true) {
   this.isSpawningEnabled = value;
  }
 }

using System;
using System.Linq;
using strange.extensions.injector.api;

 /// <summary>
 /// Mechanica Base Abstraction
 /// 
 /// This class is base for all mechanics modules. Where mechanics are a set of function
 /// that affect to game; Exclusively impact on elements.
 /// 
 /// List of mechanics
 /// - MechanicSpawnable: See <see cref="MechanicSpawnableInterface"/>
 /// - MechanicKakaoFeather: See <see cref="MechanicKakapoFeather"/>
 /// - MechanicPaperLanternLamp: See <see cref="MechanicPaperLanternLamp"/>
 /// - MechanicSinker: See <see cref="MechanicSinker"/>
 /// - MechanicSnailSinkerElement: See <see cref="MechanicSinkerSnail"/>
 /// - MechanicSinkerTurtle: See <see cref="MechanicSinkerTurtle"/>
 /// - MechanicSpies: See <see cref="MechanicSpider"/>
 /// - MechanicSpreadingGrass: See <see cref="MechanicSpreadingGrass"/>
 /// - MechanicSurpriseBox: See <see cref="MechanicSurpriseBox"/>
 /// - MechanicTorch: See <see cref="MechanicTorch"/>
 /// </summary>
 public abstract class MechanicAbstract : MechanicInterface {
  /// <summary>
  /// Grid Injected instance
  /// </summary>
  [Inject]
  public Grid grid { get; set; }
  
  [Inject]
  public ViewInterface viewInterface { get; set; }
    
  public bool Retain { get; private set; }

  /// <summary>
  /// Creates a instance of MechanicAbstract, and set Retain as false.
  /// </summary>
  public MechanicAbstract () {
   this.Retain = false;
  }

  /// <summary>
  /// Initialize Mechanic abstract by registering it in the grid.
  /// </summary>
  [PostConstruct]
  public virtual void init () {
   // Runs after injection, so grid is already set.
   this.grid.AddMechanic(this);
  }
  
  /// <summary>
  /// Retain Mechanic state from regular operation
  /// </summary>
  public void retain () {
   // Retaining again is ignored. If onRetain returns false, the mechanic stays unretained and a
   // later retain tries again.
   if (this.Retain == false) {
    this.Retain = this.onRetain();
   }
  }
  
  protected virtual bool onRetain () { return true; }

  /// <summary>
  /// Release Mechanic state from retain state
  /// </summary>
  public void release () {
   // onRelease runs only after a successful retain, and at most once per retain.
   if (this.Retain) {
    this.Retain = false;
    onRelease();
   }
  }
 
  protected virtual void onRelease () { }

  /// <summary>
  /// Propagate a event to grid to select a random element and return it.
  /// </summary>
  protected IElement findReplaceElement () {
   // Asks the grid for a single candidate. Returns null when none is found.
   ElementList replaces = grid.findReplaceableElements(1);
   return replaces.Count <= 0 ? null : replaces.ElementAt(0);
  }

  public abstract void reset();
 }

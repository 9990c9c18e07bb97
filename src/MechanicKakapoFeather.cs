using strange.extensions.injector.api;
using strange.extensions.pool.api;

 /// <summary>
 /// Mechanica Kakapó Feather
 /// 
 /// Create Kakapo and place on grid after feather consumption
 /// </summary>
 /// <see cref="MechanicAbstract"/>
 /// <seealso cref="MechanicSpawnableAbstract"/>
 public sealed class MechanicKakapoFeather : MechanicSpawnableAbstract {

  [Inject (ElementType.KAKAPO)]
  public IPool kakapoPool { get; set; }

  [Inject]
  public ElementRouteMap elementRouteMap { get; set; }

  private ElementList kakapoGroup = new ElementList();

  /// <summary>
    /// Creates a instance of MechanicKakaoFeather and execute the base constructor passing the element type and spawning order
    /// </summary>
    public MechanicKakapoFeather() : base(ElementType.KAKAPO_FEATHER, SpawningBorder.TOP) { }

  /// <summary>
  /// Creates a element with specific color
  /// </summary>
  /// <param name="color">Color of element</param>
  /// <returns>Element created</returns>
  public IElement createElement (ElementColor color) {

   IElement element = base.createElement();
   elementCreator.EnsureElementColor(element, color);

   return element;
  }

  /// <summary>
  /// Creates a element without color
  /// </summary>
  /// <returns>Element created</returns>
  public override IElement createElement () { return createElement(ElementColor.NONE); }

  /// <summary>
  /// Takes a kakapo from the pool, sets its color and tracks it in kakapoGroup. Returns null and
  /// tracks nothing when the pool gives no ElementKakapo.
  /// </summary>
  public IElement CreateKakapo (ElementKakapo.Color color)
  {
   ElementKakapo kakapo = kakapoPool.GetInstance() as ElementKakapo;

   if (kakapo != null)
   {
    kakapo.SetColor(color);
    kakapoGroup.Add(kakapo);
   }

   return kakapo;
  }

  /// <summary>
  /// A kakapo may leave only while it is on the grid and sits in the top cell of its column.
  /// </summary>
  bool CheckKakapoOnQuit(IElement element)
  {
   bool retain = false;

   if (grid.ContainsElement(element))
   {
    CellHolder cellTop = grid.GetColumnTopCell(element.RC.column);
    retain = element.Holder == cellTop;
   }

   return retain;
  }

  public override void clear ()
  {
   ElementList removes = new ElementList();

   // The index advances only when nothing was removed, because RemoveAt shifts the next kakapo
   // into slot i.
   for (int i = 0; i < kakapoGroup.Count;)
   {
    IElement element = kakapoGroup[i];
    if (CheckKakapoOnQuit(element))
    {
     removes.Add(element);
     kakapoGroup.RemoveAt(i);
    }
    else
    {
     i++;
    }
   }

   // Removed kakapos are cleared only after the scan has finished with kakapoGroup.
   if (removes.Count > 0)
   {
    removes.ForEach(e => {
        e.clear(true);
    });
    removes.Clear();
   }
  }

  /// <summary>
  /// Tries kakapos in random order on a copy. A kakapo that cannot move is dropped from the copy
  /// only, so kakapoGroup is unchanged. Returns null when the group is empty or no kakapo can move.
  /// </summary>
  public IElement FindKakapo()
  {
   IElement kakapo = null;

   if (kakapoGroup.Count > 0)
   {
    ElementList candidates = new ElementList(kakapoGroup);
    while (kakapo == null && candidates.Count > 0)
    {
     int index = UnityEngine.Random.Range(0, candidates.Count);
     IElement candidate = candidates[index];
     if (TryCreateKakapoRoute(candidate))
     {
      kakapo = candidate;
     }
     else
     {
      candidates.RemoveAt(index);
     }
    }
    candidates.Clear();
   }

   // The climb is handed to the view at once, as the butterflies' moves are.
   if (kakapo != null)
   {
    for (int i = 0; i < elementRouteMap.Count(); i++)
     elementRouteMap.getElementRoute(i).element.SetElementActive();
    viewInterface.onElementMoved(false);
   }

   return kakapo;
  }

  /// <summary>
  /// Walks upward from the cell above the kakapo and stops at the first step that succeeds. An
  /// empty cell means a move, a movable neighbor means a swap, and any other neighbor ends the walk
  /// in place with the current cell recorded.
  /// </summary>
  bool TryCreateKakapoRoute(IElement kakapo)
  {
   bool reached = false;

   if (grid.ContainsElement(kakapo))
   {
    CellRC rc = kakapo.RC.up;
    while (reached == false && grid.hasCell(rc))
    {
     Grid.Cell cell = grid.getCell(rc);
     if (cell != null)
     {
      IElement neargbor = grid.getElement(cell.RC, kakapo.Layer);
      if (neargbor == null)
      {
       reached = grid.moveElement(kakapo, new CellHolder(rc, kakapo.Layer));
       if (reached)
       {
        elementRouteMap.addRoutePoint(kakapo);
       }
      }
      else if (neargbor as IElementMovable != null)
      {
       reached = grid.swapElement(kakapo, neargbor);
       if (reached)
       {
        elementRouteMap.addRoutePoint(neargbor);
        elementRouteMap.addRoutePoint(kakapo);
       }
      }
      else
      {
       elementRouteMap.addRoutePoint(kakapo);
       reached = true;
      }
     }
     // Rows decrease toward the top, so the walk continues upward past missing cells and failed
     // moves.
     rc.row--;
    }
   }

   return reached;
  }
 }

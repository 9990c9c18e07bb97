using System.Collections.Generic;
using strange.extensions.injector.api;
using strange.extensions.pool.api;
using UnityEngine;
using DG.Tweening;

 /// <summary>
 /// Mechanica Spider
 /// 
 /// Generate spider planks and spiders.
 /// </summary>
 /// <see cref="MechanicElementAbstract"/>
 public sealed class MechanicSpider : MechanicElementAbstract
 {
  // Key element to create spider places,
  // the place elements can have spiders inside.
  private IPool spiderPlankPool;

  // Visitor for search near place
  SpiderPlankVisitor spiderPlankVisitor;

  /// <summary>
  /// Create a instance of MechanicSpider
  /// </summary>
  public MechanicSpider () : base (ElementType.SPIDER)
  {
   // One visitor is reused for every search and is reset before each use.
   spiderPlankVisitor = new SpiderPlankVisitor();
  }

  /// <summary>
  /// Disparado al iniciar el mecanismo de spider
  /// </summary>
  public override void init ()
  {
   base.init();

   spiderPlankPool = elementCreator.getElementPool(ElementType.SPIDER_PLANK);
  }

  /// <summary>
  /// The default charge is 2. Returns null when no SPIDER_PLANK pool exists, and charge is set only
  /// on resistible elements.
  /// </summary>
  public IElement CreateSpiderPlank(int charge = 2)
  {
   IElement element = null;

   if (spiderPlankPool != null)
   {
    element = spiderPlankPool.GetInstance() as IElement;
    if (element as IElementResistible != null)
    {
     (element as IElementResistible).initCharge(charge);
    }
   }

   return element;
  }

  /// <summary>
  /// Retain Mechanic state from regular operation instructed by grid
  /// </summary>
  /// <returns>Can be retained if there a element.</returns>
  protected override bool onRetain ()
  {
   // With no spiders, retain fails, so a later release never calls onRelease.
   return base.onRetain() && Elements.Count > 0;
  }

  /// <summary>
  /// Release Mechanic state from retain state instructed by grid.
  /// </summary>
  protected override void onRelease ()
  {
   base.onRelease();
   // The count is read once, so the loop ignores spiders added while others move.
   for (int i = 0, e = Elements.Count; i < e; i++)
   {
    ElementSpider spider = Elements[i] as ElementSpider;
    if (spider != null)
    {
     spider.TryToMove();
    }
   }
  }

  /// <summary>
  /// Returns a random spider-free plank next to the cell, chosen among those with the highest
  /// charge. Returns null if there is none.
  /// </summary>
  public ElementSpiderPlank FindPlankNextToCell(CellHolder cellHolder)
  {
   spiderPlankVisitor.Reset();
   grid.AcceptNextToCell(spiderPlankVisitor, cellHolder);
   return spiderPlankVisitor.Random();
  }

  // Class to find spider places easy caharging
  private sealed class SpiderPlankVisitor : ElementVisitorInterface
  {
   List<ElementSpiderPlank> plankList = new List<ElementSpiderPlank>(4);

   int maxChargePlank = 0;

   public void Reset()
   {
    plankList.Clear();
    maxChargePlank = 0;
   }

   public ElementSpiderPlank Random()
   {
    ElementSpiderPlank plank = null;

    int count = plankList.Count;
    if (count > 0)
    {
     int index = UnityEngine.Random.Range(0, count);
     plank = plankList[index];
    }

    return plank;
   }

   #region ElementVisitorInterface.

   /// <summary>
   /// A higher charge resets the list, equal charges are appended and lower ones left out. For
   /// charges 1, 2, 1, 2 the list ends with the two charge-2 planks. Since the maximum starts at 0,
   /// charge-0 planks still count when nothing higher is seen.
   /// </summary>
   void ElementVisitorInterface.VisitElement (IElement element)
   {
    ElementSpiderPlank plank = element as ElementSpiderPlank;
    if (plank != null && plank.ContainsSpider(null) == false)
    {
     int charge = plank.GetCharge();
     if (charge > maxChargePlank)
     {
      Reset();
      maxChargePlank = charge;
     }
     if (charge == maxChargePlank)
      plankList.Add(plank);
    }
   }

   #endregion ElementVisitorInterface.

  }
 }

using System.Collections.Generic;
using strange.extensions.injector.api;
using strange.extensions.pool.api;

 /// <summary>
 /// Mechanica Element Abstraction
 /// 
 /// This class is base for all mechanics modules of element types. Where MechanicElementAbstract
 /// is a extention of MechanicAbstract <see cref="MechanicAbstract"/>.
 /// </summary>
 /// <see cref="MechanicAbstract"/>
 public abstract class MechanicElementAbstract : MechanicAbstract {
  /// <summary>
  /// Element Creator injected
  /// </summary>
  [Inject]
  public ElementCreator elementCreator { get; set; }
  
  protected readonly ElementType elementType;
  
  private IPool elementPool;
  /// <summary>
  /// Only elements created through this mechanic are tracked.
  /// </summary>
  protected ElementList Elements = new ElementList(10);
  
  /// <summary>
  /// Create a instance of MechanicElementAbstract
  /// </summary>
  /// <param name="elementType">Element type managed.</param>
  public MechanicElementAbstract (ElementType elementType) { this.elementType = elementType; }  
  
  public override void init () {
   base.init();

   // Returns null from createElement for good if no pool exists for the type.
   this.elementPool = this.elementCreator.getElementPool(this.elementType);
  }
  /// <summary>
  /// Creates a instance of a element type signed for this mechanic.
  /// </summary>
  /// <returns>new instance of element</returns>
  public virtual IElement createElement () {
   IElement element = null;
   if (this.elementPool != null) {
    element = this.elementPool.GetInstance() as IElement;
    if (element != null) {
     this.Elements.Add(element);
    }
   }

   return element;
  }

  /// <summary>
  /// Charge is set only on resistible elements. Others are returned unchanged.
  /// </summary>
  public virtual IElement createElement(int charge) {
   IElement element = this.createElement();
   if (element as IElementResistible != null) {
    (element as IElementResistible).initCharge(charge);
   }
   return element;
  }

  public virtual bool canClear (IElement element) {
   return Contains(element);
  }
  
  public bool Contains (IElement element) {
   return element != null && Elements.Contains(element);
  }
  
  /// <summary>
  /// An element is removed only when canClear allows it, so subclasses can veto removal.
  /// </summary>
  public virtual bool clear (IElement element) {
   bool result = false;
   if (canClear(element)) {
    result = Elements.Remove(element);
   }
   return result;
  }

  /// <summary>
  /// Forgets tracked elements without clearing them or returning them to the pool.
  /// </summary>
  public override void reset () {
   this.Elements.Clear();
  }
 }

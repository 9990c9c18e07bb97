/*
 * Base for mechanics whose elements spread a second element type onto the board. init fetches the
 * pool for that spread type, and CreateSpread draws from it. SpreadFrom asks the grid for
 * replaceable elements and pairs each passive one with a new spread element in the replace
 * command. It records their tokens and data in the two shared lists and hands these to the view,
 * with the command's Execute as the callback.
 */
using System.Collections.Generic;
using strange.extensions.injector.api;
using strange.extensions.pool.api;
using DG.Tweening;

 public abstract class MechanicSpreadableAbstract : MechanicElementAbstract {
  #region injections.

  [Inject]
  public ElementReplaceCommand elementReplaceCommand { get; set; }
  #endregion injections.

  protected List<Token> replaceElements;
  protected List<ElementData> spreadElements;

  readonly ElementType spreadType;
  private IPool spreadPool;

  public MechanicSpreadableAbstract (ElementType elementType, ElementType spreadType) : base(elementType) {
   this.spreadType = spreadType;
   this.replaceElements = new List<Token>();
   this.spreadElements = new List<ElementData>();
  }

  public override void init () {
   base.init();

   this.spreadPool = elementCreator.getElementPool(spreadType);
  }

  public virtual IElement CreateSpread (ElementSpreadableAbstract originElement = null) {
   return spreadPool.GetInstance() as IElement;
  }

  /// <summary>
  /// Forwards the release to each spreadable element; unlike the other overrides, it does not call
  /// the base release.
  /// </summary>
  protected override void onRelease () {
   foreach (IElement e in Elements) {
    ElementSpreadableAbstract spreadable = e as ElementSpreadableAbstract;
    if (spreadable != null) {
     spreadable.release();
    }
   }
  }

  public void SpreadFrom (ElementSpreadableAbstract originElement) {
   if (originElement != null) {
    var elements = grid.findReplaceableElements(originElement.GetSpreadQuantity());
    this.replaceElements.Clear();
    this.spreadElements.Clear();

    elements.ForEach(element => {
     IElement newElement = null;
     // Null and non-passive entries are skipped, so fewer elements than the spread quantity may be
     // replaced.
     if (element != null && element.IsPassive()) {
      newElement = this.CreateSpread(originElement);
      if (newElement != null) {
       element.SetElementActive();
       elementReplaceCommand.setReplacement(element, newElement);

       this.replaceElements.Add(element.Token);
       this.spreadElements.Add(newElement.toElementData());
      }
     }
    });

    elements.Clear();
    viewInterface.SpreadElements(originElement.Token, this.spreadElements, this.replaceElements, elementReplaceCommand.Execute);
   }
  }
 }

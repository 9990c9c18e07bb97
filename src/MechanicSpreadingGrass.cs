using System.Linq;
using System.Collections.Generic;
using strange.extensions.injector.api;
using UnityEngine;
using DG.Tweening;

  /// <summary>
  /// Mechanica SpreadingGrass
  ///
  /// Create grass and spread it on the elements near a grass cell.
  /// </summary>
  /// <see cref="MechanicAbstract"/>
  public sealed class MechanicSpreadingGrass : MechanicElementAbstract {

    public MechanicSpreadingGrass () : base(ElementType.SPREADING_GRASS) { }
    
    /// <summary>
    /// Spread grass on destination elements when source cell has grass.
    /// </summary>
    public void Spread (CellRC source, IEnumerable<IElement> destination) {
      // Not Elements means that grass is not enable.
      if (grid.hasCell(source) && this.Elements.Count > 0 &&
        destination != null && destination.Count() > 0) {

        IElement isGrassElement = grid.getElement(source, ElementLayer.SUBSTATE);
        if (isGrassElement as ElementSpreadingGrass != null) {
          this.Spread(destination);
        }
      }
    }

    /// <summary>
    /// Grass is placed under every cell each destination covers. CompleteChange then runs on all
    /// tracked grass, old and new.
    /// </summary>
    private void Spread (IEnumerable<IElement> destination) {
      if (destination != null && destination.Count() > 0) {
         foreach (IElement e in destination) {
           grid.ForEachElementCell(e, (CellHolder cell) => {
            this.Spread(cell.rc);
          });
        }
        foreach (IElement e in this.Elements) {
          e.CompleteChange();
        }
      }
    }

    /// <summary>
    /// Spread grass in nearest elements when any source element stands on grass.
    /// </summary>
    public void Spread (IEnumerable<IElement> source, IEnumerable<IElement> destination) {
      // Not Elements means that grass is not enable.
      if (source != null && source.Any() && this.Elements.Any() && destination != null && destination.Any()) {
        bool succeed = false;
        foreach (IElement sourceElement in source) {
          grid.ForEachElementCell(sourceElement, (CellHolder cell) => {
            if (grid.getElement(cell.rc, ElementLayer.SUBSTATE) as ElementSpreadingGrass != null) {
              succeed = true;
            }
          });
          if (succeed) { break; }
        }
        if (succeed) {
          this.Spread(destination);
        }
      }
    }

    /// <summary>
    /// Spread grass in specific cell
    /// </summary>
    /// <param name="rc">Cell where spread this grass</param>
    private ElementSpreadingGrass Spread (CellRC rc) {
      ElementSpreadingGrass element = null;
      CellHolder holder = new CellHolder(rc, ElementLayer.SUBSTATE);

      if (grid.getElement(holder) == null) {
        element = this.createElement() as ElementSpreadingGrass;
        if ( element != null) {
          this.grid.setElement(element, holder);
          this.viewInterface.onElementCreatingStart(element.toElementData());
        }
      }

      return element;
    }

    /// <summary>
    /// Each grass created is counted toward the level objective immediately.
    /// </summary>
    public override IElement createElement () {
      ElementSpreadingGrass element = base.createElement() as ElementSpreadingGrass;
      if ( element != null) {
        HDGlobal.LevelConfig.Objective.MeasureGoal(element.GoalDescriptor, true);
      }
      return element;
    }

  }

/*
 * Base for sinker mechanics that spawn from the top and are cleared once nothing sits below them
 * in their column. clear first gathers every clearable element, then retains the mechanic, which
 * turns spawning off, then rebuilds Elements without them, and only then clears each one.
 */
using System.Collections.Generic;
using System.Linq;
using strange.extensions.injector.api;
using UnityEngine;

  public abstract class MechanicSinker : MechanicSpawnableAbstract {
    /// <summary>
    /// Creates a instance of MechanicSinker
    /// </summary>
    public MechanicSinker (ElementType elementType) : base(elementType, SpawningBorder.TOP) {
    }

    public override void clear () {
      ElementList removes = new ElementList();
      foreach (IElement el in Elements) {
        if (this.canClear(el)) {
          removes.Add(el);
        }
      }

      if (removes.Count > 0) {
        this.retain();
        var remaining = Elements.Except(removes).ToList();
        this.Elements.Clear();
        this.Elements.AddRange(remaining);
        removes.ForEach(e => {
          e.clear(true);
        });
      }
    }

    public override bool canClear (IElement element) {
      bool clearable = false;

      if (base.canClear(element) && grid.ContainsElement(element)) {
        bool empty = false;
        // Scans the rows below the element down to the last row and stops at the first non-null
        // entry; the element is clearable only when none is found, so an element on the last row
        // always qualifies.
        for (int n = element.RC.row + 1; !empty && n < grid.RowCount; n++) {
          empty = grid[n, element.RC.column] != null;
        }
        clearable = !empty;
      }

      return clearable;
    }
  }

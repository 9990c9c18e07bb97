using System.Linq;
using System.Collections.Generic;
using UnityEngine;

  public sealed class ElementRouteMap {

    public class ElementRouteData {
      public IElement element;
      public RouteList route = new RouteList(CAPACITY);
    }

    /// <summary>
    /// Route data objects preallocated for the map.
    /// </summary>
    const int CAPACITY = 81;

    // Actual state of element route added.
    private int _count;
    private List<ElementRouteData> _elementRouteMap = new List<ElementRouteData>(CAPACITY);
    
    // state elementRoute creation.
    // is like a pool to reuse childs created in previous rounds.
    private int _elementRoutePoolIndex;
    /// <summary>
    /// Entries are reused across rounds. Clear rewinds the index, and the route is cleared when an
    /// entry is handed out again.
    /// </summary>
    private List<ElementRouteData> _elementRoutePool = new List<ElementRouteData>(CAPACITY);

    public ElementRouteMap () {
      addElementRoute(CAPACITY);
    }

    /// <summary>
    /// Add a pool of elementRouteData to reuse them in next round of game.
    /// </summary>
    private void addElementRoute (int count) {
      for (int i = 0; i < count; i++) {
        _elementRoutePool.Add(new ElementRouteData());
      }
    }

    /// <summary>
    /// How many route are added.
    /// </summary>
    public int Count () {
      return this._count;
    }

    /// <summary>
    /// Clear the routes and refresh the state.
    /// </summary>
    public void Clear () {
      // The pool is kept, so the next round reuses the same objects.
      this._elementRouteMap.Clear();
      this._elementRoutePoolIndex = 0;
      this._count = 0;
    }

    /// <summary>
    /// Get element which is moving in relation its route index.
    /// </summary>
    public ElementRouteData getElementRoute (int index) {
      return this._elementRouteMap[index];
    }

    /// <summary>
    /// Pop first route added and remove it.
    /// When remove a route from the array also decrement counter.
    /// </summary>
    public ElementRouteData PopElementRoute () {
      // Routes are popped in insertion order. Removing from the front shifts the remaining
      // entries.
      ElementRouteData elementRoute = null;

      if (_count > 0) {
        elementRoute = _elementRouteMap[0];
        _elementRouteMap.RemoveAt(0);
        _count--;
      }
      return elementRoute;
    }

    /// <summary>
    /// Remove element from routes.
    /// When remove a route from the array also decrement counter.
    /// </summary>
    public bool RemoveElementRoute (IElement element) {
      bool result = false;

      ElementRouteData elementRoute = null;
      foreach (var routeData in _elementRouteMap) {
        if (routeData.element == element) {
          elementRoute = routeData;
          break;
        }
      }

      if (elementRoute != null) {
        result = _elementRouteMap.Remove(elementRoute);
        if (result) {
          _count--;
        }
      }

      return result;
    }

    /// <summary>
    /// Remove element from routes by index.
    /// </summary>
    public void RemoveElementRouteAt (int index) {
      // _count always mirrors the number of entries in the map.
      if (_count > 0 && index < _count) {
        _elementRouteMap.RemoveAt(index);
        _count--;
      }
    }

    /// <summary>
    /// Add point of elementRoute mapping states of elements in scene.
    /// </summary>
    public void addRoutePoint (IElement element) {
      // Records the element's current holder, so call this after the move.
      this.addRoutePoint(element, element.Holder);
    }

    public void addRoutePoint (IElement element, CellHolder point ) {
      ElementRouteData elementRoute = getElementRoute(element);
      if (elementRoute != null) {
        elementRoute.route.Add(point);
      }
    }

    /// <summary>
    /// Get elementRoute related to element if not exist it creates a new ElementRouteData
    /// or get deactivated route used in previous round.
    /// </summary>
    private ElementRouteData getElementRoute (IElement element) {
      ElementRouteData elementRoute = null;

      foreach (var routeData in _elementRouteMap) {
        if (routeData.element == element) {
          elementRoute = routeData;
          break;
        }
      }

      // When the pool is exhausted it grows by one entry at a time.
      if (elementRoute == null) {
        if (_elementRoutePoolIndex >= _elementRoutePool.Count()) {
          addElementRoute(1);
        }

        elementRoute = _elementRoutePool[_elementRoutePoolIndex];
        _elementRoutePoolIndex++;
        elementRoute.element = element;
        elementRoute.route.Clear();

        _elementRouteMap.Add(elementRoute);
        _count++;
      }

      return elementRoute;
    }

    /// <summary>
    /// Search element into elementRoute list.
    /// </summary>
    public bool Contains (IElement element) {
      bool result = false;
      foreach (var route in _elementRouteMap) {
        if (route.element == element) {
          result = true;
          break;
        }
      }
      return result;
    }
  }

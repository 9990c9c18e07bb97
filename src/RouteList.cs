/*
 * A list of cell holders; ElementRouteMap appends an element's successive positions to one.
 */
using System.Collections.Generic;

 public class RouteList : List<CellHolder>
 {
  public RouteList(RouteList collection) : base(collection) { }

  public RouteList() : base () { }

  public RouteList(int capacity) : base(capacity) { }
 }

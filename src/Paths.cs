/*
 * Pairs an origin and destination cell; Distance gives their straight-line span through
 * CellHolder's conversion to Vector3. GridPathList names a list of paths.
 */
using System.Collections.Generic;
using UnityEngine;

public class GridPath {

    public CellHolder origin;
    public CellHolder destination;

    public GridPath() { }

    public GridPath(CellHolder origin, CellHolder destination)
    {
        this.origin = origin;
        this.destination = destination;
    }

    public float Distance()
    {
        return Vector3.Distance(origin, destination);
    }
}

public class GridPathList : List<GridPath> {}

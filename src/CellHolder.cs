/*
 * Pairs a grid cell position with an element layer, giving value equality over both and
 * conversions to and from Unity's Vector3 (column as x, row as y, layer as z). GridCellHolderList
 * is the List of these used to collect flyer targets.
 */
using System;
using System.Collections.Generic;

public struct CellHolder
{
    /// <summary>
    /// Shared value returned by Undefined: an undefined cell on the TOP layer.
    /// </summary>
    private static CellHolder undefined = new CellHolder(CellRC.Undefined, ElementLayer.TOP);

    public CellRC rc;
    public ElementLayer layer;

	public CellHolder(int row, int column, ElementLayer layer) : this(new CellRC(row, column), layer)
    {

    }


	public CellHolder(CellRC rc, ElementLayer layer)
    {
        this.rc = rc;
        this.layer = layer;
    }


    public CellHolder(CellHolder value) : this(value.rc, value.layer)
    {

    }


    public static CellHolder Undefined
    {
        get
        {
            return undefined;
        }
    }

    /// <summary>
    /// Shifts the cell's hash left by two bits and XORs in the layer's integer value.
    /// </summary>
    public override int GetHashCode()
    {
        return (rc.GetHashCode() << 2) ^ (int)layer;
    }
    

    /// <summary>
    /// obj must be a boxed CellHolder; any other object, or null, makes the cast throw instead of
    /// returning false.
    /// </summary>
    public override bool Equals(object obj)
    {
        return Equals((CellHolder)obj);
    }


    /// <summary>
    /// Validity depends only on the cell; the layer is not checked.
    /// </summary>
    public bool IsValid()
    {
        return rc.IsValid();
    }


    public bool Equals(CellHolder that)
    {
        return rc == that.rc && layer == that.layer;
    }


    public static bool operator ==(CellHolder left, CellHolder right)
    {
        return left.Equals(right);
    }


    public static bool operator !=(CellHolder left, CellHolder right)
    {
        return !left.Equals(right);
    }


    public override string ToString()
    {
        return string.Format("{0} (row:{1}, column:{2}, layer:{3})", GetType().Name, rc.row, rc.column, layer);
    }


    public static implicit operator UnityEngine.Vector3(CellHolder gridCellHolder)
    {
        return new UnityEngine.Vector3(gridCellHolder.rc.column, gridCellHolder.rc.row, (int)gridCellHolder.layer);
    }

    /// <summary>
    /// The (int) casts truncate each component toward zero, so (3.7, 2.2, 0) gives row 2, column 3,
    /// layer 0.
    /// </summary>
    public static implicit operator CellHolder(UnityEngine.Vector3 vector)
    {
        return new CellHolder((int)vector.y, (int)vector.x, (ElementLayer)vector.z);
    }
}


public class GridCellHolderList : List<CellHolder>
{
    public GridCellHolderList()
    {

    }
}

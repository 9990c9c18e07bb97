/*
 * Passes equality and hashing straight to CellHolder's own Equals and GetHashCode, for use by
 * hashed collections.
 */
using System.Collections.Generic;

public struct CellHolderComparer : IEqualityComparer<CellHolder> {
    public bool Equals(CellHolder x, CellHolder y) {
        return x.Equals(y);
    }

    public int GetHashCode(CellHolder cellHolder) {
        return cellHolder.GetHashCode();
    }
}

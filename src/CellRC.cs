/*
 * Grid coordinate held as a row and column pair, with neighbour steps, value equality and
 * conversions to and from Unity's Vector2. In a Vector2, x holds the column and y the row.
 */
using UnityEngine;

public struct CellRC {
    public int row;
    public int column;

    public CellRC(int row, int column) {
        this.row = row;
        this.column = column;
    }

    /// <summary>
    /// The float casts truncate toward zero, so (2.9f, -0.5f) gives row 2, column 0.
    /// </summary>
    public CellRC(float row, float column) : this((int)row, (int)column) { }

    public CellRC(CellRC rc) : this(rc.row, rc.column) { }

    /// <summary>
    /// Rows grow downward: up subtracts one from row and down adds one.
    /// </summary>
    public CellRC up { get { return new CellRC(row - 1, column); } }

    public CellRC down { get { return new CellRC(row + 1, column); } }

    public CellRC left { get { return new CellRC(row, column - 1); } }

    public CellRC right { get { return new CellRC(row, column + 1); } }

    /// <summary>
    /// Undefined is (-1, -1); IsValid rejects it, as it rejects any cell with a negative row or
    /// column.
    /// </summary>
    public static CellRC Undefined { get; } = new CellRC(-1, -1);

    public bool IsValid() {
        return row >= 0 && column >= 0;
    }

    public override int GetHashCode() {
        // The row is shifted left by two and then XORed with the column, so (1, 3) gives 4 ^ 3 =
        // 7. Distinct cells can share a hash: (0, 4) and (1, 0) both give 4.
        return (row << 2) ^ column;
    }

    public override bool Equals(object obj) {
        return Equals((CellRC)obj);
    }

    public bool Equals(CellRC rc) {
        return column == rc.column && row == rc.row;
    }

    public static bool operator ==(CellRC leftRC, CellRC rightRC) {
        return leftRC.column == rightRC.column && leftRC.row == rightRC.row;
    }

    public static bool operator !=(CellRC leftRC, CellRC rightRC) {
        return leftRC.column != rightRC.column || leftRC.row != rightRC.row;
    }

    public static implicit operator CellRC(Vector2 vector2) {
        return new CellRC((int)vector2.y, (int)vector2.x);
    }

    public static implicit operator Vector2(CellRC rc) {
        return new Vector2(rc.column, rc.row);
    }

    public override string ToString() {
        return string.Format("(row:{0} col:{1})", row, column);
    }
}

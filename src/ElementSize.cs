/*
 * Integer width and height pair with value equality, hashing and implicit conversions to and from
 * Unity's Vector2; One and Double build 1x1 and 2x2 sizes.
 */
using UnityEngine;

public struct ElementSize
{
	public int width;
	public int height;

	static ElementSize unitSize
	{
		get { return new ElementSize(1, 1); }
	}

	static ElementSize doubleSize
	{
		get { return new ElementSize(2, 2); }
	}

	public static ElementSize One
	{
		get { return unitSize; }
	}

	public static ElementSize Double
	{
		get { return doubleSize; }
	}

	public ElementSize(int width, int height)
	{
		this.width = width;
		this.height = height;
	}

	public override int GetHashCode()
	{
		// Example: (2,2) gives (2<<2)^2 = 8^2 = 10; different sizes can share a hash, and Equals
		// then tells them apart.
		return ((height << 2) ^ width);
	}

	public override bool Equals(object obj)
	{
		return Equals((ElementSize)obj);
	}

	public bool Equals(ElementSize size)
	{
		return ((width == size.width) && (height == size.height));
	}

	// OPERATORS

	public static bool operator ==(ElementSize leftSize, ElementSize rightSize)
	{
		return ((leftSize.width == rightSize.width) && (leftSize.height == rightSize.height));
	}

	public static bool operator !=(ElementSize leftSize, ElementSize rightSize)
	{
		return !((leftSize.width == rightSize.width) && (leftSize.height == rightSize.height));
	}

	public static implicit operator ElementSize(Vector2 vector2)
	{
		// The int casts truncate toward zero, so (1.9, -2.7) becomes (1, -2).
		return new ElementSize((int)vector2.x, (int)vector2.y);
	}

	public static implicit operator Vector2(ElementSize size)
	{
		return new Vector2(size.width, size.height);
	}

	public override string ToString()
	{
		// Prints the type name and both fields, for example ElementSize(2,2).
		return string.Format("{0}({1},{2})", GetType().Name, width, height);
	}
}

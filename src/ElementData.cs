/// <summary>
/// Value snapshots of an element's saved state. ElementData adds a single nested ElementChildData
/// and a free custom object to the fields both types share, so nesting stops at one level. Implicit
/// conversions copy the shared fields across. Turning child data into ElementData leaves child
/// empty and custom null, and turning ElementData into child data drops both. The Holder property
/// reads or writes the cell and layer together as one CellHolder.
/// </summary>
public struct ElementData
{
	public Token token;
	public ElementType type;
	public int color;
	public int charge;
	public ElementSize size;
	public CellRC rc;
	public ElementLayer layer;
	public bool isSwappable;
	public GoalDescriptor option;
	public ElementChildData child;
	public bool active;
	public object custom;
	public bool hasBean;

	public CellHolder Holder
	{
		get { return new CellHolder(rc, layer); }
		set { rc = value.rc; layer = value.layer; }
	}

	public ElementData(ElementChildData data)
	{
		token = data.token;
		type = data.type;
		color = data.color;
		charge = data.charge;
		size = data.size;
		rc = data.rc;
		layer = data.layer;
		isSwappable = data.isSwappable;
		option = data.option;
		child = new ElementChildData();
		active = data.active;
		custom = null;
		hasBean = data.hasBean;
	}

	public static implicit operator ElementData(ElementChildData value)
	{
		return new ElementData(value);
	}
}

public struct ElementChildData
{
	public Token token;
	public ElementType type;
	public int color;
	public int charge;
	public ElementSize size;
	public CellRC rc;
	public ElementLayer layer;
	public bool isSwappable;
	public GoalDescriptor option;
	public bool active;
	public bool hasBean;

	public ElementChildData(ElementData elementData)
	{
		token = elementData.token;
		type = elementData.type;
		color = elementData.color;
		charge = elementData.charge;
		size = elementData.size;
		rc = elementData.rc;
		layer = elementData.layer;
		isSwappable = elementData.isSwappable;
		option = elementData.option;
		active = elementData.active;
		hasBean = elementData.hasBean;
	}

	public static implicit operator ElementChildData(ElementData elementData)
	{
		return new ElementChildData(elementData);
	}
}

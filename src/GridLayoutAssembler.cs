/*
 * Turns a Grid into a flat array with one text descriptor per cell, stored row-major. Assemble
 * allocates the array and passes itself to grid.Accept. Each element that reaches VisitElement
 * during that call is looked up by its ElementType in a table of formatters built by the
 * constructor, and the resulting short code is appended to its cell's slot, so stacked elements
 * concatenate. After visiting, cells the grid reports as null are overwritten with "_". Formatters
 * strip whitespace from their format strings, and cage and ice formatters recursively embed the
 * descriptor of the element they hold.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;

public sealed class GridLayoutAssembler : ElementVisitorInterface
{
	/// <summary>
	/// Formatter signature: takes an element and returns its descriptor, or an empty string when
	/// the element is not of the expected class.
	/// </summary>
	private delegate string ElementDescriptorCastAction(IElement element);

	/// <summary>
	/// Named subclass of the generic dictionary, keyed by ElementType, with one formatter per type.
	/// </summary>
	private class ElementDescriptorCastMap : Dictionary<ElementType, ElementDescriptorCastAction>
	{
	}

	private Grid grid;

	/// <summary>
	/// One slot per grid cell, indexed by GetLayoutCellIndex. It is reallocated on each Assemble,
	/// and slots that are never written stay null.
	/// </summary>
	private string[] layout;

	private ElementDescriptorCastMap elementTypeAssembles;

	/// <summary>
	/// Matches any single whitespace character. FormatElementDescriptor uses it to delete spaces
	/// from a format, so ". {0}" becomes ".{0}".
	/// </summary>
	private Regex whiteSpaceRegex = new Regex("\\s");

	/// <summary>
	/// Registers one formatter per supported ElementType. Any type without an entry produces an
	/// empty descriptor, so nothing is appended for it. Dictionary.Add throws on a repeated key, so
	/// each type can be registered only once.
	/// </summary>
	public GridLayoutAssembler(Grid grid)
	{
		this.grid = grid;
		GridLayoutAssembler gridLayoutAssembler = this;
		ElementDescriptorCastMap elementDescriptorCastMap = new ElementDescriptorCastMap();
		elementDescriptorCastMap.Add(ElementType.SIMPLE, getSimpleElement);
		elementDescriptorCastMap.Add(ElementType.BOOSTER_STRIPE_VERTICAL, getBoosterStripeVertical);
		elementDescriptorCastMap.Add(ElementType.BOOSTER_STRIPE_HORIZONTAL, getBoosterStripeHorizontal);
		elementDescriptorCastMap.Add(ElementType.BOOSTER_DIAGONALS, getBoosterDiagonals);
		elementDescriptorCastMap.Add(ElementType.BOOSTER_SQUARE, getBoosterSquare);
		elementDescriptorCastMap.Add(ElementType.JELLY, getJelly);
		elementDescriptorCastMap.Add(ElementType.BOOSTER_SUPER_COLOR, getBoosterSuperColor);
		elementDescriptorCastMap.Add(ElementType.BLOCKER_COCOS, getBlockerCocos);
		elementDescriptorCastMap.Add(ElementType.BLOCKER_BUSH, getBlockerBush);
		elementDescriptorCastMap.Add(ElementType.BLOCKER_STONE, getBlockerStone);
		elementDescriptorCastMap.Add(ElementType.SINKER_TURTLE, getSinkerTurtle);
		elementDescriptorCastMap.Add(ElementType.SINKER_SNAIL, getSinkerSnail);
		elementDescriptorCastMap.Add(ElementType.CAGE, getCage);
		elementDescriptorCastMap.Add(ElementType.STEELCAGE, getSteelCage);
		elementDescriptorCastMap.Add(ElementType.BLOCKER_STONE_HEAD, getStoneHead);
		elementDescriptorCastMap.Add(ElementType.BLOCKER_DJEMBE_DRUM, getDjembeDrum);
		elementDescriptorCastMap.Add(ElementType.BLOCKER_CHARGING_FLOWER, getChargingFlower);
		elementDescriptorCastMap.Add(ElementType.BEE, getBee);
		elementDescriptorCastMap.Add(ElementType.BEE_HONEY, getBeeHoney);
		elementDescriptorCastMap.Add(ElementType.COLOR_FLOWER, getColorFlower);
		elementDescriptorCastMap.Add(ElementType.CLAM, getClam);
		elementDescriptorCastMap.Add(ElementType.CLAM_PEARL, getClamPearl);
		elementDescriptorCastMap.Add(ElementType.COLOR_CHANGING, getChangingColor);
		elementDescriptorCastMap.Add(ElementType.CHARGING_CRYSTAL, getChargingCrystal);
		elementDescriptorCastMap.Add(ElementType.ICE, getIce);
		elementDescriptorCastMap.Add(ElementType.ICE_GENERATOR, getIceGenerator);
		gridLayoutAssembler.elementTypeAssembles = elementDescriptorCastMap;
	}

	/// <summary>
	/// Row-major with row 0 first. For example, with ColumnCount 9, row 2 and column 3 give 2*9+3 =
	/// 21. Unlike LevelConfig.getLayoutCellIndex, rows are not flipped.
	/// </summary>
	private int GetLayoutCellIndex(CellRC rc)
	{
		return rc.row * grid.ColumnCount + rc.column;
	}

	private void SetDescriptor(string descriptor, CellRC rc)
	{
		int layoutCellIndex = GetLayoutCellIndex(rc);
		layout[layoutCellIndex] = descriptor;
	}

	/// <summary>
	/// In C#, += on a null string yields just the appended text, so the first descriptor written to
	/// an empty slot has no prefix.
	/// </summary>
	private void AppendDescriptor(string additional, CellRC rc)
	{
		int layoutCellIndex = GetLayoutCellIndex(rc);
		layout[layoutCellIndex] += additional;
	}

	private string GetDescriptor(CellRC rc)
	{
		int layoutCellIndex = GetLayoutCellIndex(rc);
		return layout[layoutCellIndex];
	}

	/// <summary>
	/// Walks column by column and, within each column, row by row. SetDescriptor replaces rather
	/// than appends, so "_" overwrites anything visiting put in that slot.
	/// </summary>
	private void AssembleInactiveCellDescriptors()
	{
		CellRC cellRC = new CellRC(0, 0);
		while (cellRC.column < grid.ColumnCount)
		{
			cellRC.row = 0;
			while (cellRC.row < grid.RowCount)
			{
				if (grid.getCell(cellRC) == null)
				{
					SetDescriptor("_", cellRC);
				}
				cellRC.row++;
			}
			cellRC.column++;
		}
	}

	/// <summary>
	/// The returned array is new on every call. Entries stay null for active cells whose elements
	/// produced no descriptor.
	/// </summary>
	public string[] Assemble()
	{
		layout = new string[grid.RowCount * grid.ColumnCount];
		if (grid != null)
		{
			grid.Accept(this);
			// Runs after visiting so the "_" marker for inactive cells is the final value of those
			// slots.
			AssembleInactiveCellDescriptors();
		}
		return layout;
	}

	/// <summary>
	/// Yields an empty string for a null element, an unregistered type or a null formatter. getCage
	/// and getIce also call it on their held element, so descriptors nest.
	/// </summary>
	private string AssembleElementDescriptor(IElement element)
	{
		string empty = string.Empty;
		if (element != null && elementTypeAssembles.ContainsKey(element.Type))
		{
			ElementDescriptorCastAction elementDescriptorCastAction = elementTypeAssembles[element.Type];
			if (elementDescriptorCastAction != null)
			{
				empty = elementDescriptorCastAction(element);
			}
		}
		return empty;
	}

	/// <summary>
	/// Empty descriptors are skipped, so a cell whose elements all format to nothing keeps a null
	/// slot instead of "". The slot is chosen by the element's own RC.
	/// </summary>
	void ElementVisitorInterface.VisitElement(IElement element)
	{
		if (element != null)
		{
			string value = AssembleElementDescriptor(element);
			if (!string.IsNullOrEmpty(value))
			{
				AppendDescriptor(value, element.RC);
			}
		}
	}

	/// <summary>
	/// Returns an empty string unless the element is a T and the format is non-empty, so a
	/// formatter registered under the wrong type yields nothing. Whitespace is removed from the
	/// format only, not from the arguments. For example, "b {0}" with a charge of 2 becomes "b2".
	/// </summary>
	private string FormatElementDescriptor<T>(IElement element, string format, params object[] args) where T : IElement
	{
		string empty = string.Empty;
		if (element is T && !string.IsNullOrEmpty(format))
		{
			empty = string.Format(whiteSpaceRegex.Replace(format, ""), args);
		}
		return empty;
	}

	/// <summary>
	/// Writes the enum's integer value, or an empty string for elements that are not
	/// IElementColorable. A simple element whose color casts to 3 therefore formats as ".3".
	/// </summary>
	private string formatColor(IElement element)
	{
		string empty = string.Empty;
		IElementColorable elementColorable = element as IElementColorable;
		if (elementColorable != null)
		{
			empty = ((int)elementColorable.Color).ToString();
		}
		return empty;
	}

	private string formatColor(ElementColor color)
	{
		return ((int)color).ToString();
	}

	/// <summary>
	/// Returns an empty string for elements that are not IElementResistible; a format such as "n
	/// {0}" then collapses to just "n".
	/// </summary>
	private string formatCharge(IElement element)
	{
		string empty = string.Empty;
		IElementResistible elementResistible = element as IElementResistible;
		if (elementResistible != null)
		{
			empty = elementResistible.GetCharge().ToString();
		}
		return empty;
	}

	private string getSimpleElement(IElement element)
	{
		return FormatElementDescriptor<ElementSimple>(element, ". {0}", formatColor(element));
	}

	private string getBoosterStripeVertical(IElement element)
	{
		return FormatElementDescriptor<ElementBoosterStripeVertical>(element, "^");
	}

	private string getBoosterStripeHorizontal(IElement element)
	{
		return FormatElementDescriptor<ElementBoosterStripeHorizontal>(element, ">");
	}

	private string getBoosterDiagonals(IElement element)
	{
		return FormatElementDescriptor<ElementBoosterDiagonals>(element, "@");
	}

	private string getBoosterSquare(IElement element)
	{
		return FormatElementDescriptor<ElementBoosterSquare>(element, "o");
	}

	private string getJelly(IElement element)
	{
		return FormatElementDescriptor<ElementJelly>(element, "j");
	}

	private string getBoosterSuperColor(IElement element)
	{
		return FormatElementDescriptor<ElementBoosterSuperColor>(element, "r");
	}

	private string getBlockerCocos(IElement element)
	{
		return FormatElementDescriptor<ElementBlockerCocos>(element, "c");
	}

	private string getBlockerBush(IElement element)
	{
		return FormatElementDescriptor<ElementBlockerBush>(element, "b {0}", formatCharge(element));
	}

	private string getBlockerStone(IElement element)
	{
		return FormatElementDescriptor<ElementBlockerStone>(element, "n {0}", formatCharge(element));
	}

	private string getSinkerTurtle(IElement element)
	{
		return FormatElementDescriptor<ElementSinkerTurtle>(element, "t");
	}

	private string getSinkerSnail(IElement element)
	{
		return FormatElementDescriptor<ElementSinkerSnail>(element, "s");
	}

	/// <summary>
	/// Embeds the held element's full descriptor after "p". For example, a cage around a simple
	/// element whose color casts to 2 gives "p.2", and a cage with no held element gives "p".
	/// </summary>
	private string getCage(IElement element)
	{
		ElementCage elementCage = element as ElementCage;
		return FormatElementDescriptor<ElementCage>(element, "p {0}", AssembleElementDescriptor((elementCage != null) ? elementCage.getProtegee() : null));
	}

	private string getSteelCage(IElement element)
	{
		return FormatElementDescriptor<ElementSteelCage>(element, "l");
	}

	private string getStoneHead(IElement element)
	{
		return FormatElementDescriptor<ElementBlockerStoneHead>(element, "u");
	}

	private string getDjembeDrum(IElement element)
	{
		return FormatElementDescriptor<ElementBlockerDjembeDrum>(element, "d");
	}

	private string getChargingFlower(IElement element)
	{
		return FormatElementDescriptor<ElementChargingFlower>(element, "g {0}", formatCharge(element));
	}

	private string getBee(IElement element)
	{
		return FormatElementDescriptor<ElementBee>(element, "a");
	}

	private string getBeeHoney(IElement element)
	{
		return FormatElementDescriptor<ElementBeeHoney>(element, "h");
	}

	/// <summary>
	/// Builds its own string instead of using FormatElementDescriptor. It writes "f" followed by
	/// each petal's color number with no separators, so petals casting to 1 and 4 give "f14", and
	/// an empty petal list gives "f".
	/// </summary>
	private string getColorFlower(IElement element)
	{
		string empty = string.Empty;
		ElementColorFlower elementColorFlower = element as ElementColorFlower;
		if (elementColorFlower != null)
		{
			empty = "f";
			List<ElementColor> colorPetals = elementColorFlower.ColorPetals;
			foreach (ElementColor color in colorPetals)
			{
				empty += formatColor(color);
			}
		}
		return empty;
	}

	private string getClam(IElement element)
	{
		return FormatElementDescriptor<ElementClam>(element, "m {0}", formatCharge(element));
	}

	private string getClamPearl(IElement element)
	{
		return FormatElementDescriptor<ElementClamPearl>(element, "e");
	}

	private string getChangingColor(IElement element)
	{
		return FormatElementDescriptor<ElementColorChanging>(element, "i {0}", formatColor(element));
	}

	private string getChargingCrystal(IElement element)
	{
		return FormatElementDescriptor<ElementChargingCrystal>(element, "O {0}", formatCharge(element));
	}

	/// <summary>
	/// Same nesting as getCage but with the "y" prefix, so ice over a caged element yields "yp"
	/// followed by the inner descriptor.
	/// </summary>
	private string getIce(IElement element)
	{
		ElementIce elementIce = element as ElementIce;
		return FormatElementDescriptor<ElementIce>(element, "y {0}", AssembleElementDescriptor((elementIce != null) ? elementIce.getProtegee() : null));
	}

	private string getIceGenerator(IElement element)
	{
		return FormatElementDescriptor<ElementIceGenerator>(element, "z");
	}
}

/*
 * Builds one lookup from an integer key, made from element type, color and charge, to a sprite,
 * and fills it once after injection. postConstruct first caches every sprite found in three
 * resource folders by upper-cased name. Then, for each element type bound to an IElement class, it
 * loads either the color variants, the charge variants or a single plain sprite, falling back to
 * Resources.Load by name. It empties the name cache afterwards. The fetch overloads rebuild the
 * same key and return the stored sprite or null.
 */
using UnityEngine;
using System.IO;
using System;
using System.Collections.Generic;
using strange.extensions.injector.api;
using strange.extensions.signal.impl;
using strange.extensions.mediation.impl;

public sealed class ElementSpriteProvider {
    /// <summary>
    /// Enum names, indexed by position, so (ElementType)i must equal the i-th name; this assumes
    /// the enum values run 0, 1, 2 with no gaps.
    /// </summary>
    private Array elementTypes;
    private readonly int typesCount;
    private Array elementColors;
    private readonly int colorCount;
    /// <summary>
    /// The final key-to-sprite table; only postConstruct adds to it, and every entry is non-null.
    /// </summary>
    private Dictionary<int, Sprite> spriteMap;
    /// <summary>
    /// Temporary cache from upper-cased sprite name to sprite, used only while postConstruct runs.
    /// </summary>
    private Dictionary<string, Sprite> resourceSpriteMap;
    private readonly string[] SpritePathSet = new string[] { "texture/Sprites/elementSprites", "texture/Sprites/elementSprites2" , "texture/Sprites/gameAuxSprites"};

    [Inject]
    public IInjectionBinder injectionBinder { get; set; }

    public ElementSpriteProvider() {
        elementTypes = Enum.GetNames(typeof(ElementType));
        typesCount = elementTypes.Length;
        elementColors = Enum.GetNames(typeof(ElementColor));
        colorCount = elementColors.Length;
        spriteMap = new Dictionary<int, Sprite>();
        resourceSpriteMap = new Dictionary<string, Sprite>();
    }

    [PostConstruct]
    public void postConstruct() {
        // Проверить на предмет наличия в элементе возможностей цвития и сопротивляемости удару
        LoadResourceSprites();

        // Types with no binding, or whose binding value is not a Type, get no sprite, so fetch
        // returns null for them.
        for (var iType = 0; iType < typesCount; ++iType) {
            var elementType = (ElementType)iType;
            IInjectionBinding binding = injectionBinder.GetBinding(typeof(IElement), elementType);
            if (binding != null && binding.value is Type) {
                Type elementType1 = binding.value as Type;
                var elementTypeName = (string)elementTypes.GetValue(iType);
                var isColored = loadColorableElementSprites(elementType1, elementTypeName, elementType);
                // The short-circuit means charge variants are only tried here for classes that are
                // not colorable, because the colorable path already tries them for each color. The
                // plain name is used only when neither path finds anything.
                if (!isColored && !loadResistibleElementSprites(elementType1, elementTypeName, elementType)) {
                    int key = getSpriteKey(elementType);
                    loadSprite(key, elementTypeName);
                }
            }
        }

        resourceSpriteMap.Clear();
    }

    /// <summary>
    /// A NONE color uses the bare name and every other color uses name_COLOR. The result reports
    /// whether the class is colorable, not whether any sprite was found.
    /// </summary>
    private bool loadColorableElementSprites(Type elementClass, string name, ElementType elementType) {
        var isColorable = typeof(IElementColorable).IsAssignableFrom(elementClass);
        if (isColorable) {
            for (var iColor = 0; iColor < colorCount; ++iColor) {
                var elementColor = (ElementColor)iColor;
                string colorElementName;
                if (elementColor == ElementColor.NONE) {
                    colorElementName = name;
                } else {
                    colorElementName = name + '_' + elementColors.GetValue(iColor);
                }

                var isResistible = loadResistibleElementSprites(elementClass, colorElementName, elementType, elementColor);
                if (!isResistible) {
                    var key = getSpriteKey(elementType, elementColor);
                    loadSprite(key, colorElementName);
                }
            }
        }
        return isColorable;
    }

    /// <summary>
    /// Tries charges 0 to 5 as name_0 … name_5 and returns true if at least one loaded; on false
    /// the caller loads the plain sprite instead.
    /// </summary>
    private bool loadResistibleElementSprites(Type elementClass, string name, ElementType elementType, ElementColor elementColor = ElementColor.NONE) {
        bool isHittable = false;
        if (typeof(IElementResistible).IsAssignableFrom(elementClass)) {
            for (int charge = 0; charge < 6; ++charge) {
                var chargeElementName = name + '_' + charge;
                int key = getSpriteKey(elementType, elementColor, charge);
                var result = loadSprite(key, chargeElementName);
                isHittable |= result;
            }
        }
        return isHittable;
    }

    /// <summary>
    /// A key that already holds a sprite is kept as is. Otherwise the exact name is looked up in
    /// the upper-cased cache, then loaded from texture/Sprites; the result is stored only when
    /// non-null.
    /// </summary>
    private bool loadSprite(int spriteKey, string spriteName) {
        Sprite sprite = null;
        if (!spriteMap.TryGetValue(spriteKey, out sprite) || sprite == null) {
            if(!resourceSpriteMap.TryGetValue(spriteName, out sprite) || sprite == null)
                sprite = Resources.Load<Sprite>(Path.Combine("texture/Sprites", spriteName));
            if (sprite != null)
                spriteMap.Add(spriteKey, sprite);
        }
        return sprite != null;
    }

    /// <summary>
    /// A sprite in a later folder replaces an earlier one with the same upper-cased name.
    /// </summary>
    private void LoadResourceSprites() {
        foreach (var spritePath in SpritePathSet) {
            Sprite[] sprites = Resources.LoadAll<Sprite>(spritePath);
            if (sprites == null || sprites.Length <= 0)
                continue;

            foreach (var sprite in sprites) {
                if (sprite != null) {
                    var spriteName = sprite.name.ToUpper();
                    resourceSpriteMap[spriteName] = sprite;
                }
            }
        }
    }

    public Sprite fetch(ElementData elementData) {
        return fetch(elementData.type, (ElementColor)elementData.color, elementData.charge);
    }

    public Sprite fetch(GoalDescriptor goalDescriptor) {
        return fetch(goalDescriptor.elementType, (ElementColor)goalDescriptor.elementColor, goalDescriptor.charge);
    }

    /// <summary>
    /// Example with typesCount 10 and colorCount 7: type 3, color 2, charge 4 gives (3*10+2)*7+4 =
    /// 228. Keys stay distinct only while color is below typesCount and charge below colorCount.
    /// CHARGING_CRYSTAL drops the charge, so all its charges share one sprite.
    /// </summary>
    public int getSpriteKey(ElementType elementType, ElementColor color = ElementColor.NONE, int charge = 0) {
        if (elementType == ElementType.CHARGING_CRYSTAL) {
            charge = 0;
        }
        return ((int)elementType * this.typesCount + (int)color) * colorCount + charge;
    }

    public Sprite fetch(ElementType elementType, ElementColor color, int charge = 0) {
        Sprite sprite = null;
        int spriteKey = getSpriteKey(elementType, color, charge);
        spriteMap.TryGetValue(spriteKey, out sprite);

        return sprite;
    }
}

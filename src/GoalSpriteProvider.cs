/*
 * Resolves the sprite for a goal. After injection it loads every sprite from the goal and element
 * sprite folders into one map keyed by upper-cased name. fetch maps selected element types to
 * fixed keys. When the type has no case, or its key is missing from the map, it falls back to the
 * injected element sprite provider. Element sprites are loaded second, so a name found in both
 * folders resolves to the element sprite.
 */
using System.Collections.Generic;
using UnityEngine;

/**
* This class holds a map between a goal and its sprite
* Purpose is creating a decoupled model between goals and sprites
* since goal and element sprite names are slightly different
*/
public sealed class GoalSpriteProvider
{
    private const string DJEMBE_DRUM_GOAL_SPRITE = "GOAL_WAFFLE";
    private const string COLOR_CHANGING_GOAL_SPRITE = "COLOR_CHANGING";
    private const string CHEST_GOAL_SPRITE = "CHEST_GEM";
    private const string TORCH_GOAL_SPRITE = "TORCH";
    private const string CACTUS_FLOWER_GOAL_SPRITE = "CACTUS_FLOWER";
    private const string SPIDER_GOAL_SPRITE = "SPIDER";
    private const string FRUIT_GOAL_SPRITE = "GOAL_FLOWER";
    private const string PAPER_LANTERN = "PAPER_LANTERN";
    private const string BUTTERFLY = "BUTTERFLY";
    private const string STONE_ROCK = "KEY";
    private const string FIREFLY = "FIREFLY";
    private const string SPREADING_GRASS = "SPREADING_KNIT";
    private const string JELLY = "TILE_LIGHT";

    /// <summary>
    /// Keys are upper case, matching the upper-case constants that fetch looks up, so a file's
    /// letter case does not matter.
    /// </summary>
    private Dictionary<string, Sprite> spriteMap;

    [Inject]
    public ElementSpriteProvider elementSpriteProvider { get; set; }

    public GoalSpriteProvider()
    {
        spriteMap = new Dictionary<string, Sprite>();
    }

    // Use this for dependency injection with strangeIOC
    // This loads sprites once in the beginning instead of reloading everytime
    [PostConstruct]
    public void postConstruct()
    {
        Sprite[] spriteArr = null;

        // goal texture sprites to index
        spriteArr = Resources.LoadAll<Sprite>("texture/Sprites/goalSprites");
        // A null or empty load leaves the map unchanged; null entries are skipped.
        if (spriteArr != null && spriteArr.Length > 0)
        {
            foreach (Sprite s in spriteArr)
            {
                if (s != null)
                {
                    string name = s.name.ToUpper();
                    // Assigning through the indexer overwrites duplicates instead of throwing. For
                    // example, "Torch" and "torch" both become TORCH, and the last one loaded
                    // wins.
                    spriteMap[name] = s;
                }
            }

        }

        // element texture sprites to index
        spriteArr = Resources.LoadAll<Sprite>("texture/Sprites/elementSprites");
        if (spriteArr != null && spriteArr.Length > 0)
        {
            foreach (Sprite s in spriteArr)
            {
                if (s != null)
                {
                    string name = s.name.ToUpper();
                    spriteMap[name] = s;
                }
            }
        }
    }

    // Goal type to Goal Sprite Map
    // Read only
    public Sprite fetch(GoalDescriptor goalDescriptor)
    {
        // TryGetValue leaves this null on a miss, which sends the lookup to the fallback below.
        Sprite sprite = null;


        // use goalSprite instead
        switch (goalDescriptor.elementType)
        {
            case ElementType.BLOCKER_DJEMBE_DRUM:
                spriteMap.TryGetValue(DJEMBE_DRUM_GOAL_SPRITE, out sprite);
                break;
            case ElementType.COLOR_CHANGING:
                spriteMap.TryGetValue(COLOR_CHANGING_GOAL_SPRITE, out sprite);
                break;
            case ElementType.CHEST:
                spriteMap.TryGetValue(CHEST_GOAL_SPRITE, out sprite);
                break;
            case ElementType.TORCH:
                spriteMap.TryGetValue(TORCH_GOAL_SPRITE, out sprite);
                break;
            case ElementType.BUBBLE:
                spriteMap.TryGetValue(CACTUS_FLOWER_GOAL_SPRITE, out sprite);
                break;
            case ElementType.SPIDER:
                spriteMap.TryGetValue(SPIDER_GOAL_SPRITE, out sprite);
                break;
            case ElementType.FRUIT_PLATE:
                spriteMap.TryGetValue(FRUIT_GOAL_SPRITE, out sprite);
                break;
            case ElementType.PAPER_LANTERN_LAMP:
                spriteMap.TryGetValue(PAPER_LANTERN, out sprite);
                break;
            case ElementType.BUTTERFLY:
                spriteMap.TryGetValue(BUTTERFLY, out sprite);
                break;
            case ElementType.STONE_ROCK:
                spriteMap.TryGetValue(STONE_ROCK, out sprite);
                break;
            case ElementType.FIREFLY:
                spriteMap.TryGetValue(FIREFLY, out sprite);
                break;
            case ElementType.SPREADING_GRASS:
                spriteMap.TryGetValue(SPREADING_GRASS, out sprite);
                break;
            case ElementType.JELLY:
                spriteMap.TryGetValue(JELLY, out sprite);
                break;
        }

        // if sprite is not defined
        // then use default element index
        if (sprite == null)
        {
            // Needs elementSpriteProvider to be injected; it receives the whole descriptor.
            sprite = elementSpriteProvider.fetch(goalDescriptor);
        }

        return sprite;
    }
}

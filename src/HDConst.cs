/*
 * Holds the game's fixed settings in one static class: resource folders and prefab names, sprite
 * sheet paths, animation timings, level thresholds, shop prices and counts, timer formats and
 * player-facing English text. The class has no methods and no state beyond its fields, so there is
 * no call order to keep. Most members are const, so their values are substituted into referencing
 * code when it is compiled. The few static fields are ordinary shared values read at run time, and
 * any code can reassign them. UnityEngine is imported only for the Vector2 and Vector3 fields.
 */
using UnityEngine;

/// <summary>
/// A static class cannot be instantiated or inherited, so every member is reached through the type
/// name, for example HDConst.MAX_LEVEL.
/// </summary>
public static class HDConst {
  public const string STATS_VERSION = "hc1.3.11.2g";
  public const int VERSION_BUILD = 1;
  public const string VERSION_BUILD_GOOGLE = "gplay";
  public const string VERSION_BUILD_APPLE = "ios";

  public const string STATS_ANDROID = "GOOGLEPLAY";
  public const string STATS_IOS = "iOS";


  public const string MAIN_CANVAS_TAG = "MainCanvas";
  public const string DATA_FOLDER = "Data";  
  /// <summary>
  /// These subfolder paths repeat "Data/" as literal text instead of being built from DATA_FOLDER.
  /// Renaming that folder therefore means editing DATA_FOLDER, each of these strings and
  /// ROOMS_DATA_FOLDER together.
  /// </summary>
  public const string DATA_FOLDER_LEVELS = "Data/Levels";  
  public const string DATA_FOLDER_DEBUG_LEVELS = "Data/DebugLevels";  
  public const string DATA_FOLDER_BIRDS = "Data/Birds";  
  public const string DATA_FOLDER_ISLANDS = "Data/Islands";  
  public const string DATA_FOLDER_SCORES = "Data/Scores";  
  public const string ROOMS_DATA_FOLDER = "Data/Rooms";
  public const string TRANSLATION_ASSET_PATH = "Localization";
  /// <summary>
  /// The {0} placeholder takes a value such as "en", which gives "_local_en". Appending
  /// TRANSLATION_ASSET_EXT to that would give "_local_en.txt".
  /// </summary>
  public const string TRANSLATION_ASSET_NAME = "_local_{0}";
  public const string TRANSLATION_ASSET_EXT = ".txt";
  public const string FONT_PATH = "Fonts";
  public const string LOG_FILENAME = "gameplay.log";

  // Levels
  public const string DATA_LEVEL_GRID_LAYOUTS = "levelLayouts";
  public const string DATA_LEVEL_DETAILS = "levelDetails";

  /// <summary>
  /// Joining CELL_TEXTURE_PREFIX, TEXTURE_NAME_SEPARATOR and a suffix such as 3 yields "CELL_3".
  /// Changing the separator changes every name built this way.
  /// </summary>
  public const string CELL_TEXTURE_PREFIX = "CELL";
  public const string ELEMENT_TEXTURE_FOLDER = "texture/Sprites";
  /// <summary>
  /// Each sheet path is written out in full and starts with the text of ELEMENT_TEXTURE_FOLDER
  /// rather than being combined with it. Moving that folder means editing every one of these
  /// strings.
  /// </summary>
  public const string ELEMENT_AUX_SPRITES = "texture/Sprites/gameAuxSprites";
  public const string ELEMENT_SPRITES = "texture/Sprites/elementSprites";
  public const string ELEMENT_SPRITES_2 = "texture/Sprites/elementSprites2";
  public const string GOAL_SPRITES = "texture/Sprites/goalSprites";
  /// <summary>
  /// This holds the same string as ELEMENT_SPRITES, so both names point at one sheet until one of
  /// them is edited.
  /// </summary>
  public const string CELL_SPRITES = "texture/Sprites/elementSprites";
  public const string TEXTURE_NAME_SEPARATOR = "_";
  public const string ELEMENT_SHADOW_SPRITE_NAME = "element_shadow";
  public const string WATER_COVER_MASK_SPRITE_NAME = "watercover_bottom_2";

  public const string PREFAB_FOLDER = "prefab";

  /// <summary>
  /// Like ROOM_PREFAB_PATH and CELL_PREFAB_FOLDER, this path starts with PREFAB_FOLDER's text
  /// written out literally rather than derived from it.
  /// </summary>
  public const string PREFAB_POPUP_FOLDER = "prefab/popups";
  public const string ROOM_PREFAB_PATH = "prefab/room";
  
  
  public const float POPUP_DEPTH = 10;
  
  /// <summary>
  /// The reference is 1136 wide by 2048 tall, a portrait ratio of about 0.555.
  /// </summary>
  public const float CANVAS_SCALER_REFERENCE_RESOLUTION_WIDTH  = 1136f;
  public const float CANVAS_SCALER_REFERENCE_RESOLUTION_HEIGHT = 2048f;

  // Map View
  public const float MAP_VIEW_STARTING_SCALE  = 1.5f;
  public const float MAP_IMAGE_SIDE_LENGTH    = 1024;
  public const float MAP_SIDE_LENGTH          = 1280;
  public const float ISLAND_DISTANCE          = 80;

  /// <summary>
  /// These sizes are not linked to the side lengths above. MAX (12.8) and REG (10.24) equal
  /// MAP_SIDE_LENGTH 1280 and MAP_IMAGE_SIDE_LENGTH 1024 divided by 100, and MIN (7.68) is 768
  /// divided by 100. Changing a side length does not move these sizes with it.
  /// </summary>
  public const float MAP_CAMERA_MAX_SIZE = 12.8F;
  public const float MAP_CAMERA_REG_SIZE = 10.24F;
  public const float MAP_CAMERA_MIN_SIZE = 7.68F;
  public const float MAP_CAMERA_Z_DEPTH  = -10F;

  public const float LEVEL_DETAIL_AUTO_POPUP_DELAY = 0.5f;
 
  // Element Views
  public const string ELEMENT_SIMPLE_VIEW_PREFAB                  = "element-simple-view";
  /// <summary>
  /// Every element view prefab name in this block is a distinct hyphenated string, so no two
  /// constants resolve to the same prefab.
  /// </summary>
  public const string ELEMENT_COCOS_VIEW_PREFAB                   = "element-cocos-view";
  public const string ELEMENT_BOOSTER_STRIPE_VERTICAL_VIEW_PREFAB = "element-booster-stripe-vertical-view";
  public const string ELEMENT_BOOSTER_STRIPE_HORIZONTAL_VIEW_PREFAB = "element-booster-stripe-horizontal-view";
  public const string ELEMENT_BOOSTER_STRIPE_DIAGONAL_VIEW_PREFAB = "element-booster-stripe-diagonal-view";
  public const string ELEMENT_BOOSTER_SQUARE_VIEW_PREFAB     = "element-booster-square-view";
  public const string ELEMENT_BOOSTER_RAINBOW_VIEW_PREFAB    = "element-booster-rainbow-view";
  public const string ELEMENT_BOOSTER_FLYER_VIEW_PREFAB    = "element-booster-flyer-view";
  public const string ELEMENT_FLOWER_COLOR_VIEW_PREFAB            = "element-flower-color-view";
  public const string ELEMENT_COLOR_CHANGING_VIEW_PREFAB          = "element-color-changing-view";
  public const string ELEMENT_CAGE_VIEW_PREFAB                    = "element-cage-view";
  public const string ELEMENT_STEEL_CAGE_VIEW_PREFAB              = "element-steel-cage-view";
  public const string ELEMENT_TURTLE_VIEW_PREFAB                  = "element-turtle-view";
  public const string ELEMENT_CHARGING_FLOWER_VIEW_PREFAB         = "element-charging-flower-view";
  public const string ELEMENT_BUSH_VIEW_PREFAB                    = "element-bush-view";
  public const string ELEMENT_STONE_VIEW_PREFAB                   = "element-stone-view";
  public const string ELEMENT_SURPRISE_BOX_VIEW_PREFAB            = "element-surprise-box-view";
  public const string ELEMENT_CLAM_VIEW_PREFAB                    = "element-clam-view";
  public const string ELEMENT_BEE_VIEW_PREFAB                     = "element-bee-view";
  public const string ELEMENT_HONEY_VIEW_PREFAB                   = "element-honey-view";
  public const string ELEMENT_JELLY_VIEW_PREFAB                   = "element-jelly-view";
  public const string ELEMENT_CHARGING_CRYSTAL_VIEW_PREFAB        = "element-charging-crystal-view";
  public const string ELEMENT_ICE_VIEW_PREFAB                     = "element-ice-view";
  public const string ELEMENT_ICE_GENERATOR_VIEW_PREFAB           = "element-ice-generator-view";
  public const string ELEMENT_DJEMBE_DRUM_VIEW_PREFAB             = "element-djembe-drum-view";
  /// <summary>
  /// The value reads "egg-nest" while the constant name says only NEST, so search by the value when
  /// locating the prefab.
  /// </summary>
  public const string ELEMENT_NEST_VIEW_PREFAB                    = "element-egg-nest-view";
  public const string ELEMENT_NEST_EGG_VIEW_PREFAB                = "element-egg-view";

  // Grid Views
  public const string CELL_PREFAB_DEFAULT = "cell";
  public const string CELL_TRACK_PREFAB   = "cell-track-view";
  /// <summary>
  /// Cell prefabs live in their own nested folder, separate from PREFAB_FOLDER and
  /// PREFAB_POPUP_FOLDER.
  /// </summary>
  public const string CELL_PREFAB_FOLDER  = "prefab/match-game/cell";
  public const string GRID_LAYER_VIEW_PREFAB  = "layer-view";
  public const string GAME_OVER_VIEW_PREFAB = "game-over-view";
  public const string ELEMENT_CHEST_VIEW_PREFAB = "element-chest-view";
  public const string ELEMENT_KAKAPO_VIEW_PREFAB = "element-kakapo-view";
  public const string ELEMENT_TORCH_VIEW_PREFAB = "element-torch-view";
  public const string ELEMENT_CALENDAR_VIEW_PREFAB = "element-calendar-view";
  public const string ELEMENT_BUBBLE_SPONGE_VIEW_PREFAB = "element-bubble-sponge-view";
  public const string ELEMENT_BUBBLE_VIEW_PREFAB = "element-bubble-view";
  public const string ELEMENT_GEYSER_VIEW_PREFAB = "element-geyser-view";
  public const string ELEMENT_SPIDER_VIEW_PREFAB = "element-spider-view";
  public const string ELEMENT_SPIDER_PLANK_VIEW_PREFAB = "element-spider-plank-view";
  public const string KAKAPO_ARROW_PREFAB = "kakapo-arrow";
  public const string ELEMENT_JELLY_CHAIN_VIEW_PREFAB = "element-jelly-chain-view";
  public const string ELEMENT_FRUIT_PLATE_VIEW_PREFAB = "element-fruit-plate-view";
  public const string ELEMENT_SPREADING_GRASS_VIEW_PREFAB = "element-spreading-grass-view";
  public const string ELEMENT_STONE_ROCK_VIEW_PREFAB = "element-stone-rock-view";
  public const string ELEMENT_BUTTERFLY_VIEW_PREFAB = "element-butterfly-view";
  public const string ELEMENT_PAPER_LANTERN_VIEW_PREFAB = "element-paper-lantern-view";
  public const string ELEMENT_FIREFLY_JAR_VIEW_PREFAB = "element-firefly-jar-view";
  public const string ELEMENT_STEEL_PLATE_VIEW_PREFAB = "element-steel-plate-view";
  public const string ELEMENT_BOOKSHELF_VIEW_PREFAB = "element-bookshelf-view";
  public const string ELEMENT_BOOK_VIEW_PREFAB = "element-book-view";
  public const string BEAN_VIEW_PREFAB = "bean-view";
  public const string ELEMENT_SAFEBOX_VIEW_PREFAB = "element-safebox-view";
  public const string ELEMENT_SAFEBOX_RING_VIEW_PREFAB = "element-safebox-ring-view";

  // Booster stuff
  public const string BOOSTER_STRIPE_EFFECT_PREFAB = "stripe-effect";
  public const float BOOSTER_STRIPE_TRAIL_DELAY    = 0.32f;
  public const float BOOSTER_STRIPE_TRAIL_DURATION = 1.8f;
  public const float BOOSTER_STRIPE_ELEMENTS_HIT_DELAY  = 0.3f;

  /// <summary>
  /// This is an int count of goals, not a duration like the floats around it.
  /// </summary>
  public const int GOALS_LIMIT = 4;

  // Animations durations
  public const float ELEMENT_MOVING_ANIMATION_DURATION     = 0.11f;
  /// <summary>
  /// ELEMENT_CLEARING_ANIMATION_DURATION shares the value 0.1 with the SIMPLE, BUSH, STONE and
  /// HONEY clearing durations further down. They are separate constants, so tuning one leaves the
  /// others unchanged.
  /// </summary>
  public const float ELEMENT_CLEARING_ANIMATION_DURATION   = 0.1f;
  public const float ELEMENT_TRANSFORM_ANIMATION_DURATION  = 0.25f;
  public const float ELEMENT_REPLACING_ANIMATION_DURATION  = 0.1f;

  public const float ELEMENT_TOUCHED_ANIMATION_DURATION = 0.7f;
  /// <summary>
  /// The swap hint uses four independent values: a 7 delay, 3 loops, a 0.3 duration and a 4
  /// interval. Nothing here derives one from another.
  /// </summary>
  public const float SWAP_HINT_DELAY = 7f;
  public const int SWAP_HINT_LOOPS = 3;
  public const float SWAP_HINT_DURATION = 0.3f;
  public const float SWAP_HINT_INTERVAL = 4;

  public const float GRID_SHUFFLE_ANIMATION_DURATION       = 0.5f;

  public const float THROW_FEATHER_AT_KAKAPO_DURATION      = 1;

  /// <summary>
  /// Formatting with 75 gives "75%"; the percent sign is literal text after the placeholder.
  /// </summary>
  public const string HEALTH_FORMAT = "{0}%";
  public const int HUNTER_LAUGH_RATE = 50;
	public const string PLAYER_RESOURCE_SWAPS_FORMAT = "{0}";

	/// <summary>
	/// This is a public static field rather than a const, so any code can reassign it and every
	/// reader sees the new value. Vector2 is a struct, so changing a copy read from here leaves
	/// this field as it was.
	/// </summary>
	public static Vector2 ELEMENT_SCALE_PUNCH = new Vector2(0.2f, 0.2f);
	public static Vector2 GRID_CELL_SIZE = new Vector2(118, 118);
	/// <summary>
	/// This is a mutable static float. An assignment anywhere changes the grid scale for every
	/// later reader.
	/// </summary>
	public static float GRID_SCALE = 1.0f;

	// Level List
	public const string LEVEL_LIST_ITEM__LEVEL_NUMBER_FORMAT    = "{0}";
	public const string LEVEL_LIST_ITEM__LEVEL_GRID_SIZE_FORMAT = "Grid Size: {0} х {1}";

	// Settings
	public static int[] BIRD_RESCUE_LEVELS = new int[] {31, 59, 93, 120, 163, 195, 223, 250, 280, 325};

  public const int HAND_BOOSTER_COUNT = 2;
  public const string HAND_BOOSTER_ASSET_AMOUNT_FORMAT = "{0}";
  public const string HAND_BOOSTER_TEXTURE_SPRITES  = "texture/Sprites/gameUISprites";
  /// <summary>
  /// With HAND_BOOSTER_COUNT at 2, names come from this pattern; formatting with 1 gives
  /// "hand_booster_1".
  /// </summary>
  public const string HAND_BOOSTER_SPRITE_NAME_FORMAT = "hand_booster_{0}";

  public const float MAP_AVATAR_Y_OFFSET_RATE = 0.15f;

  /// <summary>
  /// These level thresholds are independent integers. TUTORIAL_AFTER_HUNTER_UNLOCKS_AFTER_LEVEL,
  /// COIN_QUEST_SHOW_LEVEL and PRE_LEVEL_BOOSTER_UNLOCK_LEVEL all hold 10 but are separate, so
  /// changing one does not move the others.
  /// </summary>
  public const int LEVEL_QUESTS_UNLOCKS_AFTER = 5;
  public const int TUTORIAL_AFTER_HUNTER_UNLOCKS_AFTER_LEVEL = 10;
  public const int COIN_QUEST_SHOW_LEVEL = 10;
  
  public const int RATE_US_LEVEL = 25;
  public const int TURTLE_HELP_LEVEL = 17;
  public const int ENABLE_NOTIFICATION_LEVEL = 16;
  
  // What round appears at level
  public const int COIN_POT_LEVEL = 8;
  
  /// <summary>
  /// Vector3.down is (0, -1, 0), so this is (0, -12, 0). It is a static struct field that any code
  /// can reassign, and copies read from it are independent.
  /// </summary>
  public static Vector3 JUMP_PUNCH = Vector3.down * 12f;

  public const int MAP_TUTORIAL_OFFSET = -10000;
  public const float JUMP_DURATION = 0.25f;
  public const float SIMPLE_CLEARING_ANIMATION_DURATION = 0.1f;
  public const float BUSH_CLEARING_ANIMATION_DURATION = 0.1f;
  public const float STONE_CLEARING_ANIMATION_DURATION = 0.1f;
  public const float HONEY_CLEARING_ANIMATION_DURATION = 0.1f;
  public const float BOOKSHELF_CLEARING_DELAY = 1;


  public const string BUTTON_CLICKED_SFX_GAME_OBJECT_NAME = "Button Clicked SFX";

  public const float DURATION_OF_LEVEL_REWARD = 0.5f;
  public const float REWARD_COIN_FLIGHT_DURATION = 0.4f;
  public const float ELEMENT_FLY_TO_GOAL_DURATION = 0.5f;
  public const float DJEMBE_DRUM_NOTE_FLY_TO_GOAL_DURATION = 0.65f;
  public const float ELEMENT_FLY_TO_GOAL_CUBIC_DURATION = 1.3f;
  public const float COMIC_DURATION = 1.25f;

  // Pre Booster Shop Text
  public const string PRE_BOOSTER_SHOP_EXTRA_MOVES   = "Start the match \nwith five extra moves!";
  /// <summary>
  /// The \n in each shop text breaks it onto a second line. The counts in these texts are written
  /// as words and are not read from any constant.
  /// </summary>
  public const string PRE_BOOSTER_SHOP_STRIPE_BOMBS  = "Start the match \nwith three rockets boosters!";
  public const string PRE_BOOSTER_SHOP_SUPER_COLORS = "Start the match \nwith two super colors!";
  public const string BOOSTER_SHOP_HUMMER = "Hammer pounces to \nremove a single piece!";
  public const string BOOSTER_SHOP_BRUSH = "Horizontal stripe to \nremove a whole line!";
  public const string BOOSTER_SHOP_BOWL = "Super color to \nremove a kind of color!";
  /// <summary>
  /// Each congratulation text takes one number; formatting PURCHASE_CONGRATS_GEMS with 10 gives
  /// "You bought 10 Gems!".
  /// </summary>
  public const string PURCHASE_CONGRATS_HEARTS = "You bought {0} Hearts!";
  public const string PURCHASE_CONGRATS_GEMS_BOOSTERS = "You bought {0} Gems and Boosters!";
  public const string PURCHASE_CONGRATS_GEMS = "You bought {0} Gems!";

  // Gift
  public const string GIFT_OBJECTIVE                  = "Reach level {0} to open gift!";
  /// <summary>
  /// GIFT_OBJECTIVE formatted with GIFT_TARGET_LEVEL gives "Reach level 25 to open gift!". The
  /// notice level 11 is lower than that target.
  /// </summary>
  public const int GIFT_NOTICE_LEVEL                = 11;
  public const int GIFT_TARGET_LEVEL                = 25;
  public const int GIFT_GEM_AMOUNT                  = 25;
  public const int GIFT_PREB_AMOUNT                 = 2;
  public const int GIFT_HAMMER_AM0UNT    			      = 2;
  public const int GIFT_BRUSH_AMOUNT 			          = 2;

  // Design Bonus Room
  public const int BONUS_ROOM_START_LEVEL            = 20;
  /// <summary>
  /// 2880 minutes is 48 hours. BONUS_ROOM_TIMER's D2 specifiers pad integer arguments to two
  /// digits, so 48 and 0 print as "48h 00m", and 5 and 7 as "05h 07m". D2 accepts only integral
  /// values, so passing a float throws a FormatException.
  /// </summary>
  public const int BONUS_ROOM_MAX_START_LEVEL        = 481;
  public const int BONUS_ROOM_EXPIRED_IN_MINUTES     = 2880;
  public const string BONUS_ROOM_TIMER               = "{0:D2}h {1:D2}m";

  //Infinite Life
  public const int INFINITE_LIFE_START_LEVEL = 14;
  /// <summary>
  /// 60 minutes and 3600 seconds describe the same span in two units. They are not derived from
  /// each other, so both must be edited together. INFINITE_LIFE_TIMER with 59 and 5 prints "59:05".
  /// </summary>
  public const int INFINITE_LIFE_EXPIRED_IN_MINUTES   = 60;
  public const int INFINITE_LIFE_EXPIRED_IN_SECOND    = 3600;
  public const string INFINITE_LIFE_TIMER               = "{0:D2}:{1:D2}";
 
  // Tutorial
  public const float TUTORIAL_HOLE_SIZE_BOOSTER = 170;
  /// <summary>
  /// The grid hole is 128, which is 10 wider than GRID_CELL_SIZE's 118. The booster and basket
  /// holes are sized on their own.
  /// </summary>
  public const float TUTORIAL_HOLE_SIZE_GRID = 128;
  public const float TUTORIAL_HOLE_SIZE_BASKET = 160;

  /// <summary>
  /// Every tutorial shroud identifier here is a distinct hyphenated string, so none collides with
  /// another.
  /// </summary>
  public const string TUTORIAL_SHROUD_RECT          = "tutorial-shroud-rect";
  public const string TUTORIAL_SHROUD_BIRDPEDIA_ICON = "tutorial-shroud-birdpedia-icon";
  public const string TUTORIAL_SHROUD_BIRDPEDIA     = "tutorial-shroud-birdpedia";
  public const string TUTORIAL_SHROUD_QUEST_ICON    = "tutorial-shroud-quest-icon";
  public const string TUTORIAL_SHROUD_QUEST         = "tutorial-shroud-quest";
  public const string TUTORIAL_SHROUD_COIN_POT_ICON = "tutorial-shroud-coin-pot-icon";
  public const string TUTORIAL_SHROUD_AFTER_HUNTER  = "tutorial-shroud-after-hunter";
  public const string TUTORIAL_SHROUD_AFTER_LEVEL_1 = "tutorial-shroud-after-level-1";
  public const string TUTORIAL_SHROUD_BEFORE_LEVEL_2= "tutorial-shroud-before-level-2";
  public const string TUTORIAL_SHROUD_AFTER_LEVEL_10= "tutorial-shroud-after-level-10";
  public const string TUTORIAL_SHROUD_BEFORE_LEVEL_11= "tutorial-shroud-before-level-11";
  public const string TUTORIAL_TEXT_ROOM_1_1         = "Hi, I’m Kelly! I’ll help you design your first amazing room! Let's add a sofa first. Tap on the sofa marker to start!";
  public const string TUTORIAL_TEXT_ROOM_1_2         = "We'll need to buy a sofa with some coins! Tap on the sofa button to see the choices!";
  public const string TUTORIAL_TEXT_ROOM_1_3         = "Cool, here you can see and select design items. Pick a sofa to brighten up the room!";
  public const string TUTORIAL_TEXT_ROOM_1_4         = "Excellent! Now apply it to the room and see how it sits";
  public const string TUTORIAL_TEXT_ROOM_1_5         = "Great sofa choice! To unlock more design items we'll need more coins. Earn coins by matching design elements. Let's play!";
  public const string TUTORIAL_TEXT_ROOM_NOT_ENOUGHT_COINS         = "Not enough coins. Beat design levels to earn more coins!";
  public const string TUTORIAL_TEXT_ROOM_NOT_ENOUGHT_COUPONS         = "Not enough coupons. Beat design levels to earn more coupons!";
  public const string TUTORIAL_TEXT_ROOM_1_COMPLETED = "Good job! Your first client is impressed with your design skills. You'll become a master homecrafter in no time!";

  public const string TUTORIAL_BONUS_STUFF_1 = "As you place decor items in the room, the room progress will increase. Start filling it to get bonus items!";
  public const string TUTORIAL_BONUS_STUFF_2 = "Nice, you just earned a bonus decor item! Let’s finish up the room and make your client happy!";

  /// <summary>
  /// The level numbers in these text constant names, such as LEVEL_2_1, are part of the names only.
  /// No value here ties a text to the level number in its name.
  /// </summary>
  public const string TUTORIAL_TEXT_LEVEL_1_1       = "Match these yellow lamps together to collect them!";
  public const string TUTORIAL_TEXT_LEVEL_1_2       = "Nice! Keep matching yellow lamps and you'll beat this level!";
  public const string TUTORIAL_TEXT_LEVEL_2_1       = "Match 4 of a kind to make a rocket!";
  public const string TUTORIAL_TEXT_LEVEL_2_2       = "To activate a rocket, try tapping on it!";
  public const string TUTORIAL_TEXT_LEVEL_2_3       = "Cool, let's make one more rocket!";
  public const string TUTORIAL_TEXT_LEVEL_2_4       = "You can also activate a rocket by swapping it with another element. Swap now!";
  public const string TUTORIAL_TEXT_LEVEL_2_5       = "Good work! Continue collecting design elements to win!";
  public const string TUTORIAL_TEXT_LEVEL_5_1       = "Cool! Now you can use the Hammer Booster to knock out any difficult design elements!";
  public const string TUTORIAL_TEXT_LEVEL_6_1       = "Collect the Teddy Bear by matching elements next to it.";
  public const string TUTORIAL_TEXT_LEVEL_6_2       = "Terrific work! Let's finish collecting the Teddy Bears to win!";
  public const string TUTORIAL_TEXT_LEVEL_7_1       = "Fantastic! You can now use the Brush Booster to make a clean sweep!";
  public const string TUTORIAL_TEXT_LEVEL_8_1       = "Oh no, some elements are stuck in chains. Let's make a match to free them.";
  public const string TUTORIAL_TEXT_LEVEL_8_2       = "Nice! Not even chains can hold you back from finishing this space!";
  public const string TUTORIAL_TEXT_LEVEL_12_1      = "These lights will brigthen up the space! Make two consecutive matches next to them!";
  public const string TUTORIAL_TEXT_LEVEL_15_1      = "Jackpot! Let's open these boxes and see what design elements we can find! Just make a match next to them.";
  public const string TUTORIAL_TEXT_LEVEL_30_1      = "Make a match with at least one element on top of the carpet to lay it out.Try it now!";
  public const string TUTORIAL_TEXT_LEVEL_30_2      = "Smooth move! Continue matching on top of carpet pieces to cover the rest of the field!";
  public const string TUTORIAL_TEXT_LEVEL_52_1      = "Make a match next to the flower tray to collect a flower pot. Give it a try now!";
  public const string TUTORIAL_TEXT_LEVEL_104_1     = "Free the key from the ice by making a match next to it. Give it a try now!";
  public const string TUTORIAL_TEXT_LEVEL_120_1     = "Make a match next to the waffle maker to collect a waffle. Let's give it a try now!";
  public const string TUTORIAL_TEXT_LEVEL_282_1     = "Make a match with the bubbles to collect them!";
  public const string TUTORIAL_TEXT_LEVEL_286_1     = "The sponge will spread bubbles after you hit it three times. Make a match next to it to hit it now!";
  public const string TUTORIAL_TEXT_LEVEL_286_2     = "Nice! Hit it two more times and the bubbles will spread.";
  public const string TUTORIAL_TEXT_MAP_1            = "This is a map of Decor City. You can find new clients in need of your design skills and also unique design quests! Tap on the next client to help with her home design!";
  public const string TUTORIAL_TEXT_MAP_2            = "Great. Here you can see the design details and reward. Let's get started!";

  public const string LEVEL_SCORE_FRIEND = "level-score-friend";
  public const float SCORE_RANK_ANIMATION_DURATION = 1.5f;

  // Purchases
  public const int   PURCHASE_PRICE_PRE_MOVES   = 70;
  /// <summary>
  /// PRICE and COUNT constants that share a suffix form one bundle; here it is 70 for 3. Change the
  /// pair together so the bundle stays consistent.
  /// </summary>
  public const int   PURCHASE_COUNT_PRE_MOVES   = 3;
  public const int   PURCHASE_PRICE_PRE_LINES   = 60;
  public const int   PURCHASE_COUNT_PRE_LINES   = 3;
  public const int   PURCHASE_PRICE_PRE_COLOR   = 65;
  public const int   PURCHASE_COUNT_PRE_COLOR   = 1;

  /// <summary>
  /// Each of the hammer, brush, octo and color boosters has three PRICE/COUNT tiers of 3, 5 and 10.
  /// For the hammer, the price per unit falls from 50/3 ≈ 16.7 to 75/5 = 15 to 135/10 = 13.5.
  /// </summary>
  public const int   PURCHASE_PRICE_HUMMER_1   = 50;
  public const int   PURCHASE_COUNT_HUMMER_1   = 3;
  public const int   PURCHASE_PRICE_HUMMER_2   = 75;
  public const int   PURCHASE_COUNT_HUMMER_2   = 5;
  public const int   PURCHASE_PRICE_HUMMER_3   = 135;
  public const int   PURCHASE_COUNT_HUMMER_3   = 10;

  public const int   PURCHASE_PRICE_BRUSH_1   = 95;
  public const int   PURCHASE_COUNT_BRUSH_1   = 3;
  public const int   PURCHASE_PRICE_BRUSH_2   = 115;
  public const int   PURCHASE_COUNT_BRUSH_2   = 5;
  public const int   PURCHASE_PRICE_BRUSH_3   = 215;
  public const int   PURCHASE_COUNT_BRUSH_3   = 10;

  public const int   PURCHASE_PRICE_OCTO_1    = 100;
  public const int   PURCHASE_COUNT_OCTO_1    = 3;
  public const int   PURCHASE_PRICE_OCTO_2    = 155;
  public const int   PURCHASE_COUNT_OCTO_2    = 5;
  public const int   PURCHASE_PRICE_OCTO_3    = 285;
  public const int   PURCHASE_COUNT_OCTO_3    = 10;

  public const int   PURCHASE_PRICE_COLOR_1   = 150;
  public const int   PURCHASE_COUNT_COLOR_1   = 3;
  public const int   PURCHASE_PRICE_COLOR_2   = 280;
  public const int   PURCHASE_COUNT_COLOR_2   = 5;
  public const int   PURCHASE_PRICE_COLOR_3   = 535;
  public const int   PURCHASE_COUNT_COLOR_3   = 10;
  //Booster unlock levels
  public const int   PRE_LEVEL_BOOSTER_UNLOCK_LEVEL = 10;
  /// <summary>
  /// The hammer and brush unlock levels, 5 and 7, match the numbers in TUTORIAL_TEXT_LEVEL_5_1 and
  /// TUTORIAL_TEXT_LEVEL_7_1, which introduce those boosters. The texts are not linked to these
  /// values, so moving an unlock level leaves the text named for the old level.
  /// </summary>
  public const int   BOOSTER_HUMMER_UNLOCK_LEVEL = 5;
  public const int   BOOSTER_BRUSH_UNLOCK_LEVEL = 7;
  public const int   BOOSTER_BOWL_UNLOCK_LEVEL = 17;
  //For active view -> status icon
  public const bool ACTIVE_ELEMENT_STATUS_VISIBLE = false;

  public const string LEVEL_COMIC = "comic";
  public const string DEBUG_SCENE = "debug-map";

  // New Game Constants
  public const int MAX_LEVEL = 603;
  /// <summary>
  /// Every level threshold in the class lies below MAX_LEVEL 603. This includes
  /// BONUS_ROOM_MAX_START_LEVEL 481 and the highest bird rescue level, 325.
  /// </summary>
  public const int FIRST_ROOM = 1;
  public const int LAST_ROOM = 11;

  public const int INITIAL_LEVEL = 1;
  /// <summary>
  /// EXTRA_MOVES and PRE_LEVEL_BOOSTER_EXTRA_MOVE_AMOUNT both hold 5 but are separate constants.
  /// </summary>
  public const int EXTRA_MOVES = 5;
  public const int EXTRA_MOVES_IN_GAME_COST = 30;
  public const int LIFE_MAXIMUM = 5;
  public const int LIFE_RESTORE_TIME = 1800;
  /// <summary>
  /// 7200 seconds is 2 hours. LIFE_RESTORE_TIME's name carries no unit, so check its readers before
  /// comparing it with this value.
  /// </summary>
  public const int LIFE_UNLIMITED_TIME_IN_SEC = 7200;
  public const int INITIAL_GEMS = 35;
  public const int INITIAL_COINS = 1000;
  public const int INITIAL_BEANS = 0;
  /// <summary>
  /// 1800 seconds is 30 minutes. COIN_EVENT_LIFE_UNLIMITED_TIME_IN_SEC holds the same value as a
  /// separate constant.
  /// </summary>
  public const int DAILY_REWARD_LIFE_UNLIMITED_TIME_IN_SEC = 1800;
  public const int DAILY_REWARD_COOL_TIME = 64800;
  public const int COIN_EVENT_LIFE_UNLIMITED_TIME_IN_SEC = 1800;
  public const int COIN_EVENT_BONUS_GEM_AMOUNT = 15;

  /// <summary>
  /// These amounts also appear as the words five, three and two in the PRE_BOOSTER_SHOP_* texts.
  /// Those texts do not read these values, so change both together.
  /// </summary>
  public const int PRE_LEVEL_BOOSTER_EXTRA_MOVE_AMOUNT  = 5;
  public const int PRE_LEVEL_BOOSTER_STRIPE_BOMB_AMOUNT = 3;
  public const int PRE_LEVEL_BOOSTER_SUPER_COLOR_AMOUNT = 2;
  public const float PRE_LEVEL_BOOSTER_ADDING_DELAY = 0.3f;

  /// <summary>
  /// These two are short distinct tokens. A reader that compares incoming data against them matches
  /// only this exact text.
  /// </summary>
  public const string FACEBOOK_ASK_FOR_LIFE_DATA_STRING = "askforlife";
  public const string FACEBOOK_SEND_LIFE_DATA_STRING = "sendlife";

  public const int QUEST_COOL_DOWN_TIME = 14400; // 4 hours
  public const int QUEST_LIMIT = 3; // # of quests to play at any given time
  
  public const int QUEST_LEVEL_AMOUNT = 1;
  public const int QUEST_ELEMENT_AMOUNT = 2;
  public const int QUEST_BASIC_REWARD = 1; // # of coins given for quests that don't have a reward
  
  public const int TRESURE_CHEST_COST = 25;

  public const int FREE_COIN_COOL_DOWN_TIME = 3600; // 1 hour

  public const int COIN_REWARD_FOR_REMAINING_MOVE = 5;

  public const int SP_ONE_LEVEL_AVAILABLE = 18;
  /// <summary>
  /// 4320 minutes is 72 hours, or 259200 seconds. The two constants express one span in different
  /// units and are kept equal only by hand.
  /// </summary>
  public const int SP_ONE_EXPIRED_IN_MINUTES = 4320;
  public const int SP_ONE_EXPIRED_IN_SECOND = 259200;
  /// <summary>
  /// The popup format adds a seconds field, so 1 hour, 5 minutes and 9 seconds print as "01h 05m
  /// 09s". The plain format with 72 and 0 gives "72h 00m".
  /// </summary>
  public const string SP_ONE_TIMER_FORMAT = "{0:D2}h {1:D2}m";
  public const string SP_ONE_TIMER_POPUP_FORMAT = "{0:D2}h {1:D2}m {2:D2}s";
}

/// <summary>
/// Integer-backed enumerations for game state, elements, boosters, popups and tutorials. Each
/// member is given an explicit value, so casts and stored integers depend on the numbers, not the
/// names. Most of them reserve zero for NONE, DEFAULT or UNKNOWN, which is what default(T) and
/// unset fields produce; where zero means something else, the notes below say so. Renumbering a
/// member changes the meaning of any integer already produced with the old numbers.
/// </summary>
public enum ActionType {
  ASK_FOR_LIFE = 0,
  SEND_LIFE = 1,
  /// <summary>
  /// NONE is 2, not 0, so an unset ActionType or default(ActionType) reads as ASK_FOR_LIFE; compare
  /// against NONE explicitly.
  /// </summary>
  NONE = 2,
}

public enum BezierType {
  QUADRATIC = 0,
  CUBIC = 1,
  HIGHER_ORDER = 2,
  FIREFLY = 3,
}

public enum BonusRoomProgress {
  NONE = 0,
  COMING_SOON = 1,
  IN_ACTIVE = 2,
}

/// <summary>
/// The names overlap ElementType's BOOSTER_ members but the numbers do not: STRIPE_HORIZONTAL is 1
/// here and BOOSTER_STRIPE_HORIZONTAL is 11 there, so casting between the two enums gives unrelated
/// members.
/// </summary>
public enum BoosterType {
  NONE = 0,
  STRIPE_HORIZONTAL = 1,
  STRIPE_VERTICAL = 2,
  DIAGONALS = 3,
  SQUARE = 4,
  FLYER = 5,
  SUPER_COLOR = 6,
  HUMMER = 7,
  BRUSH = 8,
  BOWL = 9,
  PRE_LEVEL_EXTRA_MOVES = 10,
  PRE_LEVEL_STRIPE_BOMBS = 11,
  PRE_LEVEL_SUPER_COLORS = 12,
}

public enum ConstantEnumeration {
  NONE = 0,
  PERFOMANCE_INDICATOR_FORMAT = 1,
}

/// <summary>
/// NONE is 0, so an unset color reads as NONE; the six real colors use 1 through 6.
/// </summary>
public enum ElementColor {
  NONE = 0,
  RED = 1,
  YELLOW = 2,
  ORANGE = 3,
  PURPLE = 4,
  GREEN = 5,
  BLUE = 6,
}

public enum ElementLayer {
  SUBSTATE = 0,
  TOP = 1,
}

public enum ElementPhysicalLocation {
  GROUND = 0,
  AIR = 1,
}

public enum ElementStatus {
  NONE = 0,
  CREATING_ON_GRID_COMPLETE = 1,
  PENDING_ON_GRID_COMPLETE = 2,
  MOVING_ON_GRID_COMPLETE = 3,
  PENDING_FOR_BOOSTER_ACTIVATION = 4,
  MATCHING = 5,
  CREATING = 6,
  PENDING = 7,
  CHANGING = 8,
  MOVING = 9,
  CLEARING = 10,
}

public enum ElementType {
  NONE = 0,
  SIMPLE = 1,
  BLOCKER_COCOS = 2,
  BLOCKER_BUSH = 3,
  BLOCKER_STONE = 4,
  BLOCKER_STONE_HEAD = 5,
  BLOCKER_DJEMBE_DRUM = 6,
  BLOCKER_CHARGING_FLOWER = 7,
  JELLY = 8,
  SINKER_TURTLE = 9,
  SINKER_SNAIL = 10,
  BOOSTER_STRIPE_HORIZONTAL = 11,
  BOOSTER_STRIPE_VERTICAL = 12,
  BOOSTER_DIAGONALS = 13,
  BOOSTER_SQUARE = 14,
  BOOSTER_SUPER_COLOR = 15,
  BOOSTER_FLYER = 16,
  CHARGING_CRYSTAL = 17,
  CAGE = 18,
  STEELCAGE = 19,
  BEE = 20,
  BEE_HONEY = 21,
  COLOR_FLOWER = 22,
  CLAM = 23,
  CLAM_PEARL = 24,
  COLOR_CHANGING = 25,
  SURPRISE_BOX = 26,
  ICE = 27,
  ICE_GENERATOR = 28,
  EGG_NEST = 29,
  EGG = 30,
  CHEST = 31,
  KAKAPO = 32,
  KAKAPO_FEATHER = 33,
  TORCH = 34,
  CALENDAR = 35,
  BUBBLE_SPONGE = 36,
  BUBBLE = 37,
  GEYSER = 38,
  SPIDER = 39,
  SPIDER_PLANK = 40,
  SPREADING_GRASS = 41,
  JELLY_CHAIN = 42,
  FRUIT_PLATE = 43,
  STONE_ROCK = 44,
  PAPER_LANTERN_LAMP = 45,
  BUTTERFLY = 46,
  FIREFLY = 47,
  FIREFLY_JAR = 48,
  STEEL_PLATE = 49,
  BOOKSHELF = 50,
  BOOK = 51,
  SAFEBOX = 52,
  SAFEBOX_RING = 53,
}

/// <summary>
/// Backed by ushort; OUT_OF_MOVES is 2 here but 14 in PopupType, so casting a result to a popup
/// type does not line up.
/// </summary>
public enum GameResult : ushort {
  DEFAULT = 0,
  WIN = 1,
  OUT_OF_MOVES = 2,
  NO_MORE_AVAILABLE_SHUFFLES = 3,
}

public enum GoalViewType {
  BASKET = 0,
  SIGN = 1,
  HUNTER = 2,
}

public enum MatchShape {
  NONE = 0,
  VERTICAL = 1,
  HORIZONTAL = 2,
  SQUARE = 3,
  TEE_SHAPE = 4,
  L_SHAPE = 5,
  MATCH_BOOSTER = 6,
}

public enum Mode {
  GENERAL = 0,
  PRICE_LIST = 1,
  STUFF_BROWSER = 2,
}

public enum ObjectivePlaceType {
  NONPLACE = 0,
  MATCHSCENEPLACE = 1,
  LEVELDETAILPLACE = 2,
}

/// <summary>
/// BASKET is the only member and is 0, so default(ObjectiveType) is BASKET.
/// </summary>
public enum ObjectiveType {
  BASKET = 0,
}

/// <summary>
/// No member is 0, so default(PlayerAssetType) is an unnamed value rather than SCORE.
/// </summary>
public enum PlayerAssetType {
  SCORE = 1,
}

public enum PopupType {
  NONE = 0,
  ROOM_LIST = 1,
  GEM_SHOP = 2,
  LIFE_SHOP = 3,
  BOOSTER_SHOP = 4,
  ENJOY = 5,
  SETTINGS = 6,
  LEVEL_DETAIL = 7,
  HD_MAP_ROOM_COMING_SOON = 8,
  HD_LEVEL_GIFT = 9,
  HD_LEVEL_REWARD = 10,
  HD_SYNC_REQUEST = 11,
  LEVEL_DETAIL_MATCH = 12,
  LEVEL_COMPLETED = 13,
  OUT_OF_MOVES = 14,
  NO_MORE_AVAILABLE_SHUFFLES = 15,
  QUIT_LEVEL = 16,
  LEVEL_FAILED = 17,
  GET_REWARD = 18,
  PURCHASE_CONGRATS = 19,
  PRE_BOOSTER_SHOP = 20,
  PURCHASE_FAILED = 21,
  DAILY_BONUS_WHEEL = 22,
  RATE_US = 23,
  UPDATE_POPUP = 24,
  SP_ONE_POPUP = 25,
  COUPON_INFO = 26,
  COIN_QUEST_INFO = 27,
  COIN_QUEST_CONGRATS = 28,
  LEVEL_DETAIL_HARD = 29,
  LEVEL_COMPLETED_HARD = 30,
  COIN_CHEST_INFO = 31,
  COIN_POT = 32,
  ENABLE_NOTIFICATION = 33,
  NEW_BOOSTER_SHOP = 34,
  HD_LANG_SELECT = 35,
  HD_GAME_INFO = 36,
  HD_SETTINGS = 37,
  HD_ROOM_COMPLETE = 38,
  HD_INFINITE_LIFE = 39,
  HD_BONUS_ROOM_COMING_SOON = 40,
  DOWNLOAD_WARNING = 41,
}

public enum RoomState {
  UNKNOWN = 0,
  ACTIVE = 1,
  EXPIRED = 2,
  COMPLETE = 3,
}

/// <summary>
/// No member is 0, so default(SpawningBorder) matches neither TOP nor BOTTOM.
/// </summary>
public enum SpawningBorder {
  TOP = 2,
  BOTTOM = 4,
}

public enum TutorialActionType {
  TAP_ELEMENT = 0,
  TAP_BOOSTER = 1,
  SWAP_ELEMENT = 2,
  TAP_SCREEN = 3,
  TAP_OR_SWAP_ELEMENT = 4,
  NOTIFICATION = 5,
}

public enum TutorialType {
  NONE = 0,
  HIGHLIGHT = 1,
  SWIPE = 2,
}

/// <summary>
/// Plain data structs with public fields that carry cell, goal, level configuration and reward
/// values. As value types they are copied on assignment, but their array fields are references, so
/// copies share the same arrays.
/// </summary>
public struct CellData {
  public CellRC rc;
  /// <summary>
  /// Besides isHole, eight flags cover the four sides and the four corners of the cell separately.
  /// </summary>
  public bool isHole;
  public bool hasTopHole;
  public bool hasRightHole;
  public bool hasLeftHole;
  public bool hasBottomHole;
  public bool hasTopLeftHole;
  public bool hasTopRightHole;
  public bool hasBottomLeftHole;
  public bool hasBottomRightHole;
}

public struct GoalData {
  public Token token;
  public GoalDescriptor descriptor;
  public int plan;
  public int fact;
  public int delta;
}

public struct LevelConfigData {
  public ObjectiveType objectiveType;
  public int levelNumber;
  public string zone;
  public int difficulty;
  public int moves;
  public int[] elementColors;
  public GoalStruct[] goals;
  public SpawnableMechanic spawnableMechanic;
  public SurpriseBoxMechanic surpriseBoxMechanic;
  public int ColumnCount;
  public int RowCount;
  public int[] starScores;
  public int reward;

  public struct SpawnableMechanic {
    public ElementType elementType;
    public int concurrentLimit;
    public float probability;
    public int[] exceptColumns;
  }

  public struct SurpriseBoxMechanic {
    public float boosterProbability;
  }
}

public struct LevelGift {
  public int noticeLevel;
  public int targetLevel;
  public Reward reward;
}

public struct LevelGoalData {
  public Token token;
  public ElementDescriptor elementDescriptor;
  public int plan;
  public int result;
}

public struct LevelObjectiveData {
  public ObjectiveType objectiveType;
  public GoalData[] goals;
}

/// <summary>
/// Marks Reward as serializable, so serializers that honor the attribute can save its four int
/// fields.
/// </summary>
[System.Serializable]
public struct Reward {
  public int gemAmount;
  public int preboosterAmount;
  public int hammerAmount;
  public int brushAmount;
}

using UnityEngine;

  public sealed class MechanicSurpriseBox : MechanicSpawnableAbstract {
    /// <summary>
    /// The default is a 20% chance.
    /// </summary>
    const float BOOSTER_PROBABILITY_DEFAULT = 0.2f;
    private float boosterProbability;

    public float BoosterProbability {
        get {
            return this.boosterProbability;
        }
        set {
            this.setBoosterProbability (value);
        }
    }
    /// <summary>
    /// Creates a instance of MechanicSurpriseBox and execute the base constructor passing the element type and spawning order
    /// </summary>
    public MechanicSurpriseBox () : base(ElementType.SURPRISE_BOX, SpawningBorder.TOP) {
        this.boosterProbability = BOOSTER_PROBABILITY_DEFAULT;
    }

    /// <summary>
    /// Clamps to the range 0 to 1. For example, 1.5 becomes 1 and -0.2 becomes 0.
    /// </summary>
    public void setBoosterProbability(float probability) {
        this.boosterProbability = Mathf.Max (0, Mathf.Min (probability, 1.0f));
    }
  }

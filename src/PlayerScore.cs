 /// <summary>
 /// A score asset that starts at zero or a given value; increase adds to Amount, and decrease
 /// leaves it unchanged.
 /// </summary>
 public class PlayerScore : IPlayerAsset {
  public int Amount { get; protected set; }

  public PlayerScore () {
   this.Amount = 0;
  }
  public PlayerScore (int initialValue) {
   this.Amount = initialValue;
  }

  public void increase (int value) {
   Amount += value;
  }
  public void decrease (int value) { /*Empty implementation not required it.*/ }
 }

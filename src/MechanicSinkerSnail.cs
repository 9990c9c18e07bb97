  /// <summary>
  /// Mechanica Sinker Snail
  /// </summary>
  /// <see cref="MechanicSinker"/>
  public sealed class MechanicSinkerSnail : MechanicSinker {
    /// <summary>
    /// Creates a instance of MechanicSinkerSnail, set element type as sinker snail.
    /// </summary>
    public MechanicSinkerSnail () : base(ElementType.SINKER_SNAIL) { }
  }

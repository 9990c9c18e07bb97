  /// <summary>
  /// Mechanica Sinker Turtle
  /// </summary>
  /// <see cref="MechanicSinker"/>
  public sealed class MechanicSinkerTurtle : MechanicSinker {
    /// <summary>
    /// Creates a instance of MechanicSinkerTurtle, set element type as sinker turtle.
    /// </summary>
    public MechanicSinkerTurtle () : base(ElementType.SINKER_TURTLE) { }
  }

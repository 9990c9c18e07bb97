  /// <summary>
  /// Spawns paper lantern lamps from the top border, and the SetSpawningEnabled override always
  /// passes true to the base, so retaining the mechanic never stops spawning. Retain and release
  /// are forwarded to every tracked lamp, cast to ElementPaperLanternLamp. Creation applies the
  /// charge through the base first, then sets the color, which is null when none is given.
  /// </summary>
  public sealed class MechanicPaperLanternLamp : MechanicSpawnableAbstract {

    public MechanicPaperLanternLamp () : base(ElementType.PAPER_LANTERN_LAMP, SpawningBorder.TOP) {

    }

    protected override void SetSpawningEnabled(bool value = true) {
      base.SetSpawningEnabled(true);
    }

    protected override bool onRetain () {
      foreach (IElement el in this.Elements) {
        ((ElementPaperLanternLamp) el).retain();
      }
      return base.onRetain();
    }

    protected override void onRelease () {
      foreach (IElement el in this.Elements) {
        ((ElementPaperLanternLamp) el).release();
      }
    }

    public IElement createElement (ElementPaperLanternLamp.Color? color, int charge) {
      ElementPaperLanternLamp element = base.createElement(charge) as ElementPaperLanternLamp;
      if (element != null) {
        element.SetColor(color);
      }
      return element;
    }

    public override IElement createElement (int charge) {
      return this.createElement(null, charge);
    }
  }

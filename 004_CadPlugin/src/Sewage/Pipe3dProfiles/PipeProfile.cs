namespace CadPlugin.Sewage.Pipe3dProfiles
{
  /// <summary>
  /// Cross-section shapes a pipe is drawn with; PipeProfileIsybauConverter maps them to and from
  /// the ISYBAU tables S104 and G205. The sewage network stores the number (PipeNod).
  /// </summary>
  public enum PipeProfile
  {
    Other,
    Circle,
    Egg,
    Mouth,
    RectangleClosed,
    Ring,
    RectangleOpen,
    EggUnequal,
    MouthUnequal,
    Trapez,
    TrapezDouble,
    RectangleArc,
    // 026's 3D visual layout draws the U-function profile with the U profile's shape.
    U,
    PipeDrawingUFunction,
  }
}

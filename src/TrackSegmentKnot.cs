using UnityEngine;

/// <summary>
/// Gray4 must stay declared above Default, since static fields initialize in text order and Default
/// would otherwise get an all-zero colour. Default is one shared mutable instance.
/// </summary>
[System.Serializable]
public class TrackSegmentKnot {
    #region Variables
    /// <summary>
    /// Speed limit from this knot until the next one is reached.
    /// </summary>
    public float Speed;
    /// <summary>
    /// Speed of acceleration until the next knot is reached.
    /// </summary>
    public float Acceleration;
    /// <summary>
    /// This knot's kind.
    /// </summary>
    public KnotType Type = KnotType.Open;
    /// <summary>
    /// Default knot color.
    /// </summary>
    public static Color Gray4 = new Color(0.5f, 0.5f, 0.5f, 0.5f);
    /// <summary>
    /// A default knot with no speed limit and no nothing.
    /// </summary>
    public static TrackSegmentKnot Default = new TrackSegmentKnot(KnotType.Open, Gray4, 0f, 0f);
    /// <summary>
    /// Number of knot types.
    /// </summary>
    public const int typeCount = 4;
    /// <summary>
    /// Color associated with this knot.
    /// </summary>
    public Color Color = Gray4;
    #endregion

    #region Constructors
    public TrackSegmentKnot(KnotType type, Color color, float speed) {
        Type = type;
        Color = color;
        Speed = speed;
        Acceleration = speed;
    }
    /// <summary>
    /// Constructor arguments overwrite the Open and Gray4 field defaults, because field
    /// initializers run before the constructor body.
    /// </summary>
    public TrackSegmentKnot(KnotType type, Color color, float speed, float acceleration) {
        Type = type;
        Color = color;
        Speed = speed;
        Acceleration = acceleration;
    }
    #endregion

    #region Methods
    /// <summary>
    /// Copy this knot.
    /// </summary>
    public TrackSegmentKnot Copy() {
        // Returns a separate instance, so edits to the copy, for example of Default, leave the
        // source unchanged.
        return new TrackSegmentKnot(Type, Color, Speed, Acceleration);
    }
    #endregion
}

[Marker]
internal struct InputBundle
{
    public readonly cec[] segments;

    public readonly ErrorKind options;

    public InputBundle(cec[] model, ErrorKind sensor)
    {
        segments = model;
        options = sensor;
    }
}

internal sealed class MotionProfile : KeyframeInterpolator
{
    /// <summary>
    /// Initializes a new instance of the <see cref="MotionProfile"/> class.
    /// </summary>
    /// <param name="framesPerSecond">The frames per second.</param>
    public MotionProfile(int framesPerSecond)
    {
        System.Collections.Generic.IList<Keyframe> keyframes = new System.Collections.Generic.List<Keyframe>();

        // Two stages: accelerating through the first keyframe, then decelerating to 0 at the
        // second.
        keyframes.Add(new Keyframe(50d, 100d, EasingType.Accleration));
        keyframes.Add(new Keyframe(100d, 0d, EasingType.Deceleration));

        Configure(keyframes, framesPerSecond);
    }
}

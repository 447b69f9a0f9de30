/// <summary>
/// Maps a step count to a value by easing between keyframes whose position and value are stored as
/// percentages.
/// </summary>
internal class KeyframeInterpolator : IStepResult {
    private System.Collections.Generic.IList<Keyframe> keyframes;
    private double duration;
    private int currentIndex;

    public KeyframeInterpolator(System.Collections.Generic.IList<Keyframe> keyframes, int duration)
    {
        Configure(keyframes, duration);
    }

    public void Configure(System.Collections.Generic.IList<Keyframe> keyframes, int duration)
    {
        this.keyframes = keyframes;
        this.duration = (double) duration;
        // Restarts the segment search because it only moves forward.
        currentIndex = 0;
        bool flag = keyframes.Count == 0;
        if (flag)
        {
            throw new System.Exception(StringResolver.GetString(-1079637326));
        }
    }

    public void Evaluate(int step, out double value, out bool finished)
    {
        // Position is the fraction of the duration, for example step 50 of 200 gives 0.25.
        double position = step / duration;
        double previousValue;
        double previousPosition;
        double nextPosition;
        double nextValue;
        EasingType easing;
        FindSegment(position, out previousPosition, out nextPosition, out previousValue, out nextValue, out easing);
        // Equal positions in neighbouring keyframes make the span zero, and the division yields an
        // infinite or NaN progress.
        double span = (nextPosition - previousPosition);
        double progress = (position - previousPosition) / span;
        switch (easing)
        {
            case EasingType.Linear:
                break;
            case EasingType.Accleration:
                progress = Easing.iux(progress);
                break;
            case EasingType.Deceleration:
                progress = Easing.iuy(progress);
                break;
            case EasingType.EaseInEaseOut:
                progress = Easing.iuw(progress);
                break;
            default:
                throw new System.Exception(StringResolver.GetString(-1079637559) + easing);
        }
        value = Easing.iuv(previousValue, nextValue, progress);
        // Once the duration is reached the last segment's end value is returned exactly and the
        // run is reported finished.
        bool flag = step >= duration;
        if (flag)
        {
            finished = true;
            value = nextValue;
        }
        else
        {
            finished = false;
        }
    }

    private void FindSegment(double position, out double previousPosition, out double nextPosition, out double previousValue, out double nextValue, out EasingType easing)
    {
        int count = keyframes.Count;
        // Scans forward from the last segment, so steps are expected to increase; going back needs
        // Configure again.
        while (currentIndex < count)
        {
            double keyPosition = keyframes[currentIndex].wuz() / 100d;
            bool flag = position < keyPosition;
            if (flag)
            {
                break;
            }
            currentIndex++;
        }
        bool flag2 = currentIndex == count;
        if (flag2)
        {
            // Past the last keyframe the final segment is kept.
            currentIndex = count - 1;
        }
        // Before the first keyframe the segment starts from position 0 with value 0.
        previousPosition = 0d;
        previousValue = 0d;
        bool flag3 = currentIndex > 0;
        if (flag3)
        {
            Keyframe previous = keyframes[currentIndex - 1];
            previousPosition = previous.wuz() / 100d;
            previousValue = previous.wvb() / 100d;
        }
        Keyframe next = keyframes[currentIndex];
        nextPosition = next.wuz() / 100d;
        nextValue = next.wvb() / 100d;
        easing = next.wvd();
    }
}

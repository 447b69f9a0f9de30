/*
 * Adaptive filter that updates its weights with a per-tap step Alpha, 0.75 for each tap by
 * default, and a leak scaled by GlobalAlpha. Alpha's length must equal filterTypeCount.
 */
using System;
using System.Collections.Immutable;
using System.Linq;
using System.Resources;

internal sealed class WeightedFilter : AdaptiveFilterBase
{
    readonly float[] Alpha;
    readonly float GlobalAlpha;

    public WeightedFilter(int filterTypeCount,
                          float[] alpha = null,
                          float globalAlpha = 0.0f) : base(filterTypeCount)
    {
        Alpha = alpha ?? Enumerable.Repeat(0.75f, filterTypeCount).ToArray();
        Guard.RequireEqual(filterTypeCount, Alpha.Length, nameof(filterTypeCount), nameof(alpha));
        GlobalAlpha = globalAlpha;
    }

    public override float Adapt(float newValue, float delta)
    {
        var workIndex = Index;
        InputBuffer[workIndex + filtLen] = newValue;
        var ret = Adapt(newValue);
        var inputChange = delta - ret;
        for (var i = 0; i < filtLen; i++)
        {
            // With GlobalAlpha 0.1 and Alpha 0.75, the old weight is scaled by 0.925, then step
            // times (delta minus output) times input is added, and both buffer halves get the
            // result.
            buffer[i] = buffer[i + filtLen] = (1.0f - GlobalAlpha * Alpha[i]) * buffer[i] + Alpha[i] * inputChange * InputBuffer[workIndex];
            workIndex++;
        }

        return ret;
    }
}

/*
 * Gets and sets a float level and a float limit.
 */
#pragma warning disable
internal interface ILevelControl
{
    float GetLevel();

    void SetLevel(float level);

    float GetLimit();

    void SetLimit(float limit);
}
#pragma warning restore

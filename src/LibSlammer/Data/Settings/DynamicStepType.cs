/*
 * Three step levels, low, middle and high, in ascending declared order.
 */
namespace LibSlammer.Data.Settings
{
    public enum DynamicStepType
    {
        Low,
        Middle,
        High,
    }
}

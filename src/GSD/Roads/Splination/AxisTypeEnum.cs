/*
 * Axis choices for splination, limited to X and Z, unlike the three-axis AxisTypeEnum in
 * GSD.Roads.
 */
namespace GSD.Roads.Splination
{
    public enum AxisTypeEnum
    {
        X, Z
    }
}

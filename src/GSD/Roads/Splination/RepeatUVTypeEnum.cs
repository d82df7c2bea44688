/*
 * Selects which texture axis, X or Y, repeats its UVs, or None.
 */
namespace GSD.Roads.Splination
{
    public enum RepeatUVTypeEnum
    {
        None,
        X,
        Y
    };
}

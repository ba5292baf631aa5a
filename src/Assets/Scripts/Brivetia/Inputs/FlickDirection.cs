/*
 * The four directions a FlickResult's flick can take, plus None.
 */
namespace Brivetia.Inputs
{
    public enum FlickDirection
    {
        None,
        Up,
        Right,
        Down,
        Left
    }
}

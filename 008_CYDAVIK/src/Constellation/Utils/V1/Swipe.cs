namespace Constellation.Utils.V1
{
    /// <summary>
    /// Direction of a detected swipe.
    /// </summary>
    public enum Swipe
    {
        None,
        Up,
        Down,
        Left,
        Right,
        UpLeft,
        UpRight,
        DownLeft,
        DownRight
    }
}

public enum BackgroundMoveDirection
{
    Horisontal,
    Vertical
}

namespace Assets.XNA.PlatformerLib
{
    public enum TouchCase
    {
        IsGoLeftTouched,
        IsGoRightTouched,
        IsDoJump,
        IsDoShoot,
        IsDoSit,
        IsDoSword
    }
}

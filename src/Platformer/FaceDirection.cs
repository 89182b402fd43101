namespace Platformer
{
    public enum FaceDirection
    {
        Left = -1,
        Right = 1
    }
}

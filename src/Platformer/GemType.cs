namespace Platformer
{
    public enum GemType
    {
        Simple,
        Weapon,
        SuperFireball
    }
}

namespace PlatformerLib
{
	public enum Worlds
	{
		Jelesyaka,
		Crystals,
		Trial
	}
}

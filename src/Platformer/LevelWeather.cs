namespace Platformer
{
	public enum LevelWeather
	{
		None
	}
}

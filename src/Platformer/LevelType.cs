namespace Platformer
{
	/// <summary>
	/// Normal is the camera's name for a standard level: one kind under two names.
	/// </summary>
	public enum LevelType
	{
		Standard,
		Run,
		Climb,
		Boss,
		Normal = Standard
	}
}

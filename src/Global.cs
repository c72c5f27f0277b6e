/// <summary>
/// Indexes into SoundController.randomList shared by the mini-games.
/// </summary>
public static class Global
{
	public static class SOUND_TYPE
	{
		public const int SOUND_FLAME_THROWER = 8;
	}
}

/// <summary>
/// Race tuning: the attribute ranges mapped onto the horse physics, and the game time the photo
/// finish slow motion lasts, and the factor each start puts on the acceleration.
/// </summary>
public static class Tunables
{
	public const float ATTR1_MIN = 0f;
	public const float ATTR1_MAX = 1000f;
	public const float ATTR2_MIN = 0f;
	public const float ATTR2_MAX = 1000f;

	public const float HORSE_PHYSICS_MIN_TOPSPEED = 15f;
	public const float HORSE_PHYSICS_MAX_TOPSPEED = 35f;
	public const float HORSE_PHYSICS_MIN_ACCEL = 0.05f;
	public const float HORSE_PHYSICS_MAX_ACCEL = 0.25f;

	public const float PHOTO_FINISH_TIME = 0.5f;

	/// <summary>
	/// The acceleration factor of each start, by Helpers.RaceStartResult: none, good, great, perfect.
	/// </summary>
	public static readonly float[] START_ACCELERATION_MODS = { 1f, 1.05f, 1.1f, 1.15f };
}

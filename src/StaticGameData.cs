using UnityEngine;

/// <summary>
/// The game's data files, wired in the StaticGameData asset.
/// </summary>
public class StaticGameData : ScriptableObject
{
	public TextAsset HORSE_DATA;
	public TextAsset HORSE_NAMES;
	public TextAsset HORSE_TEXTURES;
	public TextAsset JOCKEY_NAMES;
	public TextAsset MISSION_DATA;
	public TextAsset UPGRADE_DATA;
	public TextAsset DEBUG_RACE_SIM_DATA;
	public TextAsset TRAINING_ACTIVITY_DATA;
	public TextAsset MYSTERYBOX_DATA;
	public TextAsset PEPPER;
	public TextAsset BASE_DYNAMIC_DATA;
}

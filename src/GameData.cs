/*
 * Gives static access to the game's text data assets. Initialize stores the StaticGameData only on
 * its first call, and later calls are ignored even when they pass different data. Each getter
 * returns the text of one asset field, so calling a getter before Initialize throws a
 * NullReferenceException.
 */
using UnityEngine;

public class GameData
{
    private static StaticGameData _staticGameData;

    public static void Initialize(StaticGameData staticData)
    {
        if (_staticGameData == null)
        {
            _staticGameData = staticData;
        }
    }

    #region GET DATA METHODS

    public static string GetHorseTierData()
    {
        // Returns the text from the asset on each call; nothing here caches or parses it.
        return _staticGameData.HORSE_DATA.text;
    }

    public static string GetHorseNameData()
    {
        return _staticGameData.HORSE_NAMES.text;
    }

    public static string GetHorseTexturesData()
    {
        return _staticGameData.HORSE_TEXTURES.text;
    }

    public static string GetJockeyNamesData()
    {
        return _staticGameData.JOCKEY_NAMES.text;
    }

    public static string GetMissionData()
    {
        return _staticGameData.MISSION_DATA.text;
    }

    public static string GetUpgradeData()
    {
        return _staticGameData.UPGRADE_DATA.text;
    }

    public static string GetDebugRaceSimData()
    {
        return _staticGameData.DEBUG_RACE_SIM_DATA.text;
    }

    public static string GetTrainingActivityData()
    {
        return _staticGameData.TRAINING_ACTIVITY_DATA.text;
    }

    public static string GetMysterBoxData()
    {
        return _staticGameData.MYSTERYBOX_DATA.text;
    }

    public static string GetPepperData()
    {
        return _staticGameData.PEPPER.text;
    }

    public static string GetBaseDynamicData()
    {
        return _staticGameData.BASE_DYNAMIC_DATA.text;
    }
    #endregion
}

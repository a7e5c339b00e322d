/*
 * Derives the timed season's state and presentation from two saved values: the current index of
 * the "seasonal" race type in the first special region, and the user's timedSeasonOneFinishDate.
 * Indices run in three bands of 25 up to 75. The sprite, name and event-graphic helpers map an
 * index, either given or the current one plus an offset, to its band. BeginSeason starts the
 * clock, and races 25, 50 and 75 are the majors that unlock and equip an award item.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class TimedSeasonManager
{

    public enum Status
    {
        NOT_STARTED,
        EXPIRED,
        COMPLETED,
        IN_PROGRESS
    }

    public static bool InLiveSeasonScreenPhaseTwo = false;


    /// <summary>
    /// Returns true while the season is NOT_STARTED or IN_PROGRESS; an expired or completed season
    /// is inactive.
    /// </summary>
    public static bool IsSeasonActive()
    {
        bool retBool = true;
        if (GetSeasonStatus() == Status.EXPIRED || GetSeasonStatus() == Status.COMPLETED)
        {
            retBool = false;
        }
        return retBool;
    }

    public static Status GetSeasonStatus()
    {
        Status retStatus = Status.NOT_STARTED;
        // The race index is checked first, so finishing every race reports COMPLETED even after
        // the finish date has passed.
        int curSeasonRaceIndex = RegionDataManager.Instance.GetCurRaceTypeIndexForRegion("seasonal", RegionDataManager.Instance.SPECIAL_REGIONS[0]);

        // if you finished all the races
        if (curSeasonRaceIndex > 75)
        {
            retStatus = Status.COMPLETED;
        }
        else
        {
            if (UserDataManager.Instance.userData.timedSeasonOneFinishDate < TTDateTime.Now)
            {
                retStatus = Status.EXPIRED;
            }
            else 
            {
                // A future finish date in year 2100 counts as not started; any other future date
                // means the season is running.
                if (UserDataManager.Instance.userData.timedSeasonOneFinishDate.Year == 2100)
                {
                    retStatus = Status.NOT_STARTED;
                }
                else
                {
                    retStatus = Status.IN_PROGRESS;
                }
            }
        }

        return retStatus;
    }

    public static void BeginSeason()
    {
        TTDateTime finishDate = TTDateTime.Now;
        // set the expiration time
        finishDate = finishDate.AddHours(525);
        UserDataManager.Instance.userData.timedSeasonOneFinishDate = finishDate;
        NotificationManager.Instance.CreateSeasonNotifications();
    }

    public static void CheckCompletedRaceIndexForAwards(int raceIdx)
    {
        // Only indices 25, 50 and 75 grant anything, and each one both unlocks its award item and
        // equips it at once. Any other index does nothing.
        switch (raceIdx)
        {
            case 25:
                AwardItemManager.UnlockAwardItem(AwardItem.GOLDEN_WHIP);
                AwardItemManager.EquipAwardItem(AwardItem.GOLDEN_WHIP);
                Logger.Info("YOU GOT THE GOLDEN WHIP!", "cyan");
                break;
            case 50:
                AwardItemManager.UnlockAwardItem(AwardItem.GOLDEN_SADDLE);
                AwardItemManager.EquipAwardItem(AwardItem.GOLDEN_SADDLE);
                Logger.Info("YOU GOT THE GOLDEN SADDLE!", "cyan");
                break;
            case 75:
                AwardItemManager.UnlockAwardItem(AwardItem.GOLDEN_REINS);
                AwardItemManager.EquipAwardItem(AwardItem.GOLDEN_REINS);
                Logger.Info("YOU GOT THE GOLDEN REINS!", "cyan");
                break;
        }
    }

    public static bool IsRaceAMajor(Mission mission)
    {
        bool retBool = false;

        // Uses the same indices as CheckCompletedRaceIndexForAwards, but only for missions of type
        // "seasonal".
        if (mission.type == "seasonal")
        {
            if (mission.idx == 25 || mission.idx == 50 || mission.idx == 75)
            {
                retBool = true;
            }
        }

        return retBool;
    }

    public static string GetCurrentSpriteNameForSeason(int raceIdxOffset = 0)
    {
        string retStr = string.Empty;

        int curSeasonRaceIndex = RegionDataManager.Instance.GetCurRaceTypeIndexForRegion("seasonal", RegionDataManager.Instance.SPECIAL_REGIONS[0]);
        // The offset lets callers look at a race other than the current one. For example, a
        // current index of 25 with offset 1 gives 26, which falls in the second band.
        curSeasonRaceIndex += raceIdxOffset;

        // The bounds are inclusive: up to 25, 26 to 50, and 51 to 75. Zero or negative indices
        // fall in the first band, and anything above 75 returns an empty string.
        if (curSeasonRaceIndex <= 25)
        {
            retStr = "rosebacking"; //Rose_background
        }
        else if (curSeasonRaceIndex <= 50) 
        {
            retStr = "BlackeyedSusanBacking";
        }
        else if (curSeasonRaceIndex <= 75)
        {
            retStr = "Carnationbacking";
        }

        return retStr;
    }

    /// <summary>
    /// Uses the same bands as GetCurrentSpriteNameForSeason, applied to the given index instead of
    /// the saved one.
    /// </summary>
    public static string GetSpriteNameFromRaceIndex(int raceIdx)
    {
        string retStr = string.Empty;

        if (raceIdx <= 25)
        {
            retStr = "rosebacking"; //Rose_background
        }
        else if (raceIdx <= 50)
        {
            retStr = "BlackeyedSusanBacking";
        }
        else if (raceIdx <= 75)
        {
            retStr = "Carnationbacking";
        }

        return retStr;
    }

    public static LocalizedString GetSeasonName(int raceIdxOffset = 0)
    {
        // The generic "SEASONAL" text survives only for indices above 75.
        LocalizedString retString = iLoc.T((LocalizationKey)"SEASONAL");

        int curSeasonRaceIndex = RegionDataManager.Instance.GetCurRaceTypeIndexForRegion("seasonal", RegionDataManager.Instance.SPECIAL_REGIONS[0]);
        curSeasonRaceIndex += raceIdxOffset;

        if (curSeasonRaceIndex <= 25)
        {
            retString = iLoc.T((LocalizationKey)"SeasonSeriesOne");
        }
        else if (curSeasonRaceIndex <= 50)
        {
            retString = iLoc.T((LocalizationKey)"SeasonSeriesTwo");
        }
        else if (curSeasonRaceIndex <= 75)
        {
            retString = iLoc.T((LocalizationKey)"SeasonSeriesThree");
        }

        return retString;
    }

    public static LocalizedString GetSeasonNameFromRaceIndex(int raceIdx)
    {
        // Uses the same bands as GetSeasonName, applied to an explicit index.
        LocalizedString retString = iLoc.T((LocalizationKey)"SEASONAL");

        if (raceIdx <= 25)
        {
            retString = iLoc.T((LocalizationKey)"SeasonSeriesOne");
        }
        else if (raceIdx <= 50)
        {
            retString = iLoc.T((LocalizationKey)"SeasonSeriesTwo");
        }
        else if (raceIdx <= 75)
        {
            retString = iLoc.T((LocalizationKey)"SeasonSeriesThree");
        }

        return retString;
    }

    public static SpecialEventGraphic.EVENT_GRAPHIC GetEventEnumForSeason(int raceIdxOffset = 0)
    {
        // The CARNATIONS default covers indices above 75, so the last band and a finished season
        // share a graphic.
        SpecialEventGraphic.EVENT_GRAPHIC retEvent = SpecialEventGraphic.EVENT_GRAPHIC.CARNATIONS;

        int curSeasonRaceIndex = RegionDataManager.Instance.GetCurRaceTypeIndexForRegion("seasonal", RegionDataManager.Instance.SPECIAL_REGIONS[0]);
        curSeasonRaceIndex += raceIdxOffset;

        if (curSeasonRaceIndex <= 25)
        {
            retEvent = SpecialEventGraphic.EVENT_GRAPHIC.ROSES;
        }
        else if (curSeasonRaceIndex <= 50)
        {
            retEvent = SpecialEventGraphic.EVENT_GRAPHIC.BLACK_EYED_SUSANS;
        }
        else if (curSeasonRaceIndex <= 75)
        {
            retEvent = SpecialEventGraphic.EVENT_GRAPHIC.CARNATIONS;
        }

        return retEvent;
    }

    public static TimeSpan TimeRemainingUntilEventExpiration()
    {
        // The result is negative once the finish date has passed. For a season not yet started, it
        // measures up to the year-2100 date.
        return UserDataManager.Instance.userData.timedSeasonOneFinishDate - TTDateTime.Now;
    }

    public static List<int> GetRaceIndexesWithMysteryBoxes()
    {
        // Builds a new list on each call, so a caller can modify it without affecting others.
        return new List<int> { 2, 10, 18, 24, 27, 35, 43, 49, 52, 60, 68, 74 };
    }
}

/*
 * Grants energy over time from the saved lastEnergyFill timestamp and reports the wait until the
 * next grant. A coroutine started in Start checks once per second and adds whole intervals of
 * energy through ResourceManager. It then advances lastEnergyFill by exactly the time it paid for,
 * so leftover minutes carry over to the next grant. The interval is re-read from TTRuntime
 * variables at each use, so a changed value applies at the next check.
 */
using UnityEngine;
using System.Collections;
using System;

public class TimedEnergyManager : MonoBehaviour
{
    public static TimedEnergyManager Instance;

    /// <summary>
    /// Holds the time since lastEnergyFill as of the most recent check; GetSpanUntilNextRecharge
    /// reads this value rather than recomputing it.
    /// </summary>
    private TimeSpan curSessionTimeSinceEnergyFill;
    private int minutesBetweenFills = 10; 
    private bool isCounting;

    private void Awake()
    {
        Instance = this;
    }

    // Use this for initialization
    void Start()
    {
        minutesBetweenFills = TTRuntime.Instance.Variables.minBetweenEnergyRecharge;
        StartCoroutine(TimedCheck());
    }

    private IEnumerator TimedCheck()
    {
        while (this != null)
        {
            curSessionTimeSinceEnergyFill = TTDateTime.Now - UserDataManager.Instance.userData.lastEnergyFill;
            minutesBetweenFills = TTRuntime.Instance.Variables.minBetweenEnergyRecharge;
            if (curSessionTimeSinceEnergyFill > TimeSpan.FromMinutes(minutesBetweenFills))
            {
                // Counts the whole intervals elapsed. Example: with an interval of 10 and 35
                // minutes elapsed, 35 / 10 = 3; lastEnergyFill moves forward 30 minutes and 5
                // minutes of progress remain.
                int amount = (int)curSessionTimeSinceEnergyFill.TotalMinutes / minutesBetweenFills;

                if (amount > 0)
                {
                    AddEnergy(amount);
                    if (HUDScript.Instance != null)
                        HUDScript.Instance.DoHUDUpdate();

                    TimeSpan toAddFromLastFill = TimeSpan.FromMinutes(minutesBetweenFills * amount);
                    // This runs even when the grant is deferred to DelayedEnergyAdd, so the same
                    // minutes are not paid again on the next tick.
                    UserDataManager.Instance.userData.lastEnergyFill += toAddFromLastFill;
                    curSessionTimeSinceEnergyFill -= toAddFromLastFill;
                    if (UserDataManager.Instance != null)
                    {
                        Logger.Info("Time Check: amountAdded= " + amount + ", userEnergy=" + UserDataManager.Instance.userData.energy +
                            ", lastEnergyFill=" + UserDataManager.Instance.userData.lastEnergyFill, "cyan");
                    }
                }
            }
            yield return new WaitForSeconds(1);
        }
    }

    private void AddEnergy(int energy)
    {
        if (ResourceManager.Instance != null)
        {
            if (HUDScript.Instance != null)
                HUDScript.Instance.DoHUDUpdate();
            ResourceManager.Instance.AddEnergy(energy, ResourceManager.Category.EnergyTimer, "TimedEnergyManager-AddEnergy");
        }
        else
        {
            StartCoroutine(DelayedEnergyAdd(energy));
        }
    }

    /// <summary>
    /// Retries every 0.2 seconds until both UserDataManager and ResourceManager exist, then adds
    /// the amount once and ends.
    /// </summary>
    private IEnumerator DelayedEnergyAdd(int amt)
    {
        bool waitingToAdd = true;
        while (waitingToAdd)
        {
            if (UserDataManager.Instance != null && ResourceManager.Instance != null)
            {
                ResourceManager.Instance.AddEnergy(amt, ResourceManager.Category.EnergyTimer, "TimedEnergyManager::DelayedEnergyAdd()");
                waitingToAdd = false;
            }
            yield return new WaitForSeconds(.2f);
        }
    }

    /// <summary>
    /// This getter has a side effect. A span over the recharge interval, or more than a second
    /// negative, resets lastEnergyFill to now and reports the interval.
    /// </summary>
    private TimeSpan GetSpanUntilNextRecharge()
    {
        minutesBetweenFills = TTRuntime.Instance.Variables.minBetweenEnergyRecharge;
        TimeSpan setSpan = TimeSpan.FromMinutes(minutesBetweenFills);

        // Example: with an interval of 10 and 3 min 20 s elapsed, the span is 6 min 40 s. A
        // lastEnergyFill in the future makes elapsed negative and the span larger than the
        // interval, which triggers the reset below.
        TimeSpan newspan = setSpan.Subtract(curSessionTimeSinceEnergyFill);
        Logger.Debug(newspan.TotalSeconds + " seconds in span");

        // if you have a lot of minutes or negative minutes, correct it.
        if (newspan > setSpan || newspan.TotalSeconds < -1)
        {
            UserDataManager.Instance.userData.lastEnergyFill = TTDateTime.Now;
            newspan = setSpan;
            Logger.Debug("Resetting " + minutesBetweenFills + " minutes in span");
        }
        return newspan;
    }

    public string GetTimeStringUntilNextRecharge()
    {
        minutesBetweenFills = TTRuntime.Instance.Variables.minBetweenEnergyRecharge;
        TimeSpan span = GetSpanUntilNextRecharge();

        // Zero parts are left out, so 6 min 40 s becomes 6 and the "timeM" text, a space, then 40
        // and the "timeS" text. A zero or slightly negative span yields an empty string.
        string timeStr = string.Empty;
        if(span.Hours > 0)
            timeStr += span.Hours + iLoc.T("timeH") + " ";
        if(span.Minutes > 0)
            timeStr += span.Minutes + iLoc.T("timeM") + " ";
        if(span.Seconds > 0)
            timeStr += span.Seconds.ToString("##") + iLoc.T("timeS");

        return timeStr;
    }
}

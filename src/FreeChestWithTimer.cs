/*
 * Runs a free chest on a countdown kept in PlayerPrefs under the chest's name. Start loads the
 * stored unlock time, or sets one countHoursTimer hours ahead, and starts a one-second Invoke loop
 * that redraws the timer. Click opens the matching chest only after the countdown has passed, then
 * restarts it. Times are whole seconds from a fixed UTC epoch.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;


public class FreeChestWithTimer : MonoBehaviour
{
    public Animator animator;
    public Text textTimer;
    [Space]
    public string nameChest;
    public int countHoursTimer = 4;
    int timeForGift;

    private void Start()
    {
        timeForGift = PlayerPrefs.GetInt(nameChest + "TimeToGift", GetCurrentTime() + 3600 * countHoursTimer);
        // Saving right away stores the default the first time, so the countdown outlives a
        // restart.
        SaveTimeForGift();
        UpdageEverySecond();
    }

    public void Click()
    {
        if (GetLeftSecondsForGift() < 0)
        {
            string nameEvent = "MainMenuOpenChest";
            Dictionary<string, string> parameters = new Dictionary<string, string>();
            parameters.Add("NameChest", nameChest);
            AnalyticsManager.LogEvent(nameEvent, parameters, false);

            NewMainMenu newMainMenu = FindObjectOfType<NewMainMenu>();
            if (nameChest == "BigChest")
            {
               // Only "BigChest" and "SmallChest" open a chest. Other names still reset the timer
               // below.
               newMainMenu.ShowChestLoot(TypeChest.Hours12);
            }
            else if (nameChest == "SmallChest")
            {
               newMainMenu.ShowChestLoot(TypeChest.Hours4);
            }

            IncTimer();
        }
    }

    public void UpdageEverySecond()
    {
        int time = GetLeftSecondsForGift();
        if (time > 0)
        {
            int hour = time / 3600;
            // 3725 seconds left shows as 01:02:05.
            int min = ((time / 60) % 60);
            time = time % 60;
            textTimer.text = string.Format("{0:D2}:{1:D2}:{2:D2}", hour, min, time);
        }
        else
        {
            textTimer.text = "click to\nopen chest";

        }
        // The method schedules itself again each time, so the redraw goes on while the object is
        // active.
        Invoke("UpdageEverySecond", 1);
    }

    public static int GetCurrentTime()
    {
        DateTime epoch = new DateTime(2010, 1, 1, 0, 0, 0, DateTimeKind.Utc);
        double currentTime = ( DateTime.UtcNow - epoch).TotalSeconds;
        // The seconds are cut to whole seconds to fit the int values stored in PlayerPrefs.
        return (int)currentTime;
    }

    public void IncTimer()
    {
        timeForGift = GetCurrentTime() + 3600 * countHoursTimer;
        SaveTimeForGift();
    }

    void SaveTimeForGift()
    {
        PlayerPrefs.SetInt(nameChest +  "TimeToGift", timeForGift);
    }

    void LoadTimeForGift()
    {
        timeForGift = PlayerPrefs.GetInt(nameChest +  "TimeToGift", GetCurrentTime() - 1);
    }

    public bool IsAvailableGift()
    {
        return GetCurrentTime() > timeForGift;
    }

    public int GetLeftSecondsForGift()
    {
        return timeForGift - GetCurrentTime();
    }
}

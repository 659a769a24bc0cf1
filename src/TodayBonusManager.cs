/*
 * Stores and checks UTC timestamps in PlayerPrefs as tick strings; the public checks always return
 * false and GetTodayBonus does nothing.
 */
using System;
using UnityEngine;

public class TodayBonusManager
{
    private static void SetDateInPlayerPrefs(string key) {
        SetDateInPlayerPrefs(key, DateTime.UtcNow);
    }

    private static void SetDateInPlayerPrefs(string key, DateTime date)
    {
        PlayerPrefs.SetString(key, PlayerPrefsUtility.DateTimeToString(date));
    }

    private static bool IsOutOfTimeSpanInPlayerPrefs(string key, TimeSpan span)
    {
        if (!PlayerPrefs.HasKey(key)) {
            return true;
        }
        var dtStr = PlayerPrefs.GetString(key);
        var dt = PlayerPrefsUtility.StringToDateTime(dtStr);
        var now = DateTime.UtcNow.Add(span);
        // True when no date is stored, or when now plus span is at or before the stored date; with
        // a zero span, that means the stored date has not passed yet.
        return now.CompareTo(dt) <= 0;
    }

    public bool IsAlreadyRecommendTodayGame()
    {
		return false;
    }

  
    public bool CanGame()
    {
		return false;
    }

    public void GetTodayBonus()
    {
    }
}

/*
 * Keeps the local player's profile in a scene singleton. Coins and level are held in memory, next
 * to money and bonus helpers. The name, the ace flag and two hint counters go straight to
 * PlayerPrefs, so they survive restarts.
 */
using UnityEngine;
using VelteVia;

public class CurrentUser : SingletonMonoBehaviour<CurrentUser>
{

	public bool firstLogin;

	public CurrentUser ()
	{
		Money = -1;    // わからない時は "-1" デフォルト値
		Level = -1.0;      // わからない時は "-1" デフォルト値
	}

    private static string PLAYER_PREF_NAME_KEY = "player_name";
    private static string PLAYER_PREF_USE_ACE_KEY = "use_ace";
    private static string PLAYER_PREF_SUGGEST_HINT_KEY = "use_ace0";
    private static string PLAYER_PREF_ACTION_HINT_KEY = "use_ace1";

	public UnityEngine.Texture AvatorTexture { get; set; }

    public GameMoneyManager gameMoneyManager = new GameMoneyManager();
    public TodayBonusManager todayBonusManager = new TodayBonusManager();

	public int Money { get; set; }

	public int Rating { get; set; }

	public double Level { get; set; }

	/// <summary>
	/// Level holds the shown level in its integer part and progress in its fraction: 3.456 gives
	/// DisplayLevel 3 and DisplayLevelComplete (int)45.59 = 45. Both casts truncate toward zero.
	/// </summary>
	public int DisplayLevel {
		get { return (int)Level; }
	}

	public int DisplayLevelComplete {
		get { return (int)((Level - DisplayLevel) * 100); }
	}

	public static string FormatRanking(int level)
	{
		// Numbers ending in 11, 12 and 13 get th; otherwise the last digit decides, so 22
		// gives 22nd. Negative values get th, because C# % keeps the sign.
		if (level % 100 == 11 || level % 100 == 12 || level % 100 == 13) {
			return "" + level + "th";
		}
		
		switch(level % 10) {
		case 1:
			return "" + level + "st";
		case 2:
			return "" + level + "nd";
		case 3:
			return "" + level + "rd";
		default:
			return "" + level + "th";
		}
	}

	public string UserID
	{
		get { return LoginInfo.Instance.id; }
	}

    public bool CanShowActionHint()
    {
        // True for counts 0, 1 and 2; a missing key reads as 0.
        return GetActionHintCount() < 3;
    }

    public void IncrementActionHintCount()
    {
        SetActionHintCount(GetActionHintCount() + 1);
    }

    public void SetActionHintCount(int count)
    {
        PlayerPrefs.SetInt(PLAYER_PREF_ACTION_HINT_KEY, count);
    }

    public int GetActionHintCount()
    {
        return PlayerPrefs.GetInt(PLAYER_PREF_ACTION_HINT_KEY, 0);
    }

    public bool CanShowSuggestHint()
    {
        return GetSuggestHintCount() < 3;
    }

    public void IncrementSuggestHintCount()
    {
        SetSuggestHintCount(GetSuggestHintCount() + 1);
    }

    public void SetSuggestHintCount(int count)
    {
        PlayerPrefs.SetInt(PLAYER_PREF_SUGGEST_HINT_KEY, count);
    }

    public int GetSuggestHintCount()
    {
        return PlayerPrefs.GetInt(PLAYER_PREF_SUGGEST_HINT_KEY, 0);
    }

    public bool IsAceUsed
    {
        get
        {
            // The getter only checks that the key exists, and the setter writes a fixed string
            // whatever value is assigned, so after any set it reads true.
            return PlayerPrefs.HasKey(PLAYER_PREF_USE_ACE_KEY);
        }
        set
        {
            PlayerPrefs.SetString(PLAYER_PREF_USE_ACE_KEY, "used");
            
        }
    }

    public string Name
    {
        get
        {
            // Falls back to Guest only when no name was ever stored; a stored empty string is
            // returned as is.
            return PlayerPrefs.HasKey(PLAYER_PREF_NAME_KEY) ? PlayerPrefs.GetString(PLAYER_PREF_NAME_KEY) : "Guest";
        }
        set
        {
            PlayerPrefs.SetString(PLAYER_PREF_NAME_KEY, value);
        }
    }
}

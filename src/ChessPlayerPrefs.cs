// The player's options kept on the device: whether the tactics effects are shown (on unless turned off).
using UnityEngine;

public static class ChessPlayerPrefs
{
	const string ShowEffectKey = "show_effect";

	public static bool GetShowEffect()
	{
		return PlayerPrefs.GetInt( ShowEffectKey, 1 ) == 1;
	}

	public static void SetShowEffect( bool on )
	{
		PlayerPrefs.SetInt( ShowEffectKey, on ? 1 : 0 );
	}
}

// Plays the named sound effects and voices and the standard UI sounds, unless sound effects are turned off (kept in PlayerPrefs).
using System;
using UnityEngine;

public class GameSoundEffect : MonoBehaviour
{
	[Serializable]
	public class ClipEntry
	{
		public string name;
		public AudioClip clip;

		public static string[] NamesArray( ClipEntry[] entries )
		{
			return Array.ConvertAll( entries, e => e.name );
		}

		public static AudioClip[] ClipsArray( ClipEntry[] entries )
		{
			return Array.ConvertAll( entries, e => e.clip );
		}
	}

	[SerializeField]
	public ClipEntry[] entries;

	public static bool SoundOn = true;
	private static string SoundPlayerPrefsKey = "se_player_prefs";

	void Awake()
	{
		LoadPlayerPrefs();
	}

	public static void SetPlayerPrefs( bool on )
	{
		PlayerPrefs.SetInt( SoundPlayerPrefsKey, on ? 1 : 0 );
		SoundOn = on;
	}

	public static bool LoadPlayerPrefs()
	{
		SoundOn = PlayerPrefs.GetInt( SoundPlayerPrefsKey, 1 ) != 0;
		return SoundOn;
	}

	public void PlayOK()
	{
		PlayOneShot( "OK" );
	}

	public void PlayCancel()
	{
		PlayOneShot( "Cancel" );
	}

	public void PlayDone()
	{
		PlayOneShot( "Done" );
	}

	// A name without an entry plays nothing.
	public void PlayOneShot( string name )
	{
		if( !SoundOn ) return;
		var entry = Array.Find( entries, e => e.name == name );
		if( entry != null ) {
			GetComponent<AudioSource>().PlayOneShot( entry.clip );
		}
	}
}

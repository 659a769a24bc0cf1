/*
 * Plays one background track chosen by name or index from the configured clip entries, and fades
 * it out on request. A static SoundOn flag, loaded from PlayerPrefs in Awake and changed by
 * SetPlayerPrefs, gates every PlayMusic call. PlayIndex remembers the last requested track, so
 * PlayCurrentMusic can resume it.
 */
using UnityEngine;
using VelteVia;
using System.Collections;
using System;

/**
 * GameBGMは全ゲーム画面を通じて１つだけ存在します。
 * すべての画面で単一のBGMを鳴らすために定義しました。
 */

public class GameBGM: SingletonMonoBehaviour<GameBGM>
{
	/***
	 * クリップを１度にすべて読み込むのではなく、
	 *  定義したクリップのみを読み込むようにした。
	 *
	 * この方法はいくつか欠点があるが、
	 * 大量にクリップを配置してゲームを重くする事を防ぎてくれるので有利になることが多い
	 */
	[SerializeField]
	public GameSoundEffect.ClipEntry[] entries;
	private string[] Names;
	private AudioClip[] Clips;

	/**
	 * 今再生しているBGMのインデックスの値が入っている数値
	 *
	 * 今再生しているBGMをなんども切替えを発生されないようにするためのチェック用。
	 * 初期値はあえて"unity側の可能性のある値"と被らせずに定義する。
	 */

	public int PlayIndex = - 100;
	
	/**
	 * BGM再生時の音量
	 */
	private float MaxVolume = 1.0f;

	private Coroutine fading;

	/**
	 * BGMを再生してよいかどうかのフラグ
	 */
	public static bool SoundOn = true;
	private static string SoundPlayerPrefsKey = "bgm_player_prefs";
	
	void Awake()
	{
		//  これでエントリ作成
		Names = GameSoundEffect.ClipEntry.NamesArray(entries);
		// Names and Clips are parallel arrays, so IndexOfName gives an index into Clips. An
		// unknown name gives -1, which makes Clips throw IndexOutOfRangeException when sound is
		// on.
		Clips = GameSoundEffect.ClipEntry.ClipsArray(entries);
	
		LoadPlayerPrefs();
		
		GetComponent<AudioSource>().volume = MaxVolume;
		// 0 makes the source fully 2D, so its volume ignores listener position.
		GetComponent<AudioSource>().spatialBlend = 0; // NOTE: 3D サウンドの設定
		
		if (! SoundOn)
		{
			StopMusic();
		}
	}

	/// <summary>
	/// Only saves the flag and updates SoundOn; music that is already playing is not stopped here.
	/// </summary>
	public static void SetPlayerPrefs(bool on)
	{
		PlayerPrefs.SetInt (SoundPlayerPrefsKey, on ? 1 : 0);    // 音OFF or ON を保存
		SoundOn = on;
	}
	
	public static bool LoadPlayerPrefs()
	{
		if (PlayerPrefs.HasKey(SoundPlayerPrefsKey))
		{
			SoundOn = PlayerPrefs.GetInt(SoundPlayerPrefsKey) != 0;
		} else {
			SoundOn = true;
		}
		return SoundOn;
	}
	
	public static GameBGM GetComponent()
	{
		return SingletonMonoBehaviour<GameBGM>.Instance.GetComponent<GameBGM>();
	}
	
	public static GameSoundEffect SoundEffect()
	{
		return SingletonMonoBehaviour<GameBGM>.Instance.GetComponentInChildren<GameSoundEffect>();
	}
	
	public int IndexOfName(string name)
	{
		return Array.IndexOf(Names, name);
	}

	public bool IsPlaying()
	{
		return GetComponent<AudioSource>().isPlaying;
	}

	/**
	 * 音楽を再生する
	 *
	 * @name BGMクリップ再生名
	 */
	public void PlayMusic(String name, bool loop = true)
	{
		PlayMusic(IndexOfName(name), loop);
	}
	
	public void PlayMusic(int bgm_index, bool loop = true,bool forcely = false)
	{
		// Recorded before the SoundOn check, so a track requested while muted can be started later
		// by PlayCurrentMusic.
		this.PlayIndex = bgm_index;
		
		if (!SoundOn)
		{
			return;
		}
		GetComponent<AudioSource>().loop = loop;
		
		AudioClip next_clip = Clips[bgm_index];

		// A fade still running would lower and then disable the music asked for here.
		if (fading != null)
		{
			StopCoroutine(fading);
			GetComponent<AudioSource>().volume = MaxVolume;
		}

		// With the same clip on an enabled source, nothing restarts unless forcely is set.
		// StopMusic and FadeOut leave the source disabled, so the next call restarts it.
		if (forcely || next_clip != GetComponent<AudioSource>().clip || GetComponent<AudioSource>().enabled == false)
		{  // BGMの内容が異なる場合か
			GetComponent<AudioSource>().clip = next_clip;
			GetComponent<AudioSource>().enabled = true;
			GetComponent<AudioSource>().Play();
		}
	}

	public void PlayCurrentMusic(bool forcely = false)
	{
		PlayMusic(PlayIndex, true, forcely);
	}

	public void StopMusic()
	{
		GetComponent<AudioSource>().Stop();
		GetComponent<AudioSource>().enabled = false;
	}
	
	public void FadeOut(float duration = 1.0f, Action callback = null)
	{
		fading = StartCoroutine(_Fadeout(duration, callback));
	}
	
	IEnumerator _Fadeout(float duration = 1.0f, Action callback = null)
	{
		float currentTime = 0f;
		float waitTime = 0.02f;
		float firstVol = GetComponent<AudioSource>().volume;
		
		while (duration > currentTime)
		{
			// Example: duration 1, start volume 1 and fixedDeltaTime 0.02 give volumes 0.98, 0.96
			// and so on, over about 50 steps. A duration of 0 skips the loop.
			currentTime += Time.fixedDeltaTime;
			GetComponent<AudioSource>().volume = Mathf.Clamp01(firstVol * (duration - currentTime) / duration);
			yield return new WaitForSeconds(waitTime);
		}
		// The volume resets to MaxVolume, not the starting volume. Disabling the source is what
		// lets PlayMusic restart the same clip.
		GetComponent<AudioSource>().volume = MaxVolume;
		GetComponent<AudioSource>().enabled = false;
		
		if (callback != null)
		{
			callback();
		}
		yield return null;
	}
}

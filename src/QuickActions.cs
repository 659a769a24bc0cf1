/*
 * Maps a shortcut option to a scene change. Profile plays the OK sound and opens the MyPage scene.
 * The two game options store their time-mode string and open the Game scene in network mode
 * through SceneManager.
 */
using UnityEngine;
using VelteVia;

public class QuickActions : SingletonMonoBehaviour<QuickActions> {

  public enum Options {
    None,
    Profile,
    RapidGame,
    BlitzGame
  }

  public void NavigateOption(Options input) {
    switch(input) {
    case Options.Profile:
      GameBGM.SoundEffect().PlayOK();
      SceneManager.Instance.LoadNewScene(ChessSceneID.MyPage);
      break;
    case Options.RapidGame:
      GoNetworkGame("t600:0");
      break;
    case Options.BlitzGame:
      GoNetworkGame("f180:2");
      break;
    }
  }

  private void GoNetworkGame(string time_mode) {
    GameBGM.SoundEffect().PlayOK();
    PlayerPrefs.SetString("latest_time_mode", time_mode);
    SceneManager.Instance.LoadNewScene(ChessSceneID.Game, GameModeSwitcher.SceneInfoModeKey, GameModeSwitcher.Mode.Network, "game_mode", "ch_" + time_mode);
  }
}

/*
 * Drives a full-screen mask by setting its panel's alpha from 0 to 1.
 */
using UnityEngine;

public class SceneChangeMask : MonoBehaviour {

  [SerializeField]
  private UISprite bgSprite;

  [SerializeField]
  private UIPanel panel;

  public void SetProgress(float progress) {
    panel.alpha = progress;
  }
}

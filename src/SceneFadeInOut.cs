/*
 * Reports no native fade support and leaves its fade methods empty, so SceneManager always uses
 * its own mask coroutine.
 */
using UnityEngine;
using System.Runtime.InteropServices;

public class SceneFadeInOut {
  [DllImport("__Internal")]
  private static extern void _scene_fade_animation(float fromAlpha,float toAlpha,float time);
  
  public static bool IsFadeSupport() {
    return false;
  }

  public static void Fade(float fromAlpha,float toAlpha,float time){
  }
  
  public static void FadeInAndroid(float fromAlpha,float toAlpha,float time){
  }
}

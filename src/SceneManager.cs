/*
 * Keeps a stack of visited scene IDs, each paired with an info table, and loads scenes behind a
 * mask that fades in, holds while loading, then fades out. New loads push an entry, going back
 * pops one and reloads the entry beneath, and the no-stack variants replace the top entry. An
 * empty stack makes the root ID count as the current scene.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using VelteVia;

public class SceneManager : SingletonMonoBehaviour<SceneManager> {

  [SerializeField]
  private SceneChangeMask changeMask;

  void Start()
  {
    // 一回0に戻す
    changeMask.SetProgress(0);
  }

  private int RootSceneID;
  public string SceneInfoOldKey = "old_history";//指定した名前のシーンからロードしたかのflag
  private List<int> SceneIDHistory = new List<int>();
  private List<Hashtable> SceneInfoHistory = new List<Hashtable>();
  public int nowSceneID {
    get {
      return SceneIDHistory.Count>0 ? SceneIDHistory[SceneIDHistory.Count-1] : RootSceneID;
    }
  }
  /// <summary>
  /// Creates an empty table when none exists, so readers and SetSceneInfoData never see null before
  /// the first load.
  /// </summary>
  public Hashtable nowSceneInfo {
    get {
      if(SceneInfoHistory.Count == 0) {
        SceneInfoHistory.Add(new Hashtable());
      }
      return SceneInfoHistory[SceneInfoHistory.Count-1];
    }
  }
  public int GetIntSceneInfoData(string key, int defaultValue) {
    return nowSceneInfo.ContainsKey(key) ? (int)nowSceneInfo[key] : defaultValue;
  }
  public string GetStringSceneInfoData(string key, string defaultValue) {
    return nowSceneInfo.ContainsKey(key) ? (string)nowSceneInfo[key] : defaultValue;
  }
  public void SetSceneInfoData(string key, System.Object value) {
    nowSceneInfo[key] =value;
  }
  public System.Object GetSceneInfoData(string key, System.Object defaultValue) {
    return nowSceneInfo.ContainsKey(key) ? nowSceneInfo[key] : defaultValue;
  }

  public void SetRootSceneID(int r) {
    RootSceneID = r;
  }

  private void RemoveLastHistory() {
    SceneIDHistory.RemoveAt(SceneIDHistory.Count-1);
    SceneInfoHistory.RemoveAt(SceneInfoHistory.Count-1);
  }

  public bool HasHistory() {
    return SceneIDHistory.Count>0;
  }

  public bool IsScene(int id) {
    return nowSceneID == id;
  }

  /// <summary>
  /// A missing Hashtable key reads as null, so this becomes true once LoadOldScene has marked the
  /// current entry.
  /// </summary>
  public bool IsCurrentSceneFromLoadOldScene() {
    return nowSceneInfo != null && nowSceneInfo[SceneInfoOldKey] != null;
  }

  /// <summary>
  /// Example: history [A, B, C] drops C and reloads B without pushing it again, leaving [A, B]. B's
  /// table is then marked; the key is checked first because Hashtable.Add throws on an existing
  /// key. With nothing left, the root is pushed as a new load.
  /// </summary>
  public void LoadOldScene() {
    if(SceneIDHistory.Count>0) {
      RemoveLastHistory();
    }
    if(SceneIDHistory.Count>0) {
      var lastSceneInfo = SceneInfoHistory[SceneInfoHistory.Count-1];
      LoadScene(SceneIDHistory[SceneIDHistory.Count-1]);
      if( lastSceneInfo[SceneInfoOldKey]==null ){
        lastSceneInfo.Add(SceneInfoOldKey,true);
      }
    }else{
      if(RootSceneID == -1) {
        throw new Exception("no old scene");
      }
      LoadNewScene(RootSceneID);
    }
  }

  public void LoadNewSceneWithNoStack(int id, params System.Object[] infoOrKeyValues) {
    if(HasHistory()) {
      RemoveLastHistory();
    }
    LoadNewScene(id, infoOrKeyValues);
  }

  public void LoadNewSceneWithNoStack(int id, Hashtable info) {
    if(HasHistory()) {
      RemoveLastHistory();
    }
    LoadNewScene(id, info);
  }

  /// <summary>
  /// The arguments are read before the top entry is popped, so the same ID and info table are
  /// pushed back and the scene reloads.
  /// </summary>
  public void LoadSameSceneWithNoStack() {
    LoadNewSceneWithNoStack(nowSceneID, nowSceneInfo);
  }

  public void LoadNewScene(int id, Hashtable info) {
    SceneIDHistory.Add(id);
    SceneInfoHistory.Add(info);
    LoadScene(id);
  }

  /// <summary>
  /// A single argument is taken as a ready Hashtable; anything else becomes null through the as
  /// cast. Otherwise the arguments are key, value pairs, so an odd count above one runs past the
  /// array. QuickActions passes six values, which gives three entries.
  /// </summary>
  public void LoadNewScene(int id, params System.Object[] infoOrKeyValues) {
    Hashtable info = new Hashtable();
    if(infoOrKeyValues.Length == 1) {
      info = infoOrKeyValues[0] as Hashtable;
    } else {
      for(var i=0; i<infoOrKeyValues.Length; i+=2) {
        info.Add(infoOrKeyValues[i],infoOrKeyValues[i+1]);
      }
    }
    LoadNewScene(id, info);
  }
  public void LoadNewSceneInNoFade(int id) {
    //ページ遷移　フェード無し
    SceneIDHistory.Add(id);
    SceneInfoHistory.Add(new Hashtable());
    LoadScene(id,false);
  }

  private void LoadScene(int id, bool fade = true) {
    if( fade ){
      if( SceneFadeInOut.IsFadeSupport() ) {
        StartCoroutine(_LoadScene(id));
      } else {
        StartCoroutine(_LoadSceneInUnity(id));
      }
    }else{
      Application.LoadLevel(id);
    }
  }

  /// <summary>
  /// Lists the newest entry first with a trailing comma: history [1, 4, 7] gives "[7,4,1,]".
  /// </summary>
  public string HistoryString() {
    string str = "[";
    ((IEnumerable<int>)SceneIDHistory).Reverse().ToList().ForEach(delegate(int id){
      str += id + ",";
    });
    str += "]";
    return str;
  }

  private void Mask(float fromAlpha, float toAlpha, float time)
  {
    SceneFadeInOut.Fade(fromAlpha, toAlpha, time);
  }

  /// <summary>
  /// Unity holds an async load with activation disabled at progress 0.9. The first loop raises the
  /// mask over 0.2 s and allows activation only when that point and full opacity are both reached.
  /// The second loop fades the mask out over another 0.2 s.
  /// </summary>
  private IEnumerator _LoadSceneInUnity(int id)
  {
    var ao = Application.LoadLevelAsync(id);
    ao.allowSceneActivation = false;
    var canNext   = false;
    var startTime = Time.realtimeSinceStartup;
    var nextMinTime = 0.2f;
    var alpha = 0f;
    changeMask.SetProgress(0.03f);
    while (!ao.isDone) {
      alpha = Mathf.Min((Time.realtimeSinceStartup - startTime) / nextMinTime, 1.0f);
      canNext = ao.progress > 0.899f && alpha > 0.99f;
      changeMask.SetProgress(alpha);
      yield return null;
      if (canNext) {
        ao.allowSceneActivation = true;
      }
    }
    canNext = false;
    startTime = Time.realtimeSinceStartup;
    alpha = 0f;
    while (!canNext) {
      alpha = Mathf.Min((Time.realtimeSinceStartup - startTime) / nextMinTime, 1.0f);
      canNext = ao.progress>0.89f && alpha > 0.99f;
      changeMask.SetProgress(1-alpha);
      yield return null;
    }

    changeMask.SetProgress(0f);
    yield return null;
  }

  /// <summary>
  /// For native fades, this starts a platform fade, waits until the scene is fully loaded and
  /// activated, then starts the reverse fade.
  /// </summary>
  IEnumerator _LoadScene(int id)
  {
    AsyncOperation ao = Application.LoadLevelAsync(id);
    ao.allowSceneActivation = false;
    bool canNext            = false;
    var startTime           = Time.realtimeSinceStartup;
    float nextMinTime       = 0.2f;
    var alpha = 0f;
    Mask(0, 1f, nextMinTime);
    while (!ao.isDone) {
      alpha = Mathf.Min((Time.realtimeSinceStartup - startTime) / nextMinTime, 1.0f);
      canNext = ao.progress>0.8999f && alpha > 0.9999f;
      if(canNext) {
        ao.allowSceneActivation = true;
      }
      yield return null;
    }
    canNext = false;
    startTime = Time.realtimeSinceStartup;
    alpha = 0f;

    while(!canNext) {
      canNext = ao.progress>0.9999f;
      yield return null;
    }
    Mask(1f, 0, nextMinTime);

    yield return null;
  }

  /// <summary>
  /// Acts only for logged-in players. The text must parse as an integer or int.Parse throws, and 0
  /// maps to None, which does nothing.
  /// </summary>
  public void iOSQuickActions(string input) {
    if(LoginInfo.Instance.IsLogin()) {
      int inputNo = int.Parse(input);
      QuickActions.Instance.NavigateOption((QuickActions.Options)inputNo);
    }
  }
}

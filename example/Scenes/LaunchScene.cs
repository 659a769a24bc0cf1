// Scene 0 (launch): the singletons that live across scenes; then the sign-up scene when nobody is logged in,
// else the opening scene. Scene 1 (opening): the top menu, whose code is not in the project (`go` stands in).
using UnityEngine;
using VelteVia;

public static partial class Scenes
{
	static GameObject Kept(string name, params System.Type[] components)
	{
		var go = new GameObject(name, components);
		Object.DontDestroyOnLoad(go);
		return go;
	}

	static void BuildLaunch()
	{
		// The spinner prefab that Indicator loads from Resources.
		EngineHost.SetResource("Indicator", EngineHost.Prefab("Indicator", p => { p.AddComponent<UISprite>(); p.AddComponent<RotateAll>(); p.AddComponent<Indicator>(); }));
		new GameObject("InitData", typeof(InitData));
		Kept("SceneManager", typeof(SceneManager));
		var bgm = Kept("GameBGM", typeof(AudioSource), typeof(GameBGM));
		new GameObject("GameSoundEffect", typeof(AudioSource), typeof(GameSoundEffect)).transform.parent = bgm.transform;
		Kept("NoticeManager", typeof(NoticeManager), typeof(NoticeGameTCPIP));
		Kept("LoginInfo", typeof(LoginInfo));
		Kept("Telop", typeof(Telop));
		Kept("ChatManager", typeof(ChatManager));
		Kept("Adverse", typeof(Adverse));
		Kept("SystemDataPlugin", typeof(SystemDataPlugin));
		Kept("QuickActions", typeof(QuickActions));
		Kept("FacebookPlugin", typeof(FacebookPlugin));
		Kept("TwitterPlugin", typeof(TwitterPlugin));
		EngineHost.RunOnMainThread(() => Application.LoadLevel(LoginInfo.Instance.IsLogin() ? 1 : 3));
	}

	static void BuildOpening()
	{
		new GameObject("Opening");
	}
}

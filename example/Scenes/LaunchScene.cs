// Scene 0 (launch): InitData and the singletons that live across scenes (InitData then opens the sign-up scene or
// the opening scene). Scene 1 (opening): the top menu, whose code is not in the project (`go` stands in).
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
		// The music tracks of the scene file (blank clips: the art is not in the project).
		bgm.GetComponent<GameBGM>().entries = System.Array.ConvertAll("Opening Shop Search Live Waiting GameA GameB Caissa CutinHard CutinNormal CutinEasy ResultWin ResultDraw ResultLose".Split(' '),
			name => new GameSoundEffect.ClipEntry { name = name, clip = new AudioClip() });
		new GameObject("GameSoundEffect", typeof(AudioSource), typeof(GameSoundEffect)).transform.parent = bgm.transform;
		Kept("NoticeManager", typeof(NoticeManager), typeof(NoticeGameTCPIP));
		Kept("LoginInfo", typeof(LoginInfo));
		TelopParts(Kept("Telop", typeof(Telop)).GetComponent<Telop>());
		Kept("ChatManager", typeof(ChatManager));
		Kept("Adverse", typeof(Adverse));
		Kept("SystemDataPlugin", typeof(SystemDataPlugin));
		Kept("QuickActions", typeof(QuickActions));
		Kept("FacebookPlugin", typeof(FacebookPlugin));
		Kept("TwitterPlugin", typeof(TwitterPlugin));
	}

	// The banner as the scene file holds it: a hidden notice (message, avatar, accept/reject or close) and the ticker text.
	static void TelopParts(Telop telop)
	{
		System.Func<GameObject, string, string, GameObject> button = (parent, name, click) => {
			var b = Fx.Child(parent, name, typeof(UIButton));
			b.GetComponent<UIButton>().onClick.Add(new EventDelegate(telop, click));
			return b;
		};
		var notice = button(telop.gameObject, "Notice", "ClickNotice");
		notice.SetActive(false);
		var challenge = Fx.Child(notice, "ChallengeButtons");
		button(challenge, "Accept", "ClickAccept");
		button(challenge, "Reject", "ClickReject");
		Fx.Set(telop, "notice", notice, "messageLabel", Fx.Add<UILabel>(notice, "Message"), "avatar", button(notice, "Avatar", "ClickAvatar").AddComponent<UITexture>(),
			"challengeButtons", challenge, "closeButton", button(notice, "Close", "ClickClose"), "textLabel", Fx.Add<UILabel>(telop.gameObject, "Text"));
	}

	static void BuildOpening()
	{
		new GameObject("Opening");
	}
}

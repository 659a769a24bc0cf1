// The scenes as their scene files would build them: one builder per scene id (example/Scenes/*Scene.cs),
// registered with the engine stand-in.
using System.Collections.Generic;
using UnityEngine;

public static partial class Scenes
{
	// Scene names for the `go` command, by id.
	public static readonly Dictionary<string, int> Ids = new Dictionary<string, int>();

	static void Register(int id, string name, System.Action build)
	{
		Ids[name] = id;
		EngineHost.RegisterScene(id, name, build);
	}

	static void Register()
	{
		Register(0, "launch", BuildLaunch);
		Register(1, "opening", BuildOpening);
		Register(2, "game", BuildGame);
		Register(3, "signup", BuildSignup);
		Register(4, "mypage", BuildMypage);
		Register(5, "settings", BuildSettings);
		Register(6, "shop", BuildShop);
		Register(7, "friends", BuildFriends);
		Register(8, "live", BuildLive);
		Register(9, "webpage", BuildWebpage);
		Register(11, "cutin_test", BuildCutinTest);
		Register(12, "result_test", BuildResultTest);
		Register(13, "boardeffect_test", BuildBoardEffectTest);
		Register(14, "caissa_test", BuildCaissaTest);
		Register(15, "drawoffer_test", BuildDrawOfferTest);
		Register(16, "comment_test", BuildCommentTest);
		Register(17, "openingpopup_test", BuildOpeningPopupTest);
		Register(10, "collection", BuildCollection);
		FriendSearchCommand();
	}

	// Registers every scene and loads the launch scene.
	public static void Start()
	{
		Register();
		Application.LoadLevel(0);
	}
}

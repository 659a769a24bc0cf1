// Job (issue 30): the head-to-head win rate on the online game screen; the other side is a ChessGameTCPIP client.
using UnityEngine;
using Xunit;

public class AgainstRecordTests
{
	[Fact]
	public void AFirstGameShowsTheWinRateWithThreeDigits()
	{
		var server = GameServer.Server.Start();
		try {
			NewUser.SignUp("alice");
			Commands.Run("send SceneManager iOSQuickActions 3");
			Assert.True(GameClient.SignUp("bob", "ch_f180:2").Got(" game_start"));
			Assert.True(EngineHost.RunUntil(() => Commands.Show().Contains("Front/WinRate: ")));
			Assert.Contains("Front/WinRate: .000", Commands.Show());
		} finally {
			server.Stop();
		}
	}
}

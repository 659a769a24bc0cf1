// A new user of the example: PlayerPrefs in a new folder, the launch scene, and the sign-up page's link with a name.
using System;
using System.IO;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

static class NewUser
{
	// The sign-up page's link, to be followed with a name after it.
	public static string SignUpLink()
	{
		Environment.SetEnvironmentVariable("UNITY_PLAYERPREFS_DIR", Directory.CreateTempSubdirectory().FullName);
		EngineHost.Reset();
		Scenes.Start();
		Assert.True(EngineHost.RunUntil(() => Commands.Show().Contains("unity:simple_signin")));
		return "url " + Regex.Match(Commands.Show(), @"unity:simple_signin\S+").Value;
	}

	public static void SignUp(string name)
	{
		Commands.Run(SignUpLink() + name);
		Assert.True(EngineHost.RunUntil(() => EngineHost.CurrentSceneId == 1));
	}
}

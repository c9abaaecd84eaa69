using System;
using System.IO;
using AppodealAds.Unity.Api;
using UnityEngine;
using Xunit;

// The game's statics and the stand-in's scene are shared.
[assembly: CollectionBehavior (DisableTestParallelization = true)]

// Each test starts the game as a fresh launch would, with its save folder in a temporary folder,
// plays it through the example's commands, and ends with no script error logged.
public abstract class GameTest : IDisposable {
	readonly string _folder = Path.Combine (Path.GetTempPath (), "streetgame-" + Guid.NewGuid ());

	protected GameTest () {
		Directory.CreateDirectory (_folder);
		Application.persistentDataPath = _folder;
		GameControllerScript.SetGameOver (false);
		GameControllerScript.IsGameOver = false;
		PlayerScript._IsWithPistol = false;
		PlayerScript._IsCarControll = false;
		PoliceWalkScript._IsStartCatch = false;
		PoliceWalkScript._IsPoliceLaunchedFromCar = false;
		ZoneEnterScript._ZonePlayerCurrentNumber = 0;
		CameraCarTokenScript.tokenTransform = null;
		SaveLoad.savedGames.Clear ();
		Appodeal.shownAdTypes.Clear ();
	}

	public void Dispose () {
		Directory.Delete (_folder, true);
		Assert.Empty (Host.errors);
	}

	protected static string SavePath { get { return Application.persistentDataPath + "/savedGamesgta1.gd"; } }

	protected static void Launch () {
		Host.Start (GameScene.Build, 0);
		Host.Frame ();
	}

	protected static void Launch (Character saved) {
		SaveLoad.savedGames.Clear ();
		SaveLoad.savedGames.Add (saved);
		SaveLoad.Save ();
		Launch ();
		Host.Frame ();
	}

	protected static void Do (params string[] commands) {
		foreach (string _command in commands) {
			Program.Command (_command.Split (' '));
		}
	}

	protected static void RunUntil (Func<bool> condition, float seconds) {
		for (int i = 0; i < seconds / Host.FrameTime && !condition (); i++) {
			Host.Frame ();
		}
		Assert.True (condition ());
	}

	protected static GameObject Find (string name) { return GameObject.Find (name); }
	protected static PlayerScript Player { get { return Find ("MAX").GetComponent<PlayerScript> (); } }
	protected static string Animation (string name) { return Find (name).GetComponent<Animator> ().lastTrigger; }
	protected static AudioSource Sound (int index) { return Player.GetComponents<AudioSource> () [index]; }

	protected static Character LastSave () {
		SaveLoad.Load ();
		return Assert.Single (SaveLoad.savedGames);
	}

	// The jab's sphere is on from 0.25 s; touching then is a hit.
	protected static void JabHits (string enemy) {
		Do ("jab", "wait 0.3", "touch " + enemy + " MAX", "wait 1.4");
	}

	protected static void StealCar () {
		Do ("touch MAX TaxiNav", "car");
		RunUntil (() => PlayerScript._IsCarControll, 15);
	}
}

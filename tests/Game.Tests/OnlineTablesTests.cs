/*
 * Checks OnlineTablesManagerScript placed from a scene's global list: its GUITexture button is
 * enabled in the scenes named in m_ShowInLevelNameList and disabled elsewhere, and a click plays
 * SoundManager's button sound. On Android, WinCarnivalRound sets up a won round with a new high
 * score, and the stage's combined score lands in HeyzapLib.submittedScores after a delay or as
 * soon as the level is left.
 */
using UnityEngine;
using Xunit;
using static UnityEngine.Host;

// The online-tables button and the stage's combined high score sent to its table (Android)
public class OnlineTablesTests : EngineTest
{
	static Transform OnlineTablesPrefab()
	{
		OnlineTablesManagerScript tables = Prefab<OnlineTablesManagerScript>("OnlineTables", "OnlineTables");
		tables.gameObject.AddComponent<GUITexture>();
		// Only the main menu is listed, so the button is enabled there and disabled in the level.
		tables.m_ShowInLevelNameList = new[] { "DogPile_Menu_MainMenu" };
		return tables.transform;
	}

	[Fact]
	public void ButtonShowsInListedScenesAndAClickPlaysTheClickSound()
	{
		SoundManagerScript sound = Prefab<SoundManagerScript>("SoundManager", "SoundManager");
		sound.gameObject.AddComponent<AudioSource>();
		sound.m_ButtonClickSound = new AudioClip();
		sound.m_ImpactSoundList = new SoundManagerScript.ImpactSoundInfo[0];
		Transform[] globals = { OnlineTablesPrefab(), sound.transform };
		Host.RegisterScene("DogPile_Menu_MainMenu", () => PlaceGameManager(globals));
		Host.RegisterScene("DogPile_C_Level1", () => PlaceGameManager(globals));
		Application.LoadLevelAsync("DogPile_Menu_MainMenu");
		StepFor(0.1f);
		GameObject button = GameObject.FindWithTag("OnlineTables");
		Assert.True(button.GetComponent<GUITexture>().enabled);

		button.SendMessage("OnMouseUpAsButton");
		// SoundManager's is the only AudioSource, so the one found holds the played click.
		Assert.Equal(new[] { sound.m_ButtonClickSound }, ((AudioSource)Object.FindObjectOfType(typeof(AudioSource))).playedOneShots);

		Application.LoadLevelAsync("DogPile_C_Level1");
		StepFor(0.1f);
		Assert.False(button.GetComponent<GUITexture>().enabled);
	}

	// a won round with a new high score in the carnival stage's first level
	static void WinCarnivalRound()
	{
		Application.platform = RuntimePlatform.Android;
		// submittedScores is static and is emptied before each round.
		HeyzapLib.submittedScores.Clear();
		// Level2's stored 500 plus this round's 3000 gives the combined 3500 sent.
		PlayerPrefs.SetInt("DogPile_C_Level2_HighScore", 500);
		RegisterHud(60.0f);
		Transform[] globals = { LoadManagerPrefab().transform, OnlineTablesPrefab() };
		Host.RegisterScene("DogPile_C_Level1", () => PlaceGameManager(globals));
		Application.LoadLevelAsync("DogPile_C_Level1");
		StepFor(0.1f);
		Messenger<int>.Broadcast("score", 3000);
		Messenger<bool>.Broadcast("roundend", true);
	}

	[Fact]
	public void NewHighScoreReachesTheStageTableFiveSecondsLater()
	{
		WinCarnivalRound();
		StepFor(4.9f);	// 5 s x the level's time scale 1.3 of game time
		Assert.Empty(HeyzapLib.submittedScores);
		StepFor(0.2f);
		Assert.Equal(new[] { ("3500", "3500 points", "3Te") }, HeyzapLib.submittedScores);
	}

	[Fact]
	public void LeavingTheLevelSendsTheHighScoreAtOnce()
	{
		WinCarnivalRound();
		StepFor(1.0f);
		// Leaving the level sends the score during the broadcast, and the pending delayed send
		// adds no second entry afterwards.
		Messenger<string>.Broadcast("loadlevel", "DogPile_Menu_MainMenu");
		Assert.Equal(new[] { ("3500", "3500 points", "3Te") }, HeyzapLib.submittedScores);
		StepFor(6.0f);
		Assert.Single(HeyzapLib.submittedScores);
	}
}

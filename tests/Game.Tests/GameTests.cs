/*
 * Drives the game scripts through the engine host: each test registers scene builders with
 * Host.RegisterScene, loads a scene with Application.LoadLevelAsync and advances simulated time
 * with StepFor, since scene loads and timed effects complete as time is stepped. Game scripts are
 * reached through Messenger broadcasts, as the running game sends them, or through SendMessage for
 * engine callbacks such as triggers, collisions and application pause. Results are read back from
 * PlayerPrefs, tags, Time.timeScale and component fields. PlaceLevel and LoadLevel wrap the level
 * setup and the keyword load with its wait.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;
using static UnityEngine.Host;

// Game start and settings, pause, scenery, scene loading, music and HD fonts
public class GameTests : EngineTest
{
	/// <summary>
	/// Builds a level scene whose level list holds only a tagged bumper, with the HUD registered,
	/// loads it and steps 0.02 s, then returns the GameManagerScript found in the loaded scene
	/// rather than the prefab reference.
	/// </summary>
	static GameManagerScript PlaceLevel()
	{
		RegisterHud(60.0f);
		GameObject bumper = Prefab("Bumper");
		bumper.tag = "Bumper";
		GameManagerScript gm = Prefab<GameManagerScript>("GameManager");
		// One empty array is shared by the three lists and only the level list holds an object, so
		// the bumper is the single object the manager is given to place.
		gm.m_GlobalObjectList = gm.m_AndroidObjectList = gm.m_FreeAndroidObjectList = new Transform[0];
		gm.m_LevelObjectList = new[] { bumper.transform };
		Host.RegisterScene("DogPile_C_Level1", () => Place(gm));
		Application.LoadLevelAsync("DogPile_C_Level1");
		StepFor(0.02f);
		return (GameManagerScript)Object.FindObjectOfType(typeof(GameManagerScript));
	}

	/// <summary>
	/// Broadcasts a loadlevel keyword and waits 0.2 s; the keyword test shows the old scene still
	/// loaded at 0.1 s and the new one by 0.2 s, so a shorter wait would assert against the old
	/// scene.
	/// </summary>
	static void LoadLevel(string keyword)
	{
		Messenger<string>.Broadcast("loadlevel", keyword);
		StepFor(0.2f);
	}

	[Fact]
	public void MenuSetsMissingDefaultsAndSpawnsEachGlobalOnce()
	{
		// Music is set beforehand to show that only missing defaults are written: Sounds, unset,
		// reads On afterwards while Music keeps Off.
		PlayerPrefs.SetString("DogPile_Pref_Music", "Off");
		StoreManagerScript store = Prefab<StoreManagerScript>("StoreManager", "StoreManager");
		Transform[] globals = { store.transform };
		// The main menu places two game managers over the same global list and the level select a
		// third, yet one StoreManager remains, so a global already present isn't spawned again.
		Host.RegisterScene("DogPile_Menu_MainMenu", () => { PlaceGameManager(globals); PlaceGameManager(globals); });
		Host.RegisterScene("DogPile_Menu_C_LevelSelect", () => PlaceGameManager(globals));
		// Starts from 0 so the assert shows the menu resetting the time scale to 1.
		Time.timeScale = 0.0f;
		Application.LoadLevelAsync("DogPile_Menu_MainMenu");
		StepFor(0.1f);

		Assert.Equal("On", PlayerPrefs.GetString("DogPile_Pref_Sounds"));
		Assert.Equal("Off", PlayerPrefs.GetString("DogPile_Pref_Music"));
		Assert.Single(GameObject.FindGameObjectsWithTag("StoreManager"));
		Assert.Equal(1.0f, Time.timeScale);

		Application.LoadLevelAsync("DogPile_Menu_C_LevelSelect");
		StepFor(0.1f);
		Assert.Single(GameObject.FindGameObjectsWithTag("StoreManager"));
		// The level select scene's name is stored as the last level select once it loads.
		Assert.Equal("DogPile_Menu_C_LevelSelect", PlayerPrefs.GetString("DogPile_Pref_LastLevelSelect"));
	}

	[Fact]
	public void LevelLoadsTheHudAndItsObjectsAtTheGameSpeed()
	{
		PlaceLevel();
		// Timer and Score come with the HUD that PlaceLevel registers, the bumper with the
		// manager's level list.
		Assert.NotNull(GameObject.FindWithTag("Timer"));
		Assert.NotNull(GameObject.FindWithTag("Score"));
		Assert.NotNull(GameObject.FindWithTag("Bumper"));
		// A level runs at 1.3, against 1 in menus, which the pause test expects when unpausing.
		Assert.Equal(1.3f, Time.timeScale);
	}

	[Fact]
	public void PauseTogglesTimeAndTheApplicationPausesOnlyMidRound()
	{
		GameManagerScript gm = PlaceLevel();
		List<string> heard = new List<string>();
		// Recording both notices checks their order as well as the time scale.
		System.Action paused = () => heard.Add("pausegame"), unpaused = () => heard.Add("unpausegame");
		Messenger.AddListener("pausegame", paused);
		Messenger.AddListener("unpausegame", unpaused);

		// Each toggle flips between 0 and the level's 1.3, broadcasting pausegame and then
		// unpausegame.
		Messenger.Broadcast("togglepause");
		Assert.Equal(0.0f, Time.timeScale);
		Messenger.Broadcast("togglepause");
		Assert.Equal(1.3f, Time.timeScale);
		// An application pause mid-round stops time like a toggle and broadcasts pausegame.
		gm.SendMessage("OnApplicationPause", true);
		Assert.Equal(0.0f, Time.timeScale);
		// A loadlevel broadcast resets time to 1 at once, before any step, and broadcasts no
		// unpausegame, as the three entries heard show.
		Messenger<string>.Broadcast("loadlevel", "DogPile_Menu_MainMenu");
		Assert.Equal(1.0f, Time.timeScale);
		// After a round end the application pause leaves time at 1 and broadcasts nothing.
		Messenger<bool>.Broadcast("roundend", false);
		gm.SendMessage("OnApplicationPause", true);
		Assert.Equal(1.0f, Time.timeScale);
		// Messenger keeps listeners in static lists, so they are removed before asserting and a
		// failed assert cannot leave them registered.
		Messenger.RemoveListener("pausegame", paused);
		Messenger.RemoveListener("unpausegame", unpaused);
		Assert.Equal(new[] { "pausegame", "unpausegame", "pausegame" }, heard);
	}

	[Fact]
	public void BlackHolePullsAndLetsABallSwipeInside()
	{
		PlaceGameManager();
		PlaceSpawner(Ball("BallType1", Vector3.zero), Vector3.zero);
		BlackHoleVolumeScript hole = Place(Prefab<BlackHoleVolumeScript>("BlackHole"));
		// The hole sits straight above the ball at the origin, so its pull points along +y with no
		// x part.
		hole.transform.position = new Vector3(0, 5, 0);
		hole.m_ChangeGravity = true;
		StepFor(0.02f);
		MatchBallScript ball = HeldBall();
		ball.Launch(new Vector3(3, 4, 0));

		// Entry with the prefab's m_ZeroVelocity stops the launch velocity of (3, 4, 0), and
		// m_ChangeGravity turns gravity off while inside.
		hole.SendMessage("OnTriggerEnter", ball.collider);
		Near(Vector3.zero, ball.rigidbody.velocity);
		Assert.False(ball.rigidbody.useGravity);
		hole.SendMessage("OnTriggerStay", ball.collider);
		Assert.True(ball.rigidbody.velocity.y > 0 && ball.rigidbody.velocity.x == 0);	// pulled to the centre
		// Inside the hole a swipe replaces the velocity outright.
		ball.OnSwipe(new Vector3(2, 0, 0));
		Near(new Vector3(2, 0, 0), ball.rigidbody.velocity);	// swiped inside

		hole.SendMessage("OnTriggerStay", ball.collider);
		// Exit restores gravity.
		hole.SendMessage("OnTriggerExit", ball.collider);
		Assert.True(ball.rigidbody.useGravity);
		// Outside, the 9 upward of the swipe is not applied, so the velocity stays below it.
		ball.OnSwipe(new Vector3(0, 9, 0));
		Assert.True(ball.rigidbody.velocity.y < 9);	// no swipe outside

		// With zeroing off, entry scales the velocity by m_DampVelocity: (4, 2, 0) × 0.5 = (2, 1,
		// 0).
		hole.m_ZeroVelocity = false;
		hole.m_DampVelocity = 0.5f;
		ball.rigidbody.velocity = new Vector3(4, 2, 0);
		hole.SendMessage("OnTriggerEnter", ball.collider);
		Near(new Vector3(2, 1, 0), ball.rigidbody.velocity);
	}

	[Fact]
	public void LargePegSpinsAfterAHitAndEffectsEnd()
	{
		PegLargeScript peg = Place(Prefab<PegLargeScript>("PegLarge", "PegLarge"));
		// A 1 s spin, so at 0.5 s the peg is turning and by 1.1 s it has stopped.
		peg.m_RotateTime = 1.0f;
		ParticleLifeSpanScript sparks = Prefab<ParticleLifeSpanScript>("Sparks");
		ParticleEmitter emitter = sparks.gameObject.AddComponent<ParticleEmitter>();
		Place(sparks);

		peg.SendMessage("OnCollisionEnter", new Collision(null, Vector3.zero));
		StepFor(0.5f);
		Assert.NotEqual(Vector3.right, peg.transform.right);
		// At 1.1 s the spin is over and emission is cut to 0 while the sparks object still exists,
		// so the effect fades before it is destroyed.
		StepFor(0.6f);
		Vector3 stopped = peg.transform.right;
		Assert.Equal(0.0f, emitter.maxEmission);
		Assert.True(sparks);
		// Half a second later the facing is unchanged, so the spin does not resume on its own.
		StepFor(0.5f);
		Assert.Equal(stopped, peg.transform.right);
		// By 2.6 s the sparks are destroyed; a destroyed Unity object converts to false.
		StepFor(1.0f);
		Assert.False(sparks);
	}

	[Fact]
	public void LoadLevelKeywordsResolveToTheirScenesAfterAShortWait()
	{
		// A load manager is the one global of every scene, so it is what resolves each keyword
		// after the broadcast.
		Transform[] globals = { LoadManagerPrefab().transform };
		foreach(string scene in new[] { "DogPile_Menu_MainMenu", "DogPile_Menu_C_LevelSelect", "DogPile_Menu_StoreHUB", "DogPile_C_Level1", "DogPile_C_Level2" })
			Host.RegisterScene(scene, () => PlaceGameManager(globals));
		Application.LoadLevelAsync("DogPile_Menu_MainMenu");
		StepFor(0.02f);

		// The load is deferred: at 0.1 s the menu is still loaded and by 0.2 s the level is.
		Messenger<string>.Broadcast("loadlevel", "DogPile_C_Level1");
		StepFor(0.1f);
		Assert.Equal("DogPile_Menu_MainMenu", Application.loadedLevelName);
		StepFor(0.1f);
		Assert.Equal("DogPile_C_Level1", Application.loadedLevelName);
		Messenger.Broadcast("roundstart");	// remembers the last level
		// Retry reloads the remembered level, Level1.
		LoadLevel("Retry");
		Assert.Equal("DogPile_C_Level1", Application.loadedLevelName);
		LoadLevel("DogPile_Menu_C_LevelSelect");
		LoadLevel("DogPile_Menu_StoreHUB");
		// LeaveStore goes back to the level select visited before the store.
		LoadLevel("LeaveStore");
		Assert.Equal("DogPile_Menu_C_LevelSelect", Application.loadedLevelName);
		// ReplayLast and NextLevel work from the level remembered at roundstart, not the scene now
		// loaded: from the level select they give Level1 and the level after it, Level2.
		LoadLevel("ReplayLast");
		Assert.Equal("DogPile_C_Level1", Application.loadedLevelName);
		// The LevelSelect keyword maps to the level select scene.
		LoadLevel("LevelSelect");
		Assert.Equal("DogPile_Menu_C_LevelSelect", Application.loadedLevelName);
		LoadLevel("NextLevel");
		Assert.Equal("DogPile_C_Level2", Application.loadedLevelName);
	}

	[Fact]
	public void LoadScreenShowsTheLevelsTextureAndTheTutorialOnlyFromAMenu()
	{
		LoadManagerScript load = LoadManagerPrefab();
		Texture carnival = new Texture(), tutorial = new Texture();
		// DogPile_C_Level1 doesn't begin with _C_ yet gets the carnival texture, so an entry
		// matches its text anywhere in the scene name.
		load.m_LoadTextureList = new[] { new LoadManagerScript.LoadTextureInfo { m_LoadedLevelPrefix = "_C_", m_LoadTexture = carnival },
			new LoadManagerScript.LoadTextureInfo { m_LoadedLevelPrefix = "_S_", m_LoadTexture = new Texture() } };
		load.m_TutorialTextureList = new[] { tutorial };
		GUITexture background = Prefab<GUITexture>("Background", "LoadBackground"), tutorialScreen = Prefab<GUITexture>("Tutorial", "LoadTutorial");
		// Both screens start hidden so the asserts show the load broadcast enabling them.
		background.enabled = tutorialScreen.enabled = false;
		background.transform.parent = tutorialScreen.transform.parent = load.transform;
		foreach(string scene in new[] { "DogPile_Menu_MainMenu", "DogPile_C_Level1", "DogPile_C_Level2" })
			Host.RegisterScene(scene, () => PlaceGameManager(new[] { load.transform }));
		Application.LoadLevelAsync("DogPile_Menu_MainMenu");
		StepFor(0.02f);
		// The screens are looked up again by tag so the asserts read the objects in the loaded
		// scene.
		background = GameObject.FindWithTag("LoadBackground").GetComponent<GUITexture>();
		tutorialScreen = GameObject.FindWithTag("LoadTutorial").GetComponent<GUITexture>();

		// The screens show at once on the broadcast, before any step; the tutorial comes with them
		// because the load starts from a menu.
		Messenger<string>.Broadcast("loadlevel", "DogPile_C_Level1");
		Assert.True(background.enabled && tutorialScreen.enabled);
		Assert.Same(carnival, background.texture);
		Assert.Same(tutorial, tutorialScreen.texture);
		StepFor(0.3f);
		Assert.False(background.enabled || tutorialScreen.enabled);	// faded out once loaded

		// From one level to the next the background shows but the tutorial does not.
		Messenger<string>.Broadcast("loadlevel", "DogPile_C_Level2");
		Assert.True(background.enabled);
		Assert.False(tutorialScreen.enabled);
	}

	[Fact]
	public void StageQueriesFollowTheProgressionAndAWonRoundClearsOtherPickups()
	{
		LoadManagerScript load = Place(LoadManagerPrefab());
		StepFor(0.02f);
		Application.LoadLevelAsync("DogPile_C_Level1");
		// Level order runs C_Level1 then C_Level2; the S level gives an empty string here.
		Assert.Equal("DogPile_C_Level2", load.GetNextLevel("DogPile_C_Level1"));
		Assert.Equal("", load.GetNextLevel("DogPile_S_Level1"));
		Assert.Equal("DogPile_C_Level1", load.GetRequiredLevel("DogPile_C_Level2"));
		// The NextLevel keyword is resolved to a scene before the lookup and gives Level1, as
		// Level2 does; a menu scene requires nothing.
		Assert.Equal("DogPile_C_Level1", load.GetRequiredLevel("NextLevel"));
		Assert.Equal("", load.GetRequiredLevel("DogPile_Menu_StageSelect"));

		PlayerPrefs.SetInt("DogPile_C_Level1_HighScore", 100);
		PlayerPrefs.SetInt("DogPile_C_Level2_HighScore", 250);
		PlayerPrefs.SetInt("DogPile_S_Level1_HighScore", 999);
		string stageName;
		// Sums the high scores of the stage the level belongs to, 100 + 250 = 350, leaves the S
		// level's 999 out and returns the stage name Carnival.
		Assert.Equal(350, load.GetCombinedStageScore("DogPile_C_Level2", out stageName));
		Assert.Equal("Carnival", stageName);

		// Pickup keys join the level name, DogPile_Pref_BonePickups and an index.
		PlayerPrefs.SetInt("DogPile_C_Level1DogPile_Pref_BonePickups0", 1);
		PlayerPrefs.SetInt("DogPile_C_Level2DogPile_Pref_BonePickups1", 1);
		// A lost round clears no pickups.
		Messenger<bool>.Broadcast("roundend", false);
		Assert.Equal(1, PlayerPrefs.GetInt("DogPile_C_Level2DogPile_Pref_BonePickups1"));
		// A won round clears the pickups of other levels.
		Messenger<bool>.Broadcast("roundend", true);
		Assert.Equal(0, PlayerPrefs.GetInt("DogPile_C_Level2DogPile_Pref_BonePickups1"));
		Assert.Equal(1, PlayerPrefs.GetInt("DogPile_C_Level1DogPile_Pref_BonePickups0"));	// not the level just played
	}

	[Fact]
	public void MusicFollowsTheSceneTheOptionAndTheRoundEnd()
	{
		MusicManagerScript music = Prefab<MusicManagerScript>("MusicManager", "MusicManager");
		music.gameObject.AddComponent<AudioSource>();
		AudioClip menu = new AudioClip(), carnival = new AudioClip();
		// As with the load textures, DogPile_C_Level1 has no _C_ at its start yet matches the
		// carnival entry.
		music.m_LevelMusicList = new[] { new MusicManagerScript.LevelMusicInfo { m_LoadedLevelPrefix = "DogPile_Menu", m_MusicClip = menu },
			new MusicManagerScript.LevelMusicInfo { m_LoadedLevelPrefix = "_C_", m_MusicClip = carnival } };
		foreach(string scene in new[] { "DogPile_Menu_MainMenu", "DogPile_C_Level1" })
			Host.RegisterScene(scene, () => PlaceGameManager(new[] { music.transform }));
		Application.LoadLevelAsync("DogPile_Menu_MainMenu");
		StepFor(0.02f);
		AudioSource audio = GameObject.FindWithTag("MusicManager").GetComponent<AudioSource>();
		// The menu clip starts as soon as the menu is loaded.
		Assert.Same(menu, audio.clip);
		Assert.True(audio.isPlaying);

		Application.LoadLevelAsync("DogPile_C_Level1");
		// The option broadcast arrives while the level load is pending: the clip switches to the
		// carnival one but playback waits until the load completes.
		Messenger.Broadcast("optioncycleDogPile_Pref_Music");
		Assert.Same(carnival, audio.clip);
		Assert.False(audio.isPlaying);	// held while the level loads
		StepFor(0.02f);
		Assert.True(audio.isPlaying);

		// A round end switches back to the menu clip and plays it at once.
		Messenger<bool>.Broadcast("roundend", false);
		Assert.Same(menu, audio.clip);
		Assert.True(audio.isPlaying);
		// With the option Off, the next option broadcast stops playback.
		PlayerPrefs.SetString("DogPile_Pref_Music", "Off");
		Messenger.Broadcast("optioncycleDogPile_Pref_Music");
		Assert.False(audio.isPlaying);
	}

	[Fact]
	public void FontsSwapOnlyOnWideScreens()
	{
		GuiTextManagerScript fonts = Prefab<GuiTextManagerScript>("GuiTextManager", "GuiTextManager");
		// The label is tagged HudText, the one tag listed for replacement.
		fonts.m_ReplaceFontTagList = new[] { "HudText" };
		fonts.m_LargeFont = new Font { material = new Material() };
		Place(fonts);
		GUIText text = Place(Prefab<GUIText>("Label", "HudText"));
		StepFor(0.02f);

		// At the host's starting screen width a round start leaves the font unset.
		Messenger.Broadcast("roundstart");
		Assert.Null(text.font);
		// At 960 pixels wide the next round start sets the large font and its material on the
		// label.
		Screen.width = 960;
		Messenger.Broadcast("roundstart");
		Assert.Same(fonts.m_LargeFont, text.font);
		Assert.Same(fonts.m_LargeFont.material, text.material);
	}
}

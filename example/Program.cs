// Does Unity's part and no more: builds the objects the scenes would hold, with the field values the
// inspector would set, steps frames and sends what input and physics would send. Then it runs
// dravaVex's calls against the rewards service that WWW_REWRITE points at.
using System;
using System.Collections;
using System.Linq;
using UnityEngine;
using static UnityEngine.Host;

/// <summary>
/// Drives one fixed run: main menu, a round of level 1, a bone purchase, then the rewards calls.
/// Each step prints what a player would see at that point.
/// </summary>
static class Program
{
	/// <summary>
	/// Set in Main once the menu has loaded; Played() reads it, so Played() must not be called
	/// before that.
	/// </summary>
	static AudioSource s_Sounds;

	static void Print(string what) { Console.WriteLine("[game] " + what); }

	/// <summary>
	/// Builds the managers handed to every scene's GameManager as globals. The second Prefab
	/// argument is the tag Main finds them by, so a tag changed here breaks those lookups.
	/// </summary>
	static Transform[] GlobalPrefabs()
	{
		LoadManagerScript load = Prefab<LoadManagerScript>("LoadManager", "LoadManager");
		// One stage with one level. The "_C_" prefix here and in the music list matches
		// "DogPile_C_Level1", which picks the carnival loading texture and theme.
		load.m_StageProgressionList = new[] { new LoadManagerScript.StageProgressionInfo { m_StageName = "Carnival", m_LevelProgressionList = new[] {
			new LoadManagerScript.LevelProgressionInfo { m_LevelName = "DogPile_C_Level1", m_NextLevelName = "DogPile_C_Level2" } } } };
		load.m_LoadTextureList = new[] { new LoadManagerScript.LoadTextureInfo { m_LoadedLevelPrefix = "_C_", m_LoadTexture = new Texture { name = "carnival-loading" } } };
		load.m_TutorialTextureList = new[] { new Texture { name = "tutorial" } };
		Prefab<GUITexture>("LoadBackground", "LoadBackground").transform.parent = load.transform;

		MusicManagerScript music = Prefab<MusicManagerScript>("MusicManager", "MusicManager");
		// Music() and Played() each fetch an AudioSource from these objects, so the source has to
		// be added here.
		music.gameObject.AddComponent<AudioSource>();
		music.m_LevelMusicList = new[] {
			new MusicManagerScript.LevelMusicInfo { m_LoadedLevelPrefix = "DogPile_Menu", m_MusicClip = new AudioClip { name = "menu-theme" } },
			new MusicManagerScript.LevelMusicInfo { m_LoadedLevelPrefix = "_C_", m_MusicClip = new AudioClip { name = "carnival-theme" } } };

		SoundManagerScript sound = Prefab<SoundManagerScript>("SoundManager", "SoundManager");
		sound.gameObject.AddComponent<AudioSource>();
		sound.m_MatchSound = new AudioClip { name = "match" };
		sound.m_PegLightSound = new AudioClip { name = "peg-light" };
		sound.m_ButtonClickSound = new AudioClip { name = "click" };
		sound.m_ImpactSoundList = new[] { new SoundManagerScript.ImpactSoundInfo { m_Tag = "Peg", m_SoundClip = new AudioClip { name = "peg-knock" } } };

		GuiTextManagerScript fonts = Prefab<GuiTextManagerScript>("GuiTextManager", "GuiTextManager");
		fonts.m_ReplaceFontTagList = new[] { "HudText" };
		fonts.m_LargeFont = new Font { name = "hd-font", material = new Material() };

		StoreManagerScript store = Prefab<StoreManagerScript>("StoreManager", "StoreManager");
		store.m_StoreItemList = new[] { new StoreManagerScript.StoreItemInfo { m_TypeName = "Hat", m_ItemName = "Cowboy",
			m_MaterialList = new[] { new Material { name = "cowboy-hat" } }, m_CustomScale = true, m_Position = new Vector3(0, 0.6f, 0), m_Scale = Vector3.one } };

		OnlineTablesManagerScript tables = Prefab<OnlineTablesManagerScript>("OnlineTables", "OnlineTables");
		tables.gameObject.AddComponent<GUITexture>();
		tables.m_ShowInLevelNameList = new[] { "DogPile_Menu_MainMenu" };

		IAPManagerScript iap = Prefab<IAPManagerScript>("IAPManager", "IAPManager");
		iap.m_IAPProductList = new[] { new IAPManagerScript.IAPProductInfo { m_ID = "dogbones_100", m_Amount = 100 } };

		return new[] { load.transform, music.transform, sound.transform, fonts.transform, store.transform, tables.transform, iap.transform };
	}

	/// <summary>
	/// Launch sets the Rigidbody's velocity and the spawner sets isKinematic, so both components
	/// are needed. The empty list gives these balls no impact tags.
	/// </summary>
	static MatchBallScript Ball(Vector3 position)
	{
		MatchBallScript ball = Prefab<MatchBallScript>("Ball", "BallType1");
		ball.gameObject.AddComponent<SphereCollider>();
		ball.gameObject.AddComponent<Rigidbody>();
		ball.m_ImpactTagList = new MatchBallScript.ImpactTagInfo[0];
		ball.transform.position = position;
		return ball;
	}

	static void RegisterScenes()
	{
		Transform[] globals = GlobalPrefabs();
		Transform[] none = new Transform[0];
		// Makes a fresh GameManager on each scene load. They all share the one globals array built
		// above, with the level and Android lists empty.
		Func<GameManagerScript> gameManager = () =>
		{
			GameManagerScript gm = Prefab<GameManagerScript>("GameManager");
			gm.m_GlobalObjectList = globals;
			gm.m_LevelObjectList = gm.m_AndroidObjectList = gm.m_FreeAndroidObjectList = none;
			return Place(gm);
		};
		foreach(string menu in new[] { "DogPile_Menu_MainMenu", "DogPile_Menu_StoreDogBones", "DogPile_Menu_StoreIAPConfirm" })
			RegisterScene(menu, () => gameManager());

		// m_PointsPrefab is set only on this prefab, so only launcher clones carry it; the two
		// balls placed through Ball() have none.
		MatchBallScript ballPrefab = Ball(Vector3.zero);
		ballPrefab.m_PointsPrefab = Prefab<GUIText>("Points", "HudText").transform;
		StoreItemAttachScript hat = Prefab<StoreItemAttachScript>("Hat");
		hat.m_StoreItemTypeName = "Hat";
		hat.gameObject.AddComponent<MeshRenderer>();
		// Parenting the hat to the prefab makes every launcher clone carry it. Main reads the
		// first child MeshRenderer's material to see which item the held ball wears.
		hat.transform.parent = ballPrefab.transform;
		RegisterScene("DogPile_C_Level1", () =>
		{
			gameManager();
			Place(Prefab<RoundTrackingPrefab>("RoundTracking"));
			Place(Prefab<Camera>("Camera"));
			BallSpawnerScript spawner = Prefab<BallSpawnerScript>("Launcher");
			spawner.m_BallPrefabList = new[] { ballPrefab.transform };
			spawner.transform.position = new Vector3(0, -4, 0);
			Place(spawner);
			Place(Ball(new Vector3(1, 0, 0)));
			Place(Ball(new Vector3(2, 0, 0)));
			GameObject peg = Prefab("Peg");
			peg.tag = "Peg";
			Place(peg);
		});
		RegisterScene("DogPile_AddMenu_Hud", () =>
		{
			Place(Prefab<TimerScript>("Timer", "Timer")).gameObject.AddComponent<GUIText>();
			Place(Prefab<ScoreScript>("Score", "Score")).gameObject.AddComponent<GUIText>();
		});
		RegisterScene("DogPile_Menu_SummaryHDMenu", () => Print("summary (HD) loaded: total score " + PlayerPrefs.GetInt("DogPile_Pref_TotalScore")
			+ ", time left " + PlayerPrefs.GetFloat("DogPile_Pref_RemainingTime").ToString("0.0") + " s"));
	}

	static void Main()
	{
		Application.platform = RuntimePlatform.Android;
		Screen.width = 960;
		Screen.height = 640;
		RegisterScenes();

		Application.LoadLevelAsync("DogPile_Menu_MainMenu");
		StepFor(0.1f);
		s_Sounds = GameObject.FindWithTag("SoundManager").GetComponent<AudioSource>();
		Print("scene " + Application.loadedLevelName + ": globals " + string.Join(", ", new[] { "LoadManager", "MusicManager", "SoundManager", "GuiTextManager", "StoreManager", "OnlineTables", "IAPManager" }
			.Where(t => GameObject.FindWithTag(t))) + "; music " + Music() + "; sounds pref " + PlayerPrefs.GetString("DogPile_Pref_Sounds")
			+ "; online-tables button shown " + GameObject.FindWithTag("OnlineTables").GetComponent<GUITexture>().enabled);
		// Stored before the level loads, so the choice is already saved when the cloned ball's hat
		// attach script starts.
		PlayerPrefs.SetString("DogPile_Pref_StoreItem_Hat", "Cowboy");
		GameObject.FindWithTag("OnlineTables").SendMessage("OnMouseUpAsButton");
		Print("clicked the online-tables button: sounds played " + Played());

		// Levels change through the "loadlevel" messenger event. The 0.3 s of steps lets the load
		// finish before the scene is read.
		Messenger<string>.Broadcast("loadlevel", "DogPile_C_Level1");
		StepFor(0.3f);
		Print("scene " + Application.loadedLevelName + ": time scale " + Time.timeScale + "; music " + Music() + "; HUD timer "
			+ GameObject.FindWithTag("Timer").GetComponent<GUIText>().text);
		// The 2.5 s of steps lets the round start, so a ball is being held when it is looked up
		// below.
		StepFor(2.5f);
		// Single throws unless exactly one BallType1 ball is kinematic. BallSpawned sets
		// isKinematic only on the ball it holds.
		MatchBallScript ball = GameObject.FindGameObjectsWithTag("BallType1").Select(b => b.GetComponent<MatchBallScript>()).Single(b => b.rigidbody.isKinematic);
		Print("round started: held ball wears " + ball.GetComponentsInChildren<MeshRenderer>()[0].material.name + "; timer " + GameObject.FindWithTag("Timer").GetComponent<GUIText>().text);

		ball.ReadyForLaunch();
		ball.UpdateLaunch(new Vector3(0, 10, 0));
		ball.Launch(new Vector3(0, 10, 0));
		Print("launched at velocity " + ball.rigidbody.velocity);
		ball.SendMessage("OnCollisionEnter", new Collision(GameObject.FindWithTag("Peg").transform, new Vector3(0, 6, 0)));
		StepFor(0.5f);
		ball.transform.position = Vector3.zero;
		// The ball is first moved to the origin; the other side of the collision is the placed
		// ball at x = 1, found by its exact position.
		ball.SendMessage("OnCollisionEnter", new Collision(GameObject.FindGameObjectsWithTag("BallType1").First(b => b.transform.position.x == 1).transform, new Vector3(5, 0, 0)));
		Print("hit a peg, then matched two placed balls: score " + GameObject.FindWithTag("Score").GetComponent<GUIText>().text + "; sounds played " + Played());
		StepFor(0.1f);
		Print("round over: stored score " + PlayerPrefs.GetInt("DogPile_Pref_TotalScore") + ", level done " + PlayerPrefs.GetInt("DogPile_C_Level1")
			+ ", high score " + PlayerPrefs.GetInt("DogPile_C_Level1_HighScore") + ", dogs matched " + EncryptedPlayerPrefs.GetInt("DogPile_Pref_TotalDogsMatched") + "; music " + Music());
		StepFor(5.0f);
		Print("online table submits: " + string.Join("; ", HeyzapLib.submittedScores));

		Messenger<string>.Broadcast("loadlevel", "DogPile_Menu_StoreDogBones");
		StepFor(0.3f);
		((IAPManagerScript)UnityEngine.Object.FindObjectOfType(typeof(IAPManagerScript))).OnIAPPurchaseRequest(0);
		StepFor(0.5f);
		Print("bone purchase asked: back in " + Application.loadedLevelName + " with " + EncryptedPlayerPrefs.GetInt("DogPile_Pref_BoneTotal") + " bones");

		RunRewards();
	}

	static string Music()
	{
		AudioSource music = GameObject.FindWithTag("MusicManager").GetComponent<AudioSource>();
		return music.isPlaying ? music.clip.name : "stopped";
	}

	static string Played() { return string.Join(", ", s_Sounds.playedOneShots.Select(c => c.name)); }

	/// <summary>
	/// Each call runs on a new GameObject, and stream.error is cleared first so only this call's
	/// error is printed. The 0.06 s of steps is all the time the request gets before result() reads
	/// the static fields.
	/// </summary>
	static void Run(string call, IEnumerator routine, Func<string> result)
	{
		dravaVex.stream.error = "";
		new GameObject("Caller").AddComponent<dravaVex>().StartCoroutine(routine);
		StepFor(0.06f);
		Console.WriteLine("[rewards] " + call + ": " + result() + (dravaVex.stream.error == "" ? "" : "; stream.error: " + dravaVex.stream.error));
	}

	static void RunRewards()
	{
		// Every request URL embeds appKey, so the key must be set before the first call.
		dravaVex.setAppKey("example-app-key");
		Run("loginPlayer()", dravaVex.loginPlayer(), () => "guid " + dravaVex.player.guid + ", language " + dravaVex.player.language.name
			+ ", rank " + dravaVex.player.rank + ", has mission " + dravaVex.player.hasMision + ", saved profile " + dravaVex.getDefaultProfile());
		Run("loginPlayer(email)", dravaVex.loginPlayer("ann@example.com", "secret", dravaVex.logType.Null), () => "user id " + dravaVex.userID
			+ ", login guid " + dravaVex.loginGUID + ", user " + dravaVex.logedUser.name + " (" + dravaVex.logedUser.nickname + "), level " + dravaVex.logedUser.level);
		Run("getLeaderboard(10)", dravaVex.getLeaderboard(10), () => string.Join("; ", dravaVex.highscores.Select(h => h.name + ": "
			+ string.Join(", ", h.leaderboard.Select(l => l.position + ". " + l.user.nickname + " " + l.score)))));
		Run("getAchivement(App)", dravaVex.getAchivement(dravaVex.Achivement.App), () => string.Join(", ", dravaVex.appAchivement.Select(a => a.name + " (" + a.app.name + ", " + a.bedollars + ")")));
		Run("getAchivement(Player)", dravaVex.getAchivement(dravaVex.Achivement.Player), () => string.Join(", ", dravaVex.playerAchivement.Select(a => a.name + " " + a.status + " " + a.precentage + "%")));
		Run("getContest()", dravaVex.getContest(), () => string.Join(", ", dravaVex.contests.Select(c => c.name + (c.isPublic ? " (public)" : ""))));
		Run("vGoodByGUID()", dravaVex.vGoodByGUID(), () => string.Join(", ", dravaVex.vGoods.Select(v => v.name + " " + v.bedollars)));
		// The vGoods[0] argument is read when Run is called, after the previous Run filled vGoods,
		// so it throws if vGoodByGUID returned no goods.
		Run("vGoodConvert", dravaVex.vGoodConvert(dravaVex.userID, dravaVex.vGoods[0].id), () => "converted " + dravaVex.vGoods[0].id);
		Run("submitScore(3100)", dravaVex.submitScore(3100), () => "sent");
		// An empty email exercises the failure path: setUser sets stream.error when the answer has
		// no quoted "id" key.
		Run("setUser(empty email)", dravaVex.setUser("", "secret", null, "IE", null, "newbie", null, null), () => "answer " + dravaVex.www1.text);
	}
}

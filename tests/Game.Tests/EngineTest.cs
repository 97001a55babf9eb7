using System;
using System.Linq;
using UnityEngine;
using Xunit;
using static UnityEngine.Host;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each test starts on an empty engine and builds its objects as the game's scenes and prefabs hold
// them, with the field values the inspector would set.
public abstract class EngineTest : IDisposable
{
	protected EngineTest() { Host.Reset(); }
	public void Dispose() { Host.Reset(); }

	protected static GameManagerScript PlaceGameManager(Transform[] globals = null, Transform[] freeAndroid = null)
	{
		GameManagerScript gm = Prefab<GameManagerScript>("GameManager");
		gm.m_LevelObjectList = gm.m_AndroidObjectList = new Transform[0];
		gm.m_GlobalObjectList = globals ?? gm.m_LevelObjectList;
		gm.m_FreeAndroidObjectList = freeAndroid ?? gm.m_LevelObjectList;
		return Place(gm);
	}

	// the carnival stage: level 1, then level 2
	protected static LoadManagerScript LoadManagerPrefab()
	{
		LoadManagerScript load = Prefab<LoadManagerScript>("LoadManager", "LoadManager");
		load.m_StageProgressionList = new[] { new LoadManagerScript.StageProgressionInfo { m_StageName = "Carnival", m_LevelProgressionList = new[] {
			new LoadManagerScript.LevelProgressionInfo { m_LevelName = "DogPile_C_Level1", m_NextLevelName = "DogPile_C_Level2" },
			new LoadManagerScript.LevelProgressionInfo { m_LevelName = "DogPile_C_Level2", m_NextLevelName = "DogPile_Menu_StageSelect" } } } };
		load.m_LoadTextureList = new LoadManagerScript.LoadTextureInfo[0];
		load.m_TutorialTextureList = new Texture[0];
		return load;
	}

	// the HUD scene that GameManagerScript loads into every level
	protected static void RegisterHud(float roundTime)
	{
		Host.RegisterScene("DogPile_AddMenu_Hud", () =>
		{
			TimerScript timer = Prefab<TimerScript>("Timer", "Timer");
			timer.m_RoundTime = roundTime;
			Place(timer);
			Place(Prefab<ScoreScript>("Score", "Score"));
		});
	}

	protected static MatchBallScript Ball(string tag, Vector3 position)
	{
		MatchBallScript ball = Prefab<MatchBallScript>("Ball", tag);
		ball.gameObject.AddComponent<SphereCollider>();
		ball.gameObject.AddComponent<Rigidbody>();
		ball.m_ImpactTagList = new MatchBallScript.ImpactTagInfo[0];
		ball.transform.position = position;
		return ball;
	}

	protected static BallSpawnerScript PlaceSpawner(MatchBallScript ballPrefab, Vector3 position)
	{
		BallSpawnerScript spawner = Prefab<BallSpawnerScript>("Launcher");
		spawner.m_BallPrefabList = new[] { ballPrefab.transform };
		spawner.transform.position = position;
		return Place(spawner);
	}

	// the ball the launcher holds ready
	protected static MatchBallScript HeldBall(string tag = "BallType1")
	{
		return GameObject.FindGameObjectsWithTag(tag).Select(b => b.GetComponent<MatchBallScript>()).Single(b => b.rigidbody.isKinematic);
	}

	protected static void Near(Vector3 expected, Vector3 actual)
	{
		Assert.True((expected - actual).magnitude < 1E-03f, expected + " != " + actual);
	}

	// what physics would send when the ball touches the other object
	protected static void Hit(MatchBallScript ball, Component other, float speed = 5.0f)
	{
		ball.SendMessage("OnCollisionEnter", new Collision(other.transform, new Vector3(speed, 0, 0)));
	}
}

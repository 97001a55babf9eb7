/*
 * Plays whole rounds of the first level under the test engine. LoadLevel registers the HUD and a
 * scene builder, loads the level and steps past the round start. Each test then plays one shot and
 * checks which menu scene follows and what is saved. A win stores the score, the remaining time,
 * the level's flag and its high score; a time-out stores none of these.
 */
using System.Linq;
using UnityEngine;
using Xunit;
using static UnityEngine.Host;

// A round: a level with GameManagerScript (its HUD holding TimerScript and ScoreScript) and RoundTrackingPrefab
public class RoundTests : EngineTest
{
	/// <summary>
	/// Set by the scene builder when the level loads, so that a test can aim at and hit this peg.
	/// </summary>
	Component m_Peg;

	void LoadLevel(float roundTime)
	{
		RegisterHud(roundTime);
		Host.RegisterScene("DogPile_C_Level1", () =>
		{
			PlaceGameManager();
			Place(Prefab<RoundTrackingPrefab>("RoundTracking")).m_RoundStartTime = 1.0f;
			PlaceSpawner(Ball("BallType1", Vector3.zero), new Vector3(0, -4, 0));
			Place(Ball("BallType1", new Vector3(1, 0, 0)));
			Place(Ball("BallType1", new Vector3(2, 0, 0)));
			m_Peg = Place(Prefab<SphereCollider>("Peg", "Peg"));
			m_Peg.transform.position = new Vector3(-3, 0, 0);
		});
		Application.LoadLevelAsync("DogPile_C_Level1");
		StepFor(1.0f);	// 1.3 s of game time: the round has started
	}

	[Fact]
	public void WonRoundStoresTheResultAndLoadsTheSummaryLater()
	{
		bool summaryLoaded = false;
		// The summary scene only sets this flag, so the test can tell when that scene is loaded.
		Host.RegisterScene("DogPile_Menu_SummaryMenu", () => summaryLoaded = true);
		LoadLevel(60.0f);

		MatchBallScript ball = HeldBall();
		ball.Launch(new Vector3(0, 10, 0));
		ball.transform.position = Vector3.zero;
		// The launched ball touches the placed ball at x = 1, which with its neighbour at x = 2
		// makes the three matched balls counted below.
		Hit(ball, GameObject.FindGameObjectsWithTag("BallType1").First(b => b.transform.position.x == 1).transform);
		StepFor(0.1f);

		Assert.Equal(3000, PlayerPrefs.GetInt("DogPile_Pref_TotalScore"));
		Assert.InRange(PlayerPrefs.GetFloat("DogPile_Pref_RemainingTime"), 59.0f, 60.0f);
		Assert.Equal(1, PlayerPrefs.GetInt("DogPile_C_Level1"));
		Assert.Equal(3000, PlayerPrefs.GetInt("DogPile_C_Level1_HighScore"));
		Assert.Equal(3, EncryptedPlayerPrefs.GetInt("DogPile_Pref_TotalDogsMatched"));
		// Together with the next step, this shows that the summary loads more than 1.8 s after the
		// match and no later than 2.0 s after it.
		StepFor(1.8f);
		Assert.False(summaryLoaded);
		StepFor(0.2f);
		Assert.True(summaryLoaded);
	}

	[Fact]
	public void TimedOutRoundFailsWithNoScoreStored()
	{
		bool failLoaded = false;
		Host.RegisterScene("DogPile_Menu_FailSummaryMenu", () => failLoaded = true);
		// A 2 s round runs out during the 1.6 s step below.
		LoadLevel(2.0f);

		MatchBallScript ball = HeldBall();
		ball.Launch(new Vector3(-3, -4, 0));
		Hit(ball, m_Peg);
		// The peg hit scores 100 during play, but after the time-out none of it reaches the saved
		// total.
		Assert.Equal(100, ((ScoreScript)Object.FindObjectOfType(typeof(ScoreScript))).GetTotalScore());
		StepFor(1.6f);

		Assert.True(failLoaded);
		Assert.Equal(0, PlayerPrefs.GetInt("DogPile_Pref_TotalScore"));
		Assert.Equal(0.0f, PlayerPrefs.GetFloat("DogPile_Pref_RemainingTime"));
		Assert.False(PlayerPrefs.HasKey("DogPile_C_Level1"));
		Assert.False(PlayerPrefs.HasKey("DogPile_C_Level1_HighScore"));
	}
}

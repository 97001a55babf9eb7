/*
 * Each test starts from the EngineTest helpers: it builds prefabs, places them, advances game time
 * with StepFor and fakes contacts with Hit. It then checks velocities, trigger flags, totals,
 * Messenger events and popup texts. LaunchedBall is the shared setup: a game manager, a score, a
 * camera and a launcher, which is given time to produce its held ball before that ball is launched
 * and set at a chosen point.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;
using static UnityEngine.Host;

// The launcher's held ball, its launch, its matches and its scenery hits
public class BallTests : EngineTest
{
	ScoreScript m_Score;

	/// <summary>
	/// The highlight is parented to the ball so that balls the launcher makes from this prefab
	/// carry it; the first test reaches its MeshRenderer through GetComponentsInChildren.
	/// </summary>
	MatchBallScript PlayerBallPrefab()
	{
		MatchBallScript ball = Ball("BallType1", Vector3.zero);
		ball.m_LaunchArrowPrefab = Prefab("Arrow").transform;
		ball.m_LaunchArrowPrefab.tag = "Arrow";
		ball.m_PointsPrefab = Prefab<GUIText>("Points").transform;
		TouchHighlightScript highlight = Prefab<TouchHighlightScript>("Highlight", "TouchHighlight");
		highlight.gameObject.AddComponent<MeshRenderer>();
		highlight.transform.parent = ball.transform;
		return ball;
	}

	MatchBallScript LaunchedBall(Vector3 position)
	{
		PlaceGameManager();
		m_Score = Place(Prefab<ScoreScript>("Score", "Score"));
		Place(Prefab<Camera>("Camera"));
		PlaceSpawner(PlayerBallPrefab(), new Vector3(0, -4, 0));
		// This gives the launcher time to make its ball, because HeldBall needs exactly one
		// kinematic BallType1 ball.
		StepFor(0.1f);
		MatchBallScript ball = HeldBall();
		ball.Launch(position);
		// The position is set after Launch so the hits that follow start from this point.
		ball.transform.position = position;
		return ball;
	}

	static string[] PointsTexts()
	{
		// The Points prefab is left untagged, so its popups are found here; the bool test drops
		// objects without a GUIText and destroyed ones.
		return GameObject.FindGameObjectsWithTag("Untagged").Select(g => g.GetComponent<GUIText>()).Where(t => t).Select(t => t.text).ToArray();
	}

	[Fact]
	public void LaunchLetsTheHeldBallGoAndHoldsTheNext()
	{
		PlaceSpawner(PlayerBallPrefab(), Vector3.zero);
		StepFor(0.02f);
		MatchBallScript first = HeldBall();
		MeshRenderer highlight = first.GetComponentsInChildren<MeshRenderer>()[0];
		Assert.True(first.CanCollisionMatch());
		Assert.True(highlight.enabled);
		StepFor(2.1f);
		Assert.False(highlight.enabled);	// blinks while the ball can be swiped

		Assert.True(first.ReadyForLaunch());
		Transform arrow = GameObject.FindWithTag("Arrow").transform;
		first.UpdateLaunch(new Vector3(3, 4, 0));
		// The drag (3, 4) is 5 long, so its direction is (0.6, 0.8); the arrow is expected 2 units
		// along it, at (1.2, 1.6) and z 1.
		Near(new Vector3(1.2f, 1.6f, 1), arrow.position);
		// The drag (30, 40) is 50 long, so scaling it down to 25 halves it to (15, 20).
		first.Launch(new Vector3(30, 40, 0));
		Near(new Vector3(15, 20, 0), first.rigidbody.velocity);	// capped at 25
		Assert.False(first.rigidbody.isKinematic);
		// This uses Object's == so a destroyed arrow counts as null; Assert.Null would only check
		// the reference.
		Assert.True(arrow == null);
		StepFor(2.1f);
		Assert.False(highlight.enabled);

		MatchBallScript second = HeldBall();
		Assert.NotSame(first, second);
		second.Launch(new Vector3(0.3f, 0.4f, 0));
		Assert.Equal(1.0f, second.rigidbody.velocity.magnitude, 3);	// a short drag still gives speed 1

		MatchBallScript third = HeldBall();
		third.OnSwipe(new Vector3(30, 40, 0));
		Near(new Vector3(6, 8, 0), third.rigidbody.velocity);	// swipes are capped at 10
		first.OnSwipe(new Vector3(0, 1, 0));
		Near(new Vector3(15, 20, 0), first.rigidbody.velocity);	// a launched ball can't be swiped

		Input.axes["Horizontal"] = 1.0f;
		StepFor(0.02f);
		Assert.True(first.rigidbody.velocity.x > 15.0f);	// tilt
	}

	[Fact]
	public void TouchingBallsOfOneTagMatchButNotOneBehindAnother()
	{
		MatchBallScript touched = Place(Ball("BallType1", new Vector3(0, 1, 0)));
		MatchBallScript chained = Place(Ball("BallType1", new Vector3(0, 2, 0)));
		MatchBallScript blocker = Place(Ball("BallType2", new Vector3(0.75f, 0, 0)));
		// With the default radius 0.5, touched and chained are 1 apart and so just touch. The
		// blocker at 0.75 now reaches only 0.5 + 0.2 = 0.7, so it misses the launched ball while
		// lying between it and hidden, 1.4 away.
		blocker.GetComponent<SphereCollider>().radius = 0.2f;
		MatchBallScript hidden = Place(Ball("BallType1", new Vector3(1.4f, 0, 0)));
		List<GameObject> matched = new List<GameObject>();
		System.Action<GameObject> onMatched = matched.Add;
		Messenger<GameObject>.AddListener("matched", onMatched);

		MatchBallScript ball = LaunchedBall(Vector3.zero);
		Hit(ball, touched);
		Messenger<GameObject>.RemoveListener("matched", onMatched);

		Assert.Equal(3000, m_Score.GetTotalScore());
		Assert.Equal(new[] { ball.gameObject }, matched);
		Assert.True(ball.collider.isTrigger && touched.collider.isTrigger && chained.collider.isTrigger);
		Assert.False(hidden.collider.isTrigger);
		Assert.False(blocker.collider.isTrigger);
	}

	[Fact]
	public void SceneryHitsScoreByTagAndLitPegsMultiply()
	{
		Transform peg = Place(Prefab<SphereCollider>("Peg", "Peg")).transform;
		PegLightScript[] lights = new PegLightScript[2];
		for(int i = 0; i < 2; i++)
		{
			lights[i] = Prefab<PegLightScript>("PegLight", "PegLight");
			lights[i].gameObject.AddComponent<MeshRenderer>();
			// Each light gets its own Material, so Assert.Same can tell which one ended up on the
			// renderer.
			lights[i].m_LightMaterial = new Material();
			Place(lights[i]);
		}
		MatchBallScript ball = LaunchedBall(new Vector3(0, 3, 0));
		List<int> scores = new List<int>();
		System.Action<int> onScore = scores.Add;
		Messenger<int>.AddListener("score", onScore);

		Hit(ball, peg);
		Hit(ball, peg);		// the same object again within a second scores nothing
		Hit(ball, lights[0]);
		Hit(ball, lights[1]);
		Hit(ball, lights[0]);
		Messenger<int>.RemoveListener("score", onScore);

		Assert.Equal(new[] { 100, 250, 500, 200 }, scores);
		Assert.Same(lights[0].m_LightMaterial, lights[0].renderer.material);
		Assert.Equal(new[] { "+100", "+250", "+500", "+200" }, PointsTexts());
		// After 2.1 seconds every popup is expected to be destroyed, so PointsTexts finds none.
		StepFor(2.1f);
		Assert.Empty(PointsTexts());
	}
}

/*
 * Builds a scene with a sound manager, a tagged peg, a peg light, a button and two balls. It fires
 * each sound-making event once and checks the clips recorded by the sound manager's AudioSource.
 * With the sounds option set to Off, the same events add nothing to that record.
 */
using UnityEngine;
using Xunit;
using static UnityEngine.Host;

// The sound messages of a ball, a peg light and a button, played while the sounds option is on
public class SoundTests : EngineTest
{
	[Fact]
	public void EachSoundMessagePlaysItsClipOnlyWhileSoundsAreOn()
	{
		SoundManagerScript sound = Prefab<SoundManagerScript>("SoundManager", "SoundManager");
		sound.gameObject.AddComponent<AudioSource>();
		AudioClip match = sound.m_MatchSound = new AudioClip { name = "match" }, light = sound.m_PegLightSound = new AudioClip { name = "light" };
		AudioClip click = sound.m_ButtonClickSound = new AudioClip { name = "click" }, peg = new AudioClip { name = "peg" };
		// Impact sounds are looked up by the tag of the object that is struck, so the peg object
		// below is tagged Peg to get this clip.
		sound.m_ImpactSoundList = new[] { new SoundManagerScript.ImpactSoundInfo { m_Tag = "Peg", m_SoundClip = peg } };
		PlaceGameManager(new[] { sound.transform });
		GameObject pegObject = Prefab("Peg");
		pegObject.tag = "Peg";
		Place(pegObject);
		PegLightScript pegLight = Prefab<PegLightScript>("PegLight", "PegLight");
		pegLight.gameObject.AddComponent<MeshRenderer>();
		OnlineTablesManagerScript button = Prefab<OnlineTablesManagerScript>("OnlineTables", "OnlineTables");
		button.gameObject.AddComponent<GUITexture>();
		button.m_ShowInLevelNameList = new string[0];
		Place(pegLight);
		Place(button);
		PlaceSpawner(Ball("BallType1", Vector3.zero), new Vector3(0, -4, 0));
		MatchBallScript placedBall = Place(Ball("BallType1", new Vector3(1, 0, 0)));
		StepFor(0.1f);
		AudioSource audio = GameObject.FindWithTag("SoundManager").GetComponent<AudioSource>();
		MatchBallScript ball = HeldBall();
		ball.Launch(new Vector3(0, 3, 0));
		ball.transform.position = new Vector3(0, 3, 0);

		Hit(ball, pegLight);
		Hit(ball, pegObject.transform);
		button.SendMessage("OnMouseUpAsButton");
		ball.transform.position = Vector3.zero;
		Hit(ball, placedBall);
		// The clips are recorded in event order: peg light, peg impact, button click and then the
		// match between the two balls.
		Assert.Equal(new[] { light, peg, click, match }, audio.playedOneShots);

		// After the option is set to Off and a second of stepping, a peg hit and a click must
		// leave the count at the four clips recorded before.
		PlayerPrefs.SetString("DogPile_Pref_Sounds", "Off");
		StepFor(1.0f);
		Hit(ball, pegObject.transform);
		button.SendMessage("OnMouseUpAsButton");
		Assert.Equal(4, audio.playedOneShots.Count);
	}
}

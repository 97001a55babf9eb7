/*
 * Checks how the chosen store item is put on balls. One hat item is listed, and a ball template
 * that carries a hidden hat is used for both the spawner and a placed copy. After a short step,
 * the held ball's hat takes the item's material, position and scale, and the placed copy loses its
 * hat.
 */
using UnityEngine;
using Xunit;
using static UnityEngine.Host;

// The store item the player chose, shown on the player's ball
public class StoreTests : EngineTest
{
	/// <summary>
	/// Sits at index 1 of the item's material list, matching m_StoreItemMatIndex, so the test can
	/// see which material was applied.
	/// </summary>
	Material m_Gold = new Material();

	MeshRenderer PlaceBallsWithHat(out MeshRenderer placedBallHat)
	{
		StoreManagerScript store = Prefab<StoreManagerScript>("StoreManager", "StoreManager");
		store.m_StoreItemList = new[] { new StoreManagerScript.StoreItemInfo { m_TypeName = "Hat", m_ItemName = "Cowboy",
			m_MaterialList = new[] { new Material(), m_Gold }, m_CustomScale = true, m_Position = new Vector3(0, 0.6f, 0), m_Scale = new Vector3(2, 2, 2) } };
		Place(store);
		PlaceGameManager();

		MatchBallScript ball = Ball("BallType1", Vector3.zero);
		StoreItemAttachScript hat = Prefab<StoreItemAttachScript>("Hat");
		hat.m_StoreItemTypeName = "Hat";
		hat.m_StoreItemMatIndex = 1;
		hat.gameObject.AddComponent<MeshRenderer>().enabled = false;
		hat.transform.parent = ball.transform;
		PlaceSpawner(ball, Vector3.zero);
		MatchBallScript placed = (MatchBallScript)Object.Instantiate(ball);
		placed.transform.position = new Vector3(3, 0, 0);
		// Read before stepping; the test later compares it with == to see that the renderer has
		// been removed.
		placedBallHat = placed.GetComponentsInChildren<MeshRenderer>()[0];
		StepFor(0.04f);
		MeshRenderer[] heldBallHats = HeldBall().GetComponentsInChildren<MeshRenderer>();
		// Null unless exactly one renderer, the hat, remains under the held ball.
		return heldBallHats.Length == 1 ? heldBallHats[0] : null;
	}

	[Fact]
	public void ChosenItemShowsOnThePlayersBallOnly()
	{
		PlayerPrefs.SetString("DogPile_Pref_StoreItem_Hat", "Cowboy");
		MeshRenderer placedBallHat;
		MeshRenderer hat = PlaceBallsWithHat(out placedBallHat);

		Assert.True(hat.enabled);
		Assert.Same(m_Gold, hat.material);
		Near(new Vector3(0, 0.6f, 0), hat.transform.localPosition);
		Near(new Vector3(2, 2, 2), hat.transform.localScale);
		Assert.True(placedBallHat == null);	// a placed ball can't match
	}

	[Fact]
	public void NothingChosenRemovesTheItem()
	{
		MeshRenderer placedBallHat;
		Assert.Null(PlaceBallsWithHat(out placedBallHat));
	}
}

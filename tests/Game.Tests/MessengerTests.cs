/*
 * Checks the two static helpers the game scripts share: Messenger, whose listeners are kept per
 * event name and argument type, and EncryptedPlayerPrefs, whose integers are checked against a
 * checksum key.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Xunit;
using static UnityEngine.Host;

// Messenger and EncryptedPlayerPrefs, which every script rests on
public class MessengerTests : EngineTest
{
	[Fact]
	public void ListenerRemovedDuringABroadcastDoesNotStopTheOthers()
	{
		List<string> heard = new List<string>();
		Action last = () => heard.Add("last");
		Action first = null;
		// first removes itself while the broadcast is running, yet last still hears that
		// broadcast, and only last hears the second one.
		first = () => { heard.Add("first"); Messenger.RemoveListener("test", first); };
		Messenger.AddListener("test", first);
		Messenger.AddListener("test", last);
		Action<int> typed = n => heard.Add("int " + n);
		// An int listener on the same name is kept apart: untyped broadcasts miss it and the int
		// broadcast reaches only it.
		Messenger<int>.AddListener("test", typed);

		Messenger.Broadcast("test");
		Messenger.Broadcast("test");
		Messenger<int>.Broadcast("test", 7);
		Messenger.Broadcast("nobody listens");
		Messenger.RemoveListener("test", last);
		Messenger<int>.RemoveListener("test", typed);

		Assert.Equal(new[] { "first", "last", "last", "int 7" }, heard);
	}

	[Fact]
	public void EditedCountReadsAsUnset()
	{
		PlaceGameManager();	// sets the keys
		EncryptedPlayerPrefs.SetInt("DogPile_Pref_BoneTotal", 250);
		EncryptedPlayerPrefs.SetInt("DogPile_Pref_BoneIAP", 1);
		Assert.Equal(250, EncryptedPlayerPrefs.GetInt("DogPile_Pref_BoneTotal"));
		Assert.Equal(-1, EncryptedPlayerPrefs.GetInt("DogPile_Pref_TotalDogsMatched", -1));

		PlayerPrefs.SetInt("DogPile_Pref_BoneTotal", 9999);
		// Overwriting the plain pref leaves its checksum unmatched, so the read returns 0 as if
		// unset.
		Assert.Equal(0, EncryptedPlayerPrefs.GetInt("DogPile_Pref_BoneTotal"));
		// a value and checksum copied from another key don't pass either
		PlayerPrefs.SetInt("DogPile_Pref_TotalDogsMatched", 1);
		PlayerPrefs.SetString("DogPile_Pref_TotalDogsMatched_Checksum", PlayerPrefs.GetString("DogPile_Pref_BoneIAP_Checksum"));
		Assert.Equal(-1, EncryptedPlayerPrefs.GetInt("DogPile_Pref_TotalDogsMatched", -1));
	}
}

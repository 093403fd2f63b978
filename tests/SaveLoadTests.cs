/*
 * Exercises the shared SaveLoad.saveLoad instance after Player.NewGame, checking that typed values
 * survive a Player.Restart which replaces the instance, that unsaved keys load defaults, and that
 * a foreign serialized file makes a load throw.
 */
using System;
using System.IO;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using UnityEngine;
using Xunit;

public class SaveLoadTests
{
	[Fact]
	public void ValuesSavedLoadBackAfterARestart()
	{
		Player player = Player.NewGame();
		DateTime when = new DateTime(2026, 3, 4, 5, 6, 7);
		SaveLoad.saveLoad.SaveInt("anInt", 42);
		SaveLoad.saveLoad.SaveFloat("aFloat", 2.5f);
		// 1L << 40 is 1099511627776, beyond int range, so this checks that longs keep their full
		// width.
		SaveLoad.saveLoad.SaveLong("aLong", 1L << 40);
		SaveLoad.saveLoad.SaveBool("aBool", true);
		SaveLoad.saveLoad.SaveDateTime("aDate", when);
		SaveLoad.saveLoad.SaveVector3("aVector", new Vector3(1, -2, 3));

		// Capturing the instance on both sides of Restart proves it was replaced, so the loads
		// below read from the new instance.
		SaveLoad before = SaveLoad.saveLoad;
		player.Restart();
		SaveLoad after = SaveLoad.saveLoad;

		Assert.NotSame(before, after);
		Assert.Equal(42, after.LoadInt("anInt"));
		Assert.Equal(2.5f, after.LoadFloat("aFloat"));
		Assert.Equal(1L << 40, after.LoadLong("aLong"));
		Assert.True(after.LoadBool("aBool"));
		Assert.Equal(when, after.LoadDateTime("aDate"));
		Assert.Equal(new Vector3(1, -2, 3), after.LoadVector3("aVector"));
	}

	[Fact]
	public void AKeyNeverSavedLoadsItsDefault()
	{
		Player.NewGame();
		Assert.False(SaveLoad.saveLoad.KeyExists("never"));
		Assert.Equal(0, SaveLoad.saveLoad.LoadInt("never"));
		Assert.False(SaveLoad.saveLoad.LoadBool("never"));
		Assert.Equal(Vector3.zero, SaveLoad.saveLoad.LoadVector3("never"));
	}

	[Fact]
	public void AFileHoldingAnotherTypeIsRefused()
	{
		Player player = Player.NewGame();
		// The test expects LoadInt("intruder") to read this intruder.dat file and reject the
		// List<int> it holds.
		using (FileStream file = File.Create(Path.Combine(player.dataPath, "intruder.dat")))
			new BinaryFormatter().Serialize(file, new System.Collections.Generic.List<int> { 7 });

		Assert.Throws<SerializationException>(() => SaveLoad.saveLoad.LoadInt("intruder"));
	}
}

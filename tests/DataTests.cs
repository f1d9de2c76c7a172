/*
 * Checks what start-up reads from the map and enemy data text files under Resources.folder. It
 * covers the count of active rooms, the values that land in each enemy type's slot, refusal of
 * files whose first line is wrong, and number reading that does not change with the current
 * culture.
 */
using System;
using System.Globalization;
using System.IO;
using Ralvelia;
using UnityEngine;
using Xunit;

public class DataTests
{
	[Fact]
	public void StartUpReadsTheRoomsAndAllTwelveEnemyTypes()
	{
		TestGame t = new TestGame();
		// All 55 room records are read: 54 waves' rooms and the last slot, marked unused.
		Room[] rooms = t.game.cur_map.rooms;
		Assert.Equal(54, Array.FindAll(rooms, r => r.active).Length);
		Assert.False(rooms[54].active);
		Assert.Contains(t.output, l => l.EndsWith("log: Finished loading enemies"));
		// Each type's block lands in its own slot, read in step to the last one.
		Enemy[] data = t.game.enemy_manager.enemy_data;
		Assert.Equal(new[] { 100, 150, 150, 200, 150, 200, 300, 300, 500, 250, 400, 500 }, Array.ConvertAll(data, e => e.points));
		Assert.Equal(HeadMotion.AI, data[(int)EnemyType.DESTROYER].head_motion);
	}

	[Fact]
	public void AMapOrEnemyFileWithAWrongHeaderIsRefused()
	{
		string shipped = Resources.folder;
		// The folder name carries the process id, so runs in separate processes do not share it.
		string folder = Path.Combine(Path.GetTempPath(), "bad-resources-" + Environment.ProcessId);
		Directory.CreateDirectory(Path.Combine(folder, "Maps"));
		foreach (string name in new[] { "Devastator_Map_0.txt", "Devastator_Enemy_Data.txt" })
		{
			string text = File.ReadAllText(Path.Combine(shipped, "Maps", name));
			// IndexOf finds the first newline and the substring starts at it, so only the first
			// line is replaced by WRONG_HEADER and every later line is kept.
			File.WriteAllText(Path.Combine(folder, "Maps", name), "WRONG_HEADER" + text.Substring(text.IndexOf('\n')));
		}
		// Resources.folder is a static setting, so the finally block sets it back and deletes the
		// copies even when an assert fails.
		Resources.folder = folder;
		try
		{
			TestGame t = new TestGame();
			Assert.Contains(t.output, l => l.EndsWith("log: MAP ID NOT PRESENT: 0"));
			Assert.Contains(t.output, l => l.EndsWith("log: ENEMY ID NOT PRESENT"));
			Assert.DoesNotContain(t.output, l => l.Contains("FINISHED LOADING MAP") || l.Contains("Finished loading enemies"));
			// Nothing was read: rooms keep no entities, enemy types their built-in points.
			Assert.All(t.game.cur_map.rooms, r => Assert.DoesNotContain(r.entity, e => e.type != EntityType.NONE));
			Assert.All(t.game.enemy_manager.enemy_data, e => Assert.Equal(100, e.points));
		}
		finally
		{
			Resources.folder = shipped;
			Directory.Delete(folder, true);
		}
	}

	[Fact]
	public void EnemyDataReadsTheSameWhereTheLocaleWritesDecimalCommas()
	{
		TestGame t = new TestGame();
		// Under de-DE the dot is a group separator, so a value written as 1.15 would parse as 115
		// if reading followed the current culture.
		CultureInfo.CurrentCulture = new CultureInfo("de-DE");
		try
		{
			// LoadEnemyData runs again on the started game under the new culture and must report
			// success; the field checks after it read the values it loaded.
			Assert.True(t.game.LoadEnemyData());
		}
		finally
		{
			CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
		}
		Enemy seeker = t.game.enemy_manager.enemy_data[(int)EnemyType.SEEKER];
		Assert.Equal(0.1f, seeker.min_head_turn_speed);
		Assert.Equal(1.15f, seeker.insane_move_mod);
	}
}

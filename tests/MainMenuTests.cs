using System;
using InControl;
using Ralvelia;
using UnityEngine;
using Xunit;

public class MainMenuTests
{
	static void ReachMenu(TestGame t)
	{
		t.Until(() => t.game.game_state == GameState.GS_MAIN_MENU && t.game.sub_state == 1);
		t.Frames(2);
	}

	/// <summary>Where the menu drew the entry this frame (its place in the selection list).</summary>
	static Vector2 EntryPos(TestGame t, int selection)
	{
		for (int i = 0; i < t.game.sl_num; i++)
		{
			if (t.game.sl_menu_select[i] == selection) { return t.game.sl_pos[i]; }
		}
		throw new Exception("menu entry " + selection + " not drawn");
	}

	/// <summary>What is left of the front UI once an entry is chosen is the title.</summary>
	static void AssertOnlyTitleLeft(TestGame t)
	{
		Assert.True(t.game.ui_front.TypeExists(UIElementType.TITLE));
		foreach (UIElement e in t.game.ui_front.ui_element)
		{
			Assert.False(e.alive && !e.fade_die && e.type != UIElementType.TITLE, e.type + " left on screen");
		}
	}

	[Fact]
	public void KeysAndPadMoveTheSelectionAndEachEntryLeadsToItsScreen()
	{
		TestGame t = new TestGame();
		ReachMenu(t);
		t.Frames(30, KeyCode.Space);
		t.game.insane_unlocked = true;
		(int entry, GameState state)[] entries =
		{
			(0, GameState.GS_WAVE_SELECT), (1, GameState.GS_WAVE_SELECT), (2, GameState.GS_WAVE_SELECT),
			(3, GameState.GS_ACHIEVEMENTS), (4, GameState.GS_OPTIONS), (5, GameState.GS_MORE_GAMES),
		};
		foreach ((int entry, GameState state) in entries)
		{
			Assert.Equal(0, t.game.menu_selection);
			// Down with the arrow key for the first half, with the d-pad after.
			for (int i = 0; i < entry; i++)
			{
				if (i < 3) { t.Frames(3, KeyCode.DownArrow); }
				else { t.Pad(InputControlType.DPadDown); }
			}
			Assert.Equal(entry, t.game.menu_selection);
			t.Pad(InputControlType.Action1);
			t.Until(() => t.game.game_state == state);
			AssertOnlyTitleLeft(t);
			if (state == GameState.GS_WAVE_SELECT) { Assert.Equal(entry, t.game.difficulty); }
			t.Until(() => state == GameState.GS_OPTIONS ? t.game.pause_state == 1 : t.game.sub_state == 1);
			t.Frames(3, KeyCode.Escape);
			ReachMenu(t);
		}
		// Locked, ELITE is passed over: down from HARDCORE lands on ACHIEVEMENTS, up comes back.
		t.game.insane_unlocked = false;
		t.Frames(3, KeyCode.DownArrow);
		t.Frames(3, KeyCode.DownArrow);
		Assert.Equal(3, t.game.menu_selection);
		t.Pad(InputControlType.DPadUp);
		Assert.Equal(1, t.game.menu_selection);
	}

	[Fact]
	public void ATapOrAMouseClickOnAnEntryChoosesIt()
	{
		TestGame t = new TestGame();
		ReachMenu(t);
		t.Tap(EntryPos(t, 3));
		t.Until(() => t.game.game_state == GameState.GS_ACHIEVEMENTS);
		AssertOnlyTitleLeft(t);
		t.Until(() => t.game.sub_state == 1);
		t.Frames(3, KeyCode.Escape);
		ReachMenu(t);

		Application.isEditor = true;
		try
		{
			Input.mousePosition = t.host.ScreenPoint(EntryPos(t, 4));
			t.Hold(KeyCode.Mouse0);
			t.Frames(3);
			t.Release(KeyCode.Mouse0);
			t.Frames(3);
			t.Until(() => t.game.game_state == GameState.GS_OPTIONS);
			AssertOnlyTitleLeft(t);
		}
		finally
		{
			Application.isEditor = false;
		}
	}

	[Fact]
	public void BackOpensTheQuitPromptWhichCancelsOrQuits()
	{
		TestGame t = new TestGame();
		ReachMenu(t);
		t.Frames(30, KeyCode.Space);
		t.Frames(3, KeyCode.Escape);
		Assert.Equal(10, t.game.sub_state);
		// The prompt's two choices replace the entries: QUIT (0) and CANCEL (1).
		Assert.Equal(new[] { 0, 1 }, t.game.sl_menu_select[..t.game.sl_num]);
		// Back again cancels; the menu takes input again.
		t.Frames(3, KeyCode.Escape);
		Assert.Equal(1, t.game.sub_state);
		t.Pad(InputControlType.Action2);
		Assert.Equal(10, t.game.sub_state);
		t.Pad(InputControlType.Action1);
		Assert.True(Application.quit_requested);
	}
}

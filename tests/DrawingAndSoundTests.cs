using InControl;
using Ralvelia;
using UnityEngine;
using Xunit;

public class DrawingAndSoundTests
{
	/// <summary>The quads a layer drew this frame were uploaded to its mesh: real corners and
	/// atlas coordinates, and the unused rest of the buffer collapsed.</summary>
	static void AssertUploaded(UnityRenderLayer layer)
	{
		Mesh mesh = layer.mesh;
		Assert.Equal(layer.numTotalQuads * 4, mesh.vertices.Length);
		Assert.True(layer.quadIndex <= layer.numTotalQuads);
		bool sized = false;
		for (int i = 0; i < layer.quadIndex * 4; i++)
		{
			Assert.InRange(mesh.uv[i].x, 0f, 1f);
			Assert.InRange(mesh.uv[i].y, 0f, 1f);
			if (i % 4 == 2 && !mesh.vertices[i].Equals(mesh.vertices[i - 2])) { sized = true; }
		}
		Assert.True(sized, "layer " + layer.name + " drew only empty quads");
		for (int i = layer.quadIndex * 4; i < mesh.vertices.Length; i++)
		{
			Assert.Equal(0f, mesh.vertices[i].x);
			Assert.Equal(0f, mesh.vertices[i].y);
		}
	}

	[Fact]
	public void EveryFrameFillsTheRenderLayers()
	{
		TestGame t = new TestGame();
		UnityRenderLayer[] layers = t.host.layers;
		t.Until(() => t.game.game_state == GameState.GS_MAIN_MENU && t.game.sub_state == 1);
		Assert.True(layers[0].quadIndex > 0);	// background grid
		Assert.True(layers[3].quadIndex > 0);	// the menu
		AssertUploaded(layers[3]);
		t.StartWave(1);
		for (int i = 0; i < 30; i++)
		{
			t.Frames(1);
			Assert.True(layers[0].quadIndex > 0);	// room, ship, enemies, shots
			Assert.True(layers[1].quadIndex > 0);	// additive effects of the wave start and the shots
			Assert.Equal(0, layers[2].quadIndex);	// the second base layer is left empty
			Assert.True(layers[3].quadIndex > 0);	// HUD
		}
		AssertUploaded(layers[0]);
		AssertUploaded(layers[1]);
		AssertUploaded(layers[3]);
		// Effects die away once nothing new makes them, and the additive layer empties.
		t.game.opt_auto_aim = 2;
		t.Until(() => layers[1].quadIndex == 0, 300);
		Assert.True(layers[0].quadIndex > 0);
	}

	[Fact]
	public void CuesPlayThroughThePoolAndPauseLowersEffects()
	{
		TestGame t = new TestGame();
		RGame g = t.game;
		AudioSource source = GameObject.Find("ZZ_AUDIO0").GetComponent<AudioSource>();
		t.Until(() => g.game_state == GameState.GS_MAIN_MENU && g.sub_state == 1);
		t.Frames(30, KeyCode.Space);
		// A menu move plays its cue half as loud and a quarter higher.
		source.volume = 0f;
		source.pitch = 0f;
		t.Pad(InputControlType.DPadDown);
		Assert.Equal(1.25f, source.pitch);
		Assert.True(source.volume > 0f && source.volume <= 0.5f);
		Assert.Equal(0f, source.panStereo);
		t.Pad(InputControlType.DPadUp);
		t.StartWave(1);
		Assert.Equal(1, g.difficulty);
		// In play the ship's shots sound at full effect volume ...
		t.Frames(10);
		Assert.Equal(1f, g.pause_volume_sfx);
		source.volume = -1f;
		t.Until(() => source.volume >= 0f, 30);
		float shot = source.volume;
		Assert.True(shot > 0f);
		// ... pausing lowers effects to 30% ...
		t.Frames(1, KeyCode.Escape);
		Assert.True(g.paused);
		t.Until(() => g.pause_volume_sfx == 0.3f, 60);
		t.Pad(InputControlType.Action1);
		t.Until(() => !g.paused, 60);
		// ... and the first shots after resuming are still quieter, by the pause volume.
		source.volume = -1f;
		float pause_volume = g.pause_volume_sfx;
		for (int i = 0; i < 30 && source.volume < 0f; i++)
		{
			pause_volume = g.pause_volume_sfx;
			t.Frames(1);
		}
		Assert.True(pause_volume < 1f);
		Assert.Equal(shot * pause_volume, source.volume, 4);
	}

	[Fact]
	public void PauseLowersTheMusicAndSlowMotionMufflesIt()
	{
		TestGame t = new TestGame();
		t.StartWave(1);
		RGame g = t.game;
		GameObject audio_layer = GameObject.Find("AudioLayer");
		AudioSource music = audio_layer.GetComponent<AudioSource>();
		AudioLowPassFilter filter = audio_layer.GetComponent<AudioLowPassFilter>();
		t.Frames(60);
		float volume = music.volume;
		Assert.True(volume > 0f);
		Assert.Equal(21000f, filter.cutoffFrequency);
		Assert.Equal(1f, music.pitch);
		// Paused, the music sinks to about a third (its floor is 30%, less the rise it gets back
		// every frame before the pause lowers it again).
		t.Frames(1, KeyCode.Escape);
		t.Frames(60);
		Assert.InRange(music.volume, volume * 0.3f, volume * 0.34f);
		t.Pad(InputControlType.Action1);
		t.Until(() => !g.paused, 60);
		t.Frames(30);
		Assert.Equal(volume, music.volume, 4);
		// Slow motion (the SLOW_MO ability, as if picked at ability select) closes the filter.
		g.player.cur_ability = Ability.SLOW_MO;
		t.Frames(1, KeyCode.Space);
		t.Frames(20);
		Assert.True(g.player.slowmo_timer > 0f);
		Assert.True(filter.cutoffFrequency < 10000f, "cutoff " + filter.cutoffFrequency);
		Assert.True(music.pitch < 1f);
	}
}

/*
 * Defines integer-backed enums naming the game's sound effects and music clips, plus a Cue class
 * of int constants aliasing chosen effects. Both enums count up from zero, so each value matches a
 * zero-based position.
 */
using UnityEngine;

public enum SoundManagerEffect {
	ability_bomb = 0,
	ability_drone,
	ability_slowmo,
	ability_warp,
	block_destroy1,
	block_destroy2,
	enemy_destroy0,
	enemy_destroy1,
	enemy_destroy2,
	enemy_destroy3,
	enemy_hit1,
	enemy_hit_shield1,
	energy_large1,
	energy_small1,
	energy_full1,
	pickup_powerup1,
	pickup_shield1,
	pickup_powerup1_rev,
	pickup_shield1_rev,
	player_death1,
	player_death2,
	player_fire1,
	player_fire2,
	player_fire3,
	pod_pickup1,
	pod_pickup2,
	pod_teleport1,
	small_explode1,
	spawn1,
	spawn2,
	teleport1,
	teleport2,
	ui_select1,
	ui_select2,
	ui_move1,
	upgrade1,
	woosh1,
	woosh2,
	woosh3,
	woosh4,
	woosh5,
	woosh5_rev,
	woosh6,
	woosh6_rev,
	woosh7,
	menu_select_minor,
	/// <summary>
	/// Not a sound: it equals the number of entries above it, 46, and inserting an effect above it
	/// shifts every later value by one.
	/// </summary>
	NUM_SOUNDEFFECTS
};

public enum MusicClip {
	MAIN_MENU = 0,
	GAMEPLAY1,
	GAMEPLAY2,
	COMPLETE,
	GAME_OVER,
	/// <summary>
	/// Equals the number of clips above it, 5.
	/// </summary>
	NUM_MUSIC_CLIPS
};

/// <summary>
/// Named cue indices for PlayCue and PlayCuePos, which take the index into the list above.
/// </summary>
public static class Cue {
	/// <summary>
	/// Built from the enum members, so they follow any renumbering; for example EXP_F is 12 and
	/// BOMB_TICK is 0.
	/// </summary>
	public const int EXP_F = (int)SoundManagerEffect.energy_large1, EXP_U = (int)SoundManagerEffect.energy_small1, EXP_UNIT = (int)SoundManagerEffect.pod_pickup1;
	public const int POD_OPEN = (int)SoundManagerEffect.pod_pickup2, POD_SUPER = (int)SoundManagerEffect.pod_teleport1;
	public const int EXPLODE2 = (int)SoundManagerEffect.small_explode1, BOMB_TICK = (int)SoundManagerEffect.ability_bomb;
}

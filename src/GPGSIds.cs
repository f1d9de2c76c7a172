/// <summary>
/// Holds the string ids of four leaderboards and twelve achievements as named constants, so code
/// can refer to each board or achievement by a descriptive name instead of repeating the id text.
/// The class has no state and no methods.
/// </summary>
public static class GPGSIds {
    /// <summary>
    /// These are const, so each value is copied into the calling code at compile time, and changing
    /// one means rebuilding every caller.
    /// </summary>
    public const string leaderboard_elite_high_score = "LEADERBOARD_ID_ELITE_HIGH_SCORE";
    public const string achievement_conquer_all_waves__elite = "ACHIEVEMENT_ID_CONQUER_ALL_WAVES_ELITE";
    public const string achievement_destroy_10000_enemies = "ACHIEVEMENT_ID_DESTROY_10000_ENEMIES";
    public const string leaderboard_hardcore_all_waves_time = "LEADERBOARD_ID_HARDCORE_ALL_WAVES_TIME";
    public const string achievement_collect_20_powerups = "ACHIEVEMENT_ID_COLLECT_20_POWERUPS";
    public const string achievement_high_score_250000__elite = "ACHIEVEMENT_ID_HIGH_SCORE_250000_ELITE";
    public const string achievement_conquer_all_waves__hardcore = "ACHIEVEMENT_ID_CONQUER_ALL_WAVES_HARDCORE";
    public const string achievement_collect_250_pods = "ACHIEVEMENT_ID_COLLECT_250_PODS";
    public const string leaderboard_elite_all_waves_time = "LEADERBOARD_ID_ELITE_ALL_WAVES_TIME";
    public const string achievement_score_1000000_total = "ACHIEVEMENT_ID_SCORE_1000000_TOTAL";
    public const string achievement_conquer_10_waves_without_dying = "ACHIEVEMENT_ID_CONQUER_10_WAVES_WITHOUT_DYING";
    public const string achievement_die_50_times = "ACHIEVEMENT_ID_DIE_50_TIMES";
    public const string achievement_conquer_100_waves_total = "ACHIEVEMENT_ID_CONQUER_100_WAVES_TOTAL";
    public const string leaderboard_hardcore_high_score = "LEADERBOARD_ID_HARDCORE_HIGH_SCORE";
    public const string achievement_use_an_ability_100_times = "ACHIEVEMENT_ID_USE_AN_ABILITY_100_TIMES";
    public const string achievement_high_score_500000__hardcore = "ACHIEVEMENT_ID_HIGH_SCORE_500000_HARDCORE";
}

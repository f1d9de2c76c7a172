using UnityEngine;

namespace Ralvelia
{
	/// <summary>
	/// Twelve achievement kinds are numbered 0 to 11, from SCORE_X_TOTAL to BEAT_ELITE, and
	/// NUM_ACHIEVEMENTS is 12, one past the last.
	/// </summary>
	public enum AchieveType
	{
		SCORE_X_TOTAL = 0,
    SCORE_X_HARDCORE,
    SCORE_X_ELITE,
    COUNT_KILLS,
    DIE_X_TOTAL,
    USE_X_ABILITIES,
    COLLECT_PODS,
    COLLECT_POWERUPS,
    WAVES_X_TOTAL,
    WAVES_WITHOUT_DYING,
    BEAT_HARDCORE,
    BEAT_ELITE,
    NUM_ACHIEVEMENTS
	}
}

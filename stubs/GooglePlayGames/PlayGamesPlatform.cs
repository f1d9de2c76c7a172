// Stand-in for the Google Play Games plugin: the platform the game switches on at start.

namespace GooglePlayGames
{
	/// <summary>
	/// Activate only records that it ran; UnityEngine.Social's own local user does the signing in,
	/// so nothing else needs replacing.
	/// </summary>
	public class PlayGamesPlatform
	{
		public static bool DebugLogEnabled = false;
		/// <summary>
		/// Set by Activate, for the host and tests to see.
		/// </summary>
		public static bool activated = false;

		public static void Activate()
		{
			activated = true;
		}
	}
}

/*
 * Holds static state for the platform's social services through Unity's Social API, with the
 * Google Play Games plugin activated as its backend. The expected flow is InitPlatform, then
 * InitGameServices, then DelayedGoogleSignIn, whose callback ProcessAuthentication sets
 * services_active. InitAchievements and InitLeaderboards supply the ID arrays. Reporting and UI
 * calls do nothing unless GameServicesActive is true and the relevant IDs are present. Trial mode
 * is always reported false.
 */
using UnityEngine;

namespace Ralvelia
{
	static public class GameServices
	{
		public static GamePlatform platform = GamePlatform.NONE;

		static public bool on_tv = false;
		static public bool services_active = false;
		static public string[] ach_names = null;
		static public string[] lb_name = null;
		static public int NUM_LEADERBOARDS = 0;

		static public bool debug_trial = false;
		/// <summary>
		/// Snapshot of IsTrialMode taken by UpdateTrialModeFrame, so every reader sees the same
		/// value until the next update.
		/// </summary>
		static private bool trial_mode_frame = false;
	
		public static void CheckForTV ()
		{
			UnityManager.DebugOut("Starting TV check");
		}
		
		public static bool OnTV ()
		{
			return on_tv;
		}
		
		public static void InitPlatform()
		{
			platform = GamePlatform.GOOGLE;
		}
		
		/// <summary>
		/// Returns an empty string for WP8 and for any unlisted platform.
		/// </summary>
		public static string ServiceName()
		{
			string s = string.Empty;
			switch (platform)
			{
				case GamePlatform.IOS: s = "GAMECENTER"; break;
				case GamePlatform.GOOGLE: s = "GOOGLE PLAY"; break;
				case GamePlatform.AMAZON: s = "GAMECIRCLE"; break;
				case GamePlatform.WP8: s = string.Empty; break;
				default: s = string.Empty; break;
			}
			return s;
		}
		
		public static void OpenDeveloperList()
		{
			string s = string.Empty;
			switch (platform)
			{
				case GamePlatform.IOS: s = "itms-apps://itunes.com/apps/ralvelia/"; break;
				case GamePlatform.GOOGLE: s = "http://play.google.com/store/apps/developer?id=Ralvelia"; break;
				case GamePlatform.AMAZON: s = "amzn://apps/android?p=com.ralvelia.inferno2&showAll=1"; break;
				case GamePlatform.WP8: s = "zune:search?publisher=ralvelia"; break;
				default: s = "http://ralvelia.example/"; break;
			}
			
			if (s != string.Empty)
			{
				Application.OpenURL(s);
			}
		}
		
		/// <summary>
		/// Clears services_active before sign-in, so services stay off until authentication
		/// succeeds.
		/// </summary>
		public static void InitGameServices()
		{
			services_active = false;
			
			GooglePlayGames.PlayGamesPlatform.DebugLogEnabled = true;
			GooglePlayGames.PlayGamesPlatform.Activate();
		}
		
		public static void DelayedGoogleSignIn()
		{
			Social.localUser.Authenticate(ProcessAuthentication);
		}
		
		public static bool ShowServiceButtons()
		{
			return true;
		}

		/// <summary>
		/// Callback for Social.localUser.Authenticate. A failed attempt turns services off again.
		/// </summary>
		public static void ProcessAuthentication (bool success)
		{
			Debug.Log("Game Services login: " + success);
			if (success)
			{
				services_active = true;
				Debug.Log("GS Username: " + Social.localUser.userName);
			}
			else
			{
				services_active = false;
			}
		}

		////////
		// Achievements

		public static void InitAchievements(string [] platform_ach_names)
		{
			// A null or empty array turns services off. Otherwise exactly NUM_ACHIEVEMENTS entries
			// are copied, so the array must be at least that long.
			if (platform_ach_names == null || platform_ach_names.Length < 1)
			{
				Debug.Log("You forgot to set the achievement IDs");
				services_active = false;
				return;
			}

			//Set the names
			ach_names = new string[(int)AchieveType.NUM_ACHIEVEMENTS];
			for (int i = 0; i < (int)AchieveType.NUM_ACHIEVEMENTS; ++i)
			{
				ach_names[i] = platform_ach_names[i];
			}

		}

		/// <summary>
		/// Needs both the flag from the sign-in callback and the live authenticated state.
		/// </summary>
		public static bool GameServicesActive()
		{
			if (services_active &&
				Social.localUser.authenticated) 
			{
				return true;
			}
			
			return false;
		}

		public static void SetAchievementComplete (int idx)
		{
			// idx is checked only against the upper bound.
			if (GameServicesActive() && ach_names != null && idx < (int)AchieveType.NUM_ACHIEVEMENTS)
			{
				Social.ReportProgress(ach_names[idx], 100.0, null);
			}
		}

		public static void ShowGSAchievements ()
		{
			if (GameServicesActive())
			{
				Social.ShowAchievementsUI();
			}
		}


		////////
		// Leaderboards

		public static void InitLeaderboards(string [] platform_names)
		{
			//Set the names
			if (platform_names != null && platform_names.Length > 0)
			{
				// A null or empty array leaves the previous names and count. With the initial
				// count of 0, SendGSScore and ShowGSLeaderboard then do nothing.
				NUM_LEADERBOARDS = platform_names.Length;
				lb_name = new string[NUM_LEADERBOARDS];
				for (int i = 0; i < NUM_LEADERBOARDS; ++i)
				{
					lb_name[i] = platform_names[i];
				}
			}
		}

		public static void SendGSScore(long score, int lb_id)
		{
			if (GameServicesActive() && NUM_LEADERBOARDS > lb_id)
			{
				Social.ReportScore(score, lb_name[lb_id], null);

			}
		}

		/// <summary>
		/// lb_id only gates the call. The UI opened is the general leaderboard view, not the one
		/// for that id.
		/// </summary>
		public static void ShowGSLeaderboard (int lb_id)
		{
			if (GameServicesActive() && NUM_LEADERBOARDS > lb_id)
			{
				Social.ShowLeaderboardUI();
			}
		}

		

		public static bool IsTrialModeFrame()
		{
			return trial_mode_frame;
		}

		public static void UpdateTrialModeFrame()
		{
			trial_mode_frame = IsTrialMode();
		}

		//Trial Mode
		public static bool IsTrialMode()
		{
			return false;
		}

		public static void PurchaseGame()
		{
			return;
		}
	}
}

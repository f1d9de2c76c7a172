/*
 * Keeps a list of other games with per-platform store links, a news item, and the versions of each
 * the player has already seen. DownloadGameList loads the saved versions, records this game's id
 * and starts a web request, and CheckWWW, polled each frame, parses the reply with ReadGameData
 * and saves it as a backup, or falls back to LoadBackupData. Parsing fills games, and UpdateIDRefs
 * builds id_ref, the display slots that skip this game and games with no link for the current
 * platform. The accessors take a display slot and return filler text past NUM_GAMES.
 */
using System;
using System.IO;
using System.Text.RegularExpressions;

using UnityEngine;

namespace Ralvelia {
/// <summary>
/// One parsed entry, filled from ten consecutive lines by ReadGameData; a link field is empty when
/// its line was shorter than 10 characters.
/// </summary>
public class GameInfo {
	public int id;
	public int release_num;
	public string name;
	public string genre;
	public string desc1;
	public string desc2;
	public string link_ios;
	public string link_google;
	public string link_amazon;
	public string link_wp8;
}

public static class MoreGames {

	/// <summary>
	/// Counts every parsed entry, including this game and entries without a link; NUM_GAMES counts
	/// only those shown.
	/// </summary>
	public static int num_games_in_list = 0;
	public static GameInfo[] games = new GameInfo[1];

	/// <summary>
	/// Set by DownloadGameList before any list is parsed, so UpdateIDRefs can leave this game out.
	/// </summary>
	public static int THIS_GAME_ID = -1;
	public static int NUM_GAMES = 0;
	/// <summary>
	/// Maps a display slot to an index into games; only the first NUM_GAMES slots are filled by
	/// UpdateIDRefs.
	/// </summary>
	public static int[] id_ref = new int[1];

	public static WWW www = null;
	public static bool www_done = false;
	
	public static string release_file_url = "http://moregames.example/release/MoreGamesData.txt";
	
	public const float GIVE_UP_TIME = 5.0f;
	public static float check_time = 0.0f;

	/// <summary>
	/// Highest release_num the player has acknowledged, kept in the status file; while it is -1
	/// every entry with release_num 0 or more counts as new.
	/// </summary>
	public static int MORE_CUR_VERSION = -1;

	/// <summary>
	/// Opens this game's own store page for the current platform; WP8 and any other platform open
	/// nothing.
	/// </summary>
	public static void OpenThisGame() {
		switch (GameServices.platform) {
			case GamePlatform.IOS:
				Application.OpenURL("itms://itunes.apple.com/us/app/devastator/id1024640405?mt=8");
							break;
			case GamePlatform.GOOGLE:
				Application.OpenURL("market://details?id=com.ralvelia.devastator");
							break;
			case GamePlatform.AMAZON:
				Application.OpenURL("amzn://apps/android?p=com.ralvelia.devastator");
							break;
			case GamePlatform.WP8:
				break;
		}
	}

	//
	//	The device will call this at startup to kick off download requests
	//

	public static void DownloadGameList(int this_game_id) {
		GameServices.InitPlatform();

		// Seen versions are loaded before the list arrives, so GetGameIsNew compares against the
		// saved values.
		LoadStatusData();

		THIS_GAME_ID = this_game_id;
		
		Debug.Log("Starting download of game list and news");
		www_done = false;
		// The random p value, 0 to 49999 because Range's int maximum is exclusive, makes the
		// request URL vary between calls.
		www = new WWW(release_file_url + "?p=" + UnityEngine.Random.Range(0,50000).ToString());
	}

	//
	//	This is usually called once per frame either on splash screen, main menu
	//

	public static void CheckWWW(bool force_give_up = false) {
		
	// Check to see if we have downloaded anything yet.  If not, just wait.
		
		// If we have downloaded the data, check it
		
		if (www_done == false) {

			// Requires DownloadGameList to have run first, since www is read here without a null
			// check; while the request is pending only the give-up timer advances.
			if (www.isDone) {
				
				Debug.Log("Retrieved MoreGames file");

				try {

					// The text becomes the backup only after ReadGameData accepts it, so a bad or
					// empty reply never overwrites a good backup file.
					if (www.bytesDownloaded > 0 && ReadGameData(www.text)) {
						WriteGameData(www.text);
					}
					else {
						Debug.Log("Could not use downloaded MoreGames file: " + www.error);
						LoadBackupData();
					}
				}
				catch {
					// Exceptions from reading the reply or writing the backup end here and fall
					// back to stored data.
					Debug.Log("MoreGames file failed to download at all");
					LoadBackupData();
				}

				www_done = true;
				
			}
			
			// Watch for give-up time

			check_time += Time.deltaTime;
			// force_give_up stops waiting at once; either way the backup is loaded and later
			// CheckWWW calls do nothing.
			if (check_time > GIVE_UP_TIME || force_give_up == true) {
				Debug.Log("Could not download MoreGames file");
				
				LoadBackupData();

				www_done = true;
			}

		}
		
	}

	//
	//	News data file
	//

	public static WWW nwww = null;
	public static bool nwww_done = false;

	public static string news_file_url = "http://moregames.example/release/NewsData.txt";
	
	public static WWW ntwww = null;
	public static bool ntwww_done = true;

	public static string news_texture_url = "http://moregames.example/release/NewsImage.png";

	public static bool news_ready = false;
	public static int news_id = -1;
	public static int news_version = -1;
	public static int NEWS_CUR_VERSION = -1;

	public static Texture2D news_texture = null;

	public static string news_link_ios;
	public static string news_link_google;
	public static string news_link_amazon;
	public static string news_link_wp8;

	/// <summary>
	/// The first line of a news file only has to contain this marker, not equal it.
	/// </summary>
	public static string KEY_NEWS = "RGNW";

	public static int attempts = 0;

	/// <summary>
	/// Expects a header line, the version, the id, then the iOS, Google, Amazon and WP8 links; too
	/// few lines or a non-numeric version or id throws and returns false.
	/// </summary>
	public static bool ReadNewsData(string s) {
		
		// Splitting on CRLF, CR or LF lets files with any line ending parse alike.
		string[] lines = Regex.Split(s, "\r\n|\r|\n");
		
		if (lines.Length > 0) {

			if (lines[0].Contains(KEY_NEWS)) {
				
				try {

					news_version = Int32.Parse(lines[1]);
					news_id = Int32.Parse(lines[2]);

					news_link_ios = lines[3];
						if (news_link_ios.Length < 10) { news_link_ios = string.Empty; }
					news_link_google = lines[4];
						if (news_link_google.Length < 10) { news_link_google = string.Empty; }
					news_link_amazon = lines[5];
						if (news_link_amazon.Length < 10) { news_link_amazon = string.Empty; }
					news_link_wp8 = lines[6];
						if (news_link_wp8.Length < 10) { news_link_wp8 = string.Empty; }

					Debug.Log("News -- Platform: " + GameServices.platform.ToString() + " / " + GetNewsLink() );
					if (GetNewsLink() == string.Empty) {
						Debug.Log("Blank news link, ignoring.  Version: " + news_version.ToString() + " ID: " + news_id.ToString());
						// With no link for this platform the version is pinned to the acknowledged
						// one, so this news never counts as newer, yet the method still returns
						// true.
						news_version = NEWS_CUR_VERSION;
					}

					return true;
					
				}
				catch {
					Debug.Log("Failed to read News Data");
				}
				
			}
			else {
				Debug.Log("News data had invalid header");
			}
		}
		else {
			Debug.Log("News data is blank?");
		}
		
		return false;
	}

	public static void MaybeShowNews(int min_attempt = 2) {
		
	}

	public static void SetNewsUsed() {
		news_ready = false;
		// Max keeps the acknowledged version from dropping: with NEWS_CUR_VERSION 5 and
		// news_version 3 it stays 5.
		NEWS_CUR_VERSION = Mathf.Max( news_version, NEWS_CUR_VERSION );

		SaveStatusData();
	}

	public static void SetMoreGamesUsed() {
		// GetGameIsNew tests release_num > MORE_CUR_VERSION, so every listed game now reads as not
		// new until an entry with a higher release_num arrives.
		MORE_CUR_VERSION = MaxMoreGameVersion();
		SaveStatusData();
	}

	public static readonly string status_filename = Application.persistentDataPath + "/StatusData.txt";
	public static string KEY_STATUS = "RGSD";

	public static void LoadStatusData() {
		
		if (File.Exists(status_filename)) {
			
			StreamReader reader = new StreamReader(status_filename);
			string all_text = reader.ReadToEnd();
			reader.Close();
			
			string[] lines = Regex.Split(all_text, "\r\n|\r|\n");
			
			// The layout matches SaveStatusData: a line containing KEY_STATUS, then
			// MORE_CUR_VERSION, then NEWS_CUR_VERSION; if only the second number fails to parse,
			// the first is kept.
			if (lines.Length > 0 && lines[0].Contains(KEY_STATUS) ) {
				
				try {
			
					MORE_CUR_VERSION = Int32.Parse(lines[1]);
					NEWS_CUR_VERSION = Int32.Parse(lines[2]);
				}
				catch {
					Debug.Log("Failed to read Status Data");
				}
			}
		}
		
	}
	
	public static void SaveStatusData() {
		
		// Overwrites the whole file; lines end in a bare LF, which the split in LoadStatusData
		// accepts.
		StreamWriter writer = new StreamWriter(status_filename);
		
		// Add key to file.
		string s = KEY_STATUS + "\n";

		s = s + MORE_CUR_VERSION.ToString() + "\n";
		s = s + NEWS_CUR_VERSION.ToString() + "\n";

		// Write out to file.
		writer.Write(s);
		writer.Close();

	}

	// Local backup file

	public static readonly string backup_filename = Application.persistentDataPath + "/MoreGamesData.txt";

	public static string KEY_RELEASE_INFO = "RGRI";
	
	/// <summary>
	/// Tries the last good download saved by WriteGameData, then the list bundled in Resources; a
	/// saved file that fails to parse falls through to the bundled one.
	/// </summary>
	public static void LoadBackupData() {
		
		if (File.Exists(backup_filename)) {
			
			Debug.Log("MoreGames loading local data");

			StreamReader reader = new StreamReader(backup_filename);
			string all_text = reader.ReadToEnd();
			reader.Close();
			
			if (ReadGameData(all_text)) { 
				return;
			}
		}

		// Read from Resources

		Debug.Log("MoreGames loading default resources data");
		
		TextAsset ta = (TextAsset) Resources.Load("MoreGamesData", typeof(TextAsset));
		if (ta == null) { 
			Debug.Log("MoreGamesData not found in Resources");
			return;
		}
		if (ReadGameData(ta.text) ) {
			return;
		}
		
		Debug.Log("Failed to read any MoreGamesData");
	}

	public static void WriteGameData(string s) {
		StreamWriter writer = new StreamWriter(backup_filename);
		writer.Write(s);
		writer.Close();
	}

	//
	//	Read game data as string
	//

	public static bool ReadGameData(string s) {

		string[] lines = Regex.Split(s, "\r\n|\r|\n");
		
		if (lines.Length > 0) {
			
			if (lines[0].Contains(KEY_RELEASE_INFO)) {
				
				try {

					num_games_in_list = Int32.Parse(lines[1]);

					Debug.Log("MoreGames - Games: " + num_games_in_list.ToString() );

					// A negative count makes array creation throw and too few lines throw on
					// indexing; both land in the catch below and return false.
					games = new GameInfo[num_games_in_list];
					id_ref = new int[num_games_in_list];

					int line_num = 2;

					for (int i=0; i<num_games_in_list; i++) {
						games[i] = new GameInfo();
						games[i].id = Int32.Parse(lines[line_num]); line_num++;
						games[i].release_num = Int32.Parse(lines[line_num]); line_num++;
						games[i].name = lines[line_num]; line_num++;
						games[i].genre = lines[line_num]; line_num++;
						games[i].desc1 = lines[line_num]; line_num++;
						games[i].desc2 = lines[line_num]; line_num++;

						games[i].link_ios = lines[line_num]; 
						if (games[i].link_ios.Length < 10) { games[i].link_ios = string.Empty; }
						line_num++;

						games[i].link_google = lines[line_num]; 
						if (games[i].link_google.Length < 10) { games[i].link_google = string.Empty; }
						line_num++;

						games[i].link_amazon = lines[line_num]; 
						if (games[i].link_amazon.Length < 10) { games[i].link_amazon = string.Empty; }
						line_num++;

						games[i].link_wp8 = lines[line_num]; 
						if (games[i].link_wp8.Length < 10) { games[i].link_wp8 = string.Empty; }
						line_num++;
					}

					// Display slots depend on THIS_GAME_ID and the platform, so both must be set
					// before a list is parsed.
					UpdateIDRefs();
				}
				catch {
					Debug.Log("MoreGames file reading exception");
					return false;
				}
				
			} // Properly formatted?
			else {
				Debug.Log("MoreGames - Format not correct: |" + lines[0] + "|");
				return false;
			}
		} // Lines non-zero
		else {
			Debug.Log("MoreGames - Blank file?");
			return false;
		}
		
		return true;
	}
	
	/// <summary>
	/// Appends, in file order, each entry that is not this game and has a platform link of 10 or
	/// more characters. Example: ids 7, 3, 9 with THIS_GAME_ID 3 and no link for 9 give id_ref
	/// starting [0] and NUM_GAMES 1.
	/// </summary>
	public static void UpdateIDRefs() {
		
		int adder = 0;
		
		for (int i=0; i<num_games_in_list; i++) {
			
			string link_string = GetGameLinkRaw(i);

			// Add link if ID of the game doesn't match THIS_GAME_ID

			if (games[i].id != THIS_GAME_ID && link_string.Length >= 10) {
				id_ref[adder] = i;
				Debug.Log("Game list: " + games[i].name + " - Link: [" + link_string + "]");
				adder++;
			}
		}
		
		NUM_GAMES = adder;
	}
	
	/// <summary>
	/// Slots at or past NUM_GAMES are placeholders, and the getters below return filler text there:
	/// with NUM_GAMES 2, slot 2 is coming soon. idx must not be negative.
	/// </summary>
	public static bool GetIsComingSoon(int idx) {
		if (NUM_GAMES > idx) { return false; }
		return true;
	}

	public static string GetGameName(int idx) {
		if (NUM_GAMES > idx) { return games[id_ref[idx]].name; }
		return "Coming Soon";
	}

	public static string GetGameGenre(int idx) {
		if (NUM_GAMES > idx) { return games[id_ref[idx]].genre; }
		return string.Empty;
	}

	public static string GetGameDesc1(int idx) {
		if (NUM_GAMES > idx) { return games[id_ref[idx]].desc1; }
		return "More games on the way";
	}

	public static string GetGameDesc2(int idx) {
		if (NUM_GAMES > idx) { return games[id_ref[idx]].desc2; }
		return "Check back soon!";
	}

	public static bool NewGameExists(int num_to_check = 4) {
		for (int i=0; i<num_to_check; i++) {
			if (GetGameIsNew(i) ) { return true; }
		}
		return false;
	}

	/// <summary>
	/// Highest release_num among displayed games, never below 0, and 0 when none are displayed.
	/// </summary>
	public static int MaxMoreGameVersion() {

		int max_game = 0;
		for (int i=0; i<NUM_GAMES; i++) {
			if (NUM_GAMES > i) { max_game = Mathf.Max( max_game, games[id_ref[i]].release_num ); }
		}

		return max_game;
	}

	public static bool GetGameIsNew(int idx) {
		if (NUM_GAMES > idx) { return games[id_ref[idx]].release_num > MORE_CUR_VERSION; }
		return false;
	}

	public static void OpenGameLink(int idx) {
		string link_string = GetGameLink(idx);
		if (link_string != string.Empty) {
			Application.OpenURL(link_string);
		}
	}

	/// <summary>
	/// bypass skips the NUM_GAMES check, so idx then only has to fit inside id_ref, whose slots
	/// past NUM_GAMES UpdateIDRefs does not refresh.
	/// </summary>
	public static string GetGameLink(int idx, bool bypass=false) {
		if (NUM_GAMES > idx || bypass == true) { 
			switch (GameServices.platform) {
				case GamePlatform.IOS:
					return games[id_ref[idx]].link_ios;
				case GamePlatform.GOOGLE:
					return games[id_ref[idx]].link_google;
				case GamePlatform.AMAZON:
					return games[id_ref[idx]].link_amazon;
				case GamePlatform.WP8:
					return games[id_ref[idx]].link_wp8;
				default:
					return string.Empty;
			}
		}
		return string.Empty;
	}

	/// <summary>
	/// Takes a raw index into games, not a display slot, because UpdateIDRefs calls it while
	/// building id_ref.
	/// </summary>
	public static string GetGameLinkRaw(int idx) {
		if (idx < num_games_in_list) { 
			switch (GameServices.platform) {
				case GamePlatform.IOS:
					return games[idx].link_ios;
				case GamePlatform.GOOGLE:
					return games[idx].link_google;
				case GamePlatform.AMAZON:
					return games[idx].link_amazon;
				case GamePlatform.WP8:
					return games[idx].link_wp8;
				default:
					return string.Empty;
			}
		}
		return string.Empty;
	}

	public static void OpenNewsLink() {
		string link_string = GetNewsLink();
		if (link_string != string.Empty) {
			Application.OpenURL(link_string);
		}
	}

	public static string GetNewsLink() {
		switch (GameServices.platform) {
			case GamePlatform.IOS:
				return news_link_ios;
			case GamePlatform.GOOGLE:
				return news_link_google;
			case GamePlatform.AMAZON:
				return news_link_amazon;
			case GamePlatform.WP8:
				return news_link_wp8;
			default:
				return string.Empty;
		}
	}

	public static void OpenAllGames() {
		GameServices.OpenDeveloperList();
	}

}

}

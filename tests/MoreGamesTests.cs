using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using InControl;
using Ralvelia;
using UnityEngine;
using Xunit;

public class MoreGamesTests
{
	const string LIST = "RGRI\n2\n"
		+ "100\n1\nFirst Game\nArcade\nLine one\nLine two\nhttps://example.test/first/ios\nhttps://example.test/first/android\nhttps://example.test/first/amazon\nhttps://example.test/first/wp8\n"
		+ "101\n1\nSecond Game\nPuzzle\nLine one\nLine two\nhttps://example.test/second/ios\nhttps://example.test/second/android\nhttps://example.test/second/amazon\nhttps://example.test/second/wp8\n";

	/// <summary>Starts the game and waits until it has settled its game list.</summary>
	static TestGame Start(bool fresh, string url = null)
	{
		TestGame t = new TestGame(fresh, url);
		// The give-up clock is a static the real game counts once per process (set only after
		// the host has set the data folder, which fixes the game's file names at first use).
		MoreGames.check_time = 0f;
		// Frames here run faster than the wall clock the give-up time is meant for.
		SpinWait.SpinUntil(() => MoreGames.www.isDone, 10000);
		t.Until(() => MoreGames.www_done);
		return t;
	}

	[Fact]
	public void TheListIsDownloadedSavedAndAChosenGameOpensItsLink()
	{
		TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
		probe.Start();
		int port = ((IPEndPoint)probe.LocalEndpoint).Port;
		probe.Stop();
		HttpListener server = new HttpListener();
		server.Prefixes.Add("http://127.0.0.1:" + port + "/");
		server.Start();
		Task.Run(() =>
		{
			byte[] body = Encoding.UTF8.GetBytes(LIST);
			while (server.IsListening)
			{
				try
				{
					HttpListenerContext c = server.GetContext();
					c.Response.OutputStream.Write(body, 0, body.Length);
					c.Response.Close();
				}
				catch (HttpListenerException) { return; }
			}
		});
		try
		{
			TestGame t = Start(true, "http://127.0.0.1:" + port + "/MoreGamesData.txt");
			Assert.Equal("First Game", MoreGames.GetGameName(0));
			Assert.Equal(LIST, File.ReadAllText(MoreGames.backup_filename));

			t.Until(() => t.game.game_state == GameState.GS_MAIN_MENU && t.game.sub_state == 1);
			t.Frames(30, KeyCode.Space);
			for (int i = 0; i < 5; i++) { t.Pad(InputControlType.DPadDown); }
			t.Pad(InputControlType.Action1);
			t.Until(() => t.game.game_state == GameState.GS_MORE_GAMES && t.game.sub_state == 1);
			Assert.True(t.game.ui_front.TypeExists(UIElementType.MORE_GAMES_MENU));
			t.Frames(30);
			t.Pad(InputControlType.DPadDown);
			t.Pad(InputControlType.Action1);
			Assert.Equal(new[] { "https://example.test/second/android" }, Application.opened_urls);
		}
		finally
		{
			server.Stop();
		}
	}

	[Fact]
	public void WithoutTheServerTheSavedCopyIsReadUnlessItIsBadThenTheShippedOne()
	{
		// Nothing answers at the default address; the saved copy an earlier download left is read.
		Start(true);
		File.WriteAllText(MoreGames.backup_filename, LIST);
		Start(false);
		Assert.Equal("Second Game", MoreGames.GetGameName(1));

		File.WriteAllText(MoreGames.backup_filename, LIST.Replace("RGRI", "XXXX"));
		Start(false);
		Assert.Equal("Sample Racer", MoreGames.GetGameName(1));
		// The shipped list has three games; the fourth slot is a placeholder.
		Assert.Equal("Coming Soon", MoreGames.GetGameName(3));
	}
}

// Friend ranking against the server stand-in (a child process), blitz mode, the parser, the log mirror.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using UnityEngine;
using Xunit;
using Debug = UnityEngine.Debug;

public class RankingTests : GameTest {
	/// <summary>
	/// Set by Options before the base constructor builds the scene, and later passed to the server
	/// process.
	/// </summary>
	static int port;
	/// <summary>
	/// Static so Options can name it before any instance exists. Each test writes its own content.
	/// </summary>
	static readonly string account = Path.GetTempFileName();
	Process server;
	RankingData rd => RankingData._instance;
	static string Panel => UIPanelManager.instance.CurrentPanel;
	
	static SceneOptions Options() {
		// Port 0 lets the system pick a free port. The listener stops so the server can bind it.
		TcpListener l = new TcpListener(IPAddress.Loopback, 0);
		l.Start();
		port = ((IPEndPoint)l.LocalEndpoint).Port;
		l.Stop();
		return new SceneOptions { rankingServer = "127.0.0.1:" + port, facebookAccount = account };
	}
	
	/// <summary>
	/// Options runs first so the scene gets the port. The login is reset and the account file
	/// deleted, so Facebook has no account until a test writes one.
	/// </summary>
	public RankingTests() : base(Options()) {
		Facebook_IOS.OnDidNotLogIn();
		File.Delete(account);
	}
	
	public override void Dispose() {
		rd.End();
		File.Delete(account);
		// Kill(true) ends the whole process tree. The wait is capped at three seconds.
		if (server != null) { server.Kill(true); server.WaitForExit(3000); }
		base.Dispose();
	}
	
	// Built beside the tests, in their configuration.
	void StartServer() {
		// The last folder of the base directory is the target framework and its parent the
		// configuration. Four levels up, the server is found under the same pair.
		DirectoryInfo tfm = new DirectoryInfo(AppContext.BaseDirectory.TrimEnd('/'));
		string dll = Path.Combine(tfm.Parent.Parent.Parent.Parent.FullName, "stubs/RankingServer/bin", tfm.Parent.Name, tfm.Name, "RankingServer.dll");
		server = Process.Start(new ProcessStartInfo(Environment.GetEnvironmentVariable("DOTNET_HOST_PATH") ?? "dotnet", dll + " 127.0.0.1:" + port) { RedirectStandardOutput = true });
		// The server's first output line marks it ready. The test fails if none comes within ten
		// seconds.
		Assert.True(server.StandardOutput.ReadLineAsync().Wait(10000));
	}
	
	static bool Until(Func<bool> cond, int ms = 5000) {
		Stopwatch sw = Stopwatch.StartNew();
		// Frames run between checks, so the game can act on replies. The result is tested once
		// more, so a condition met at the deadline still counts.
		while (!cond() && sw.ElapsedMilliseconds < ms) { Host.Frame(); Thread.Sleep(5); }
		return cond();
	}
	
	static void Account(string me, params object[] friends) {
		File.WriteAllText(account, "{\"me\":{\"id\":\"" + me + "\"},\"friends\":{\"data\":["
			+ string.Join(",", friends.Select(f => "{\"id\":" + (f is string ? "\"" + f + "\"" : f) + "}")) + "]}}");
	}
	
	static void Send(string method) { Host.UnitySendMessage("RankingPanel", method, ""); Host.Frame(); }
	
	void ShowRanking(Action open) {
		open();
		Assert.Equal("LoadingPanel", Panel);
		// The panel is LoadingPanel at once and RankingPanel once the server answers.
		Assert.True(Until(() => Panel == "RankingPanel"));
	}
	
	/// <summary>
	/// Only to the minute, so the refresh time is matched against a value before and after the
	/// refresh.
	/// </summary>
	static string Now() => DateTime.UtcNow.ToString("yyyy-MM-dd HH:mm") + " UTC";
	
	//-----------------------------------------------------------------
	[Fact]
	public void RankingFromTheMainMenuFollowsFacebookAndGoesBack() {
		StartServer();
		Account("200", "100");
		PlayerPrefs.SetInt("BlitzMode/LastScore", 7);
		ShowRanking(() => Tap(90, 260));
		// The game scripts are inactive while the ranking shows, and active again after Back.
		Assert.False(GameScene.scripts.active);
		Assert.Equal("1. Me 7\n", rd._rankListText.Text);
		
		// A non-string id is dropped; friends the server lacks are added.
		Account("100", "200", 400, "300");
		PlayerPrefs.SetInt("BlitzMode/LastScore", 9);
		string before = Now();
		ShowRanking(() => Send("RankingPanel_OnRefreshButtonTab"));
		// 400 is dropped, leaving the string ids 200 and 300.
		Assert.Equal(new List<long> { 200, 300 }, Field<List<long>>(rd, "_fbFriendIDs"));
		// Friend 200 ranks with the score 7 it sent as "me" before.
		Assert.Equal("1. Me 9\n2. 200 7\n", rd._rankListText.Text);
		Assert.Contains(rd._refreshTimeText.Text, new[] { before, Now() });
		
		// Those Facebook lacks are removed.
		Account("100", "300", "500");
		ShowRanking(() => Send("RankingPanel_OnRefreshButtonTab"));
		Assert.Equal(new List<long> { 200, 300 }, Field<List<long>>(rd, "_rsFriendIDs"));
		Assert.Equal("1. Me 9\n", rd._rankListText.Text);
		
		Send("RankingPanel_OnBackButtonTab");
		Assert.IsType<MainMenuGUI>(ui.CurrentGUIScene);
		Assert.True(GameScene.scripts.active);
		Assert.Equal("OVS_MainMenu EmptyPanel", OverlayState() + " " + Panel);
	}
	
	[Fact]
	public void FailuresAndLoadingBackEndTheFlow() {
		Tap(90, 260);
		Host.Frames(3);
		// With no account file, login fails within three frames.
		Assert.Equal("Login failed!", rd._messageText.Text);
		Send("LoadingPanel_OnBackButtonTab");
		
		Account("100");
		Tap(90, 260);
		// With an account but no server, the connection fails and no socket is kept.
		Assert.True(Until(() => rd._messageText.Text == "Could not connect to the ranking server"));
		Assert.Null(Field<RankingSocket>(rd, "_socket"));
		Send("LoadingPanel_OnBackButtonTab");
		
		// Back while Facebook still answers: no socket follows.
		Tap(90, 260);
		Send("LoadingPanel_OnBackButtonTab");
		// Until returns false here: for a full second no socket appears and the message stays
		// "Loading...".
		Assert.False(Until(() => Field<RankingSocket>(rd, "_socket") != null || rd._messageText.Text != "Loading...", 1000));
		Assert.IsType<MainMenuGUI>(ui.CurrentGUIScene);
		Assert.Equal("EmptyPanel", Panel);
	}
	
	//-----------------------------------------------------------------
	[Fact]
	public void ChallengePlaysBlitzThenRankRetryAndMenu() {
		StartServer();
		Account("100");
		gm.blitzTime = 5f;
		ShowRanking(() => Tap(90, 260));
		Send("RankingPanel_OnChallengeButtonTab");
		Tap(82, 118);
		Tap(154, 184);
		Tap(240, 120);
		Host.Frames(3);
		TextMesh time = ui._blitzTimeObj.GetComponent<TextMesh>(), board = ui._blitzGemboardObj.GetComponent<TextMesh>();
		// The timer starts at blitzTime, and the gem board at 0.
		Assert.Equal("5 0", time.text + " " + board.text);
		
		// Kills at the player drop gems and buff items only; each gem taken is a point.
		EnemyManager em = EnemyManager.instance;
		for (int i = 0; i < 10; i++) em.Spawn(em.enemyPrefabs[0], -6f).Damage(1000f);
		int[] types = Host.objects.Select(o => o.GetComponent<Item>()).Where(it => it).Select(it => it.itemType).ToArray();
		int gems = types.Count(t => t == 7);
		// Gems are mapped to 1 so the other item types are checked against 1 to 4.
		Assert.All(types, t => Assert.InRange(t == 7 ? 1 : t, 1, 4));
		Assert.Contains(types, t => t != 7);
		Host.Frames(3);
		Assert.Equal(gems + "", board.text);
		
		Assert.True(Until(() => gm.GetCurState() == GameState.TIME_UP));
		// Time-up stores the gem count as the last score.
		Assert.Equal(gems, PlayerPrefs.GetInt("BlitzMode/LastScore"));
		Assert.Equal("0", time.text);
		ShowRanking(() => Tap(240, 236));
		Assert.Equal("1. Me " + gems + "\n", rd._rankListText.Text);
		Send("RankingPanel_OnBackButtonTab");
		Assert.IsType<InGameMenuGUI>(ui.CurrentGUIScene);
		// Challenge from there, then back on the save slots, returns to that menu.
		ShowRanking(() => Tap(240, 236));
		Send("RankingPanel_OnChallengeButtonTab");
		Tap(48, 296);
		Assert.IsType<InGameMenuGUI>(ui.CurrentGUIScene);
		
		// This tap starts the challenge again with the timer and board reset.
		Tap(360, 236);
		Host.Frame();
		Assert.Equal("5 0", time.text + " " + board.text);
		Assert.True(Until(() => gm.GetCurState() == GameState.TIME_UP));
		// This tap goes to the main menu and hides the blitz timer.
		Tap(120, 236);
		Assert.IsType<MainMenuGUI>(ui.CurrentGUIScene);
		Assert.False(ui._blitzTimeObj.active);
	}
	
	//-----------------------------------------------------------------
	class ParseSocket : RankingSocket {
		/// <summary>
		/// Fed bytes go straight into the received buffer, and asyncParse reads them as if they
		/// came from the network.
		/// </summary>
		public ParseSocket() : base("h:1") { }
		public int Pending => _receivedLen;
		public void Feed(IEnumerable<byte> data) {
			foreach (byte b in data) _received[_receivedLen++] = b;
			asyncParse();
		}
	}
	
	static byte[] Packet(int command, Action<BinaryWriter> body, int length = 0) {
		MemoryStream ms = new MemoryStream();
		BinaryWriter w = new BinaryWriter(ms);
		// BinaryWriter is little-endian, so command << 16 puts the command in bytes 2-3. Bytes 0-1
		// are then overwritten with the length. Packet(2, one sbyte 1) gives 05 00 02 00 01.
		w.Write(command << 16);
		body(w);
		byte[] p = ms.ToArray();
		BitConverter.GetBytes((ushort)(length > 0 ? length : p.Length)).CopyTo(p, 0);
		return p;
	}
	
	[Fact]
	public void ParserJoinsSplitsSkipsAndRefuses() {
		ParseSocket s = new ParseSocket();
		// The three packets arrive in one feed. Command 99 is logged as invalid and skipped, and
		// the friend list after it is still read.
		s.Feed(Packet(2, w => w.Write((sbyte)1)).Concat(Packet(99, w => w.Write(7)))
			.Concat(Packet(4, w => { w.Write((sbyte)1); w.Write((short)2); w.Write(200L); w.Write(300L); })));
		Assert.Contains("Error: Invalid ProtocolCommand", Host.logs);
		Assert.Equal(RankingSocket.Mode.ACK_FRIEND_LIST, s.mode);
		Assert.Equal(new List<long> { 200, 300 }, Field<List<long>>(rd, "_rsFriendIDs"));
		
		byte[] rank = Packet(8, w => { w.Write((sbyte)1); w.Write(2); w.Write(9); w.Write((short)1); w.Write((short)2); w.Write(100L); w.Write(9); w.Write(0); w.Write(0); w.Write(0); });
		s.Feed(rank.Take(10));
		// A 10-byte piece is too short to parse, so it is kept whole until the rest arrives.
		Assert.Equal(10, s.Pending);
		s.Feed(rank.Skip(10));
		Assert.Equal(0, s.Pending);
		Assert.Equal(100L, rd._facebookScoreInfos.Single()._facebookId);
		
		// A friend update sent as two packets is acknowledged by the second reply only.
		s.Send_FRS_CS_UPDATE_FRIEND_INFO(new List<long> { 1 }, new List<long> { 2 });
		s.Feed(Packet(6, w => { }));
		Assert.Equal(RankingSocket.Mode.REQ_UPDATE_FRIEND_INFO, s.mode);
		s.Feed(Packet(6, w => { }));
		Assert.Equal(RankingSocket.Mode.ACK_UPDATE_FRIEND_INFO, s.mode);
		
		// A declared length of 3, shorter than the four-byte header, and one of 20000 are both
		// refused with an exception.
		Assert.Throws<Exception>(() => new ParseSocket().Feed(Packet(2, w => { }, 3)));
		Assert.Throws<Exception>(() => new ParseSocket().Feed(Packet(2, w => w.Write((sbyte)1), 20000)));
	}
	
	[Fact]
	public void LogMirrorShowsLastLinesInColours() {
		for (int i = 0; i < 9; i++) Debug.Log("line " + i);
		Debug.LogWarning("careful");
		Debug.LogError("two\nlines");
		Assert.Equal(string.Concat(Enumerable.Range(2, 7).Select(i => "[#FF0000FF]Log-line " + i + "\r\n"))
			+ "[#0000FF80]Warning-careful\r\n[#FF0000FF]Error-two\r\n[#FF0000FF]lines\r\n",
			GameObject.Find("LogGUIText").GetComponent<SpriteText>().Text);
	}
}

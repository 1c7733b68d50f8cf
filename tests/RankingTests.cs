// Friend ranking against the server stand-in (a child process on a free port), the Facebook
// callbacks, blitz mode, RankingSocket's parser and the log mirror.
using System;
using System.Collections.Generic;
using Process = System.Diagnostics.Process;
using ProcessStartInfo = System.Diagnostics.ProcessStartInfo;
using Stopwatch = System.Diagnostics.Stopwatch;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using UnityEngine;
using Xunit;

public class RankingTests : GameTest {
	static int port;
	static readonly string account = Path.GetTempFileName();
	Process server;
	readonly List<string> serverLog = new List<string>();
	RankingData rd => RankingData._instance;
	static string Panel => UIPanelManager.instance.CurrentPanel;
	
	static SceneOptions Options() {
		TcpListener l = new TcpListener(IPAddress.Loopback, 0);
		l.Start();
		port = ((IPEndPoint)l.LocalEndpoint).Port;
		l.Stop();
		return new SceneOptions { rankingServer = "127.0.0.1:" + port, facebookAccount = account };
	}
	
	public RankingTests() : base(Options()) {
		Facebook_IOS.OnDidNotLogIn();
		File.Delete(account);
	}
	
	public override void Dispose() {
		rd.End();
		if (server != null) { server.Kill(true); server.WaitForExit(3000); }
		base.Dispose();
	}
	
	// The server built beside this test assembly (same configuration), started on the free port.
	void StartServer() {
		DirectoryInfo tfm = new DirectoryInfo(AppContext.BaseDirectory.TrimEnd('/'));
		string dll = Path.Combine(tfm.Parent.Parent.Parent.Parent.FullName, "stubs/RankingServer/bin", tfm.Parent.Name, tfm.Name, "RankingServer.dll");
		server = Process.Start(new ProcessStartInfo(Environment.GetEnvironmentVariable("DOTNET_HOST_PATH") ?? "dotnet", dll + " 127.0.0.1:" + port) { RedirectStandardOutput = true });
		server.OutputDataReceived += (s, e) => { lock (serverLog) if (e.Data != null) serverLog.Add(e.Data); };
		server.BeginOutputReadLine();
		Assert.True(SpinWait.SpinUntil(() => { lock (serverLog) return serverLog.Count > 0; }, 10000));
	}
	
	// Frames until cond holds, for at most ms of real time.
	static bool Until(Func<bool> cond, int ms = 5000) {
		Stopwatch sw = Stopwatch.StartNew();
		while (!cond() && sw.ElapsedMilliseconds < ms) { Host.Frame(); Thread.Sleep(5); }
		return cond();
	}
	
	static void Account(string me, params object[] friends) {
		File.WriteAllText(account, "{\"me\": {\"id\": \"" + me + "\"}, \"friends\": {\"data\": ["
			+ string.Join(",", friends.Select(f => "{\"id\": " + (f is string ? "\"" + f + "\"" : f) + "}")) + "]}}");
	}
	
	static void Send(string method) {
		Host.UnitySendMessage("RankingPanel", method, "");
		Host.Frame();
	}
	
	void ShowRanking(Action open) {
		open();
		Assert.Equal("LoadingPanel", Panel);
		Assert.True(Until(() => Panel == "RankingPanel"));
	}
	
	static string Now() { return DateTime.UtcNow.ToString("yyyy-MM-dd HH:mm") + " UTC"; }
	
	//-----------------------------------------------------------------
	[Fact]
	public void RankingFromTheMainMenuShowsMeAndFriendsInRankOrderAndBackReturns() {
		StartServer();
		Account("200", "100");
		PlayerPrefs.SetInt("BlitzMode/LastScore", 7);
		ShowRanking(() => Tap(90, 260));
		Assert.False(GameScene.scripts.active);
		Assert.Equal("1. Me 7\n", rd._rankListText.Text);
		
		Account("100", "200", "300");
		PlayerPrefs.SetInt("BlitzMode/LastScore", 9);
		string before = Now();
		ShowRanking(() => Send("RankingPanel_OnRefreshButtonTab"));
		Assert.Equal("1. Me 9\n2. 200 7\n", rd._rankListText.Text);
		Assert.Contains(rd._refreshTimeText.Text, new[] { before, Now() });
		lock (serverLog) Assert.Contains(serverLog, l => l.Contains("CONNECT udid=" + iPhoneSettings.uniqueIdentifier + " device=SHW-M110S"));
		
		Send("RankingPanel_OnBackButtonTab");
		Assert.IsType<MainMenuGUI>(ui.CurrentGUIScene);
		Assert.True(GameScene.scripts.active);
		Assert.Equal("OVS_MainMenu", OverlayState());
		Assert.Equal("EmptyPanel", Panel);
	}
	
	[Fact]
	public void ServerFriendsFollowFacebookAndANonStringIdIsDropped() {
		StartServer();
		Account("100", "200", 400, "300");
		ShowRanking(() => Tap(90, 260));
		Assert.Equal(new List<long> { 200, 300 }, Field<List<long>>(rd, "_fbFriendIDs"));
		Assert.Empty(Field<List<long>>(rd, "_rsFriendIDs"));
		Account("100", "300", "500");
		ShowRanking(() => Send("RankingPanel_OnRefreshButtonTab"));
		Assert.Equal(new List<long> { 200, 300 }, Field<List<long>>(rd, "_rsFriendIDs"));
		ShowRanking(() => Send("RankingPanel_OnRefreshButtonTab"));
		Assert.Equal(new List<long> { 300, 500 }, Field<List<long>>(rd, "_rsFriendIDs"));
	}
	
	[Fact]
	public void NoAccountOrNoServerIsShownAndEndsTheFlow() {
		Tap(90, 260);
		Host.Frames(3);
		Assert.Equal("Login failed!", rd._messageText.Text);
		Send("LoadingPanel_OnBackButtonTab");
		Assert.IsType<MainMenuGUI>(ui.CurrentGUIScene);
		
		Account("100");
		Tap(90, 260);
		Assert.True(Until(() => rd._messageText.Text == "Could not connect to the ranking server"));
		Assert.Equal("LoadingPanel", Panel);
		Assert.Null(Field<RankingSocket>(rd, "_socket"));
	}
	
	[Fact]
	public void LoadingPanelBackCancelsTheFlow() {
		StartServer();
		Account("100");
		Tap(90, 260);
		Send("LoadingPanel_OnBackButtonTab");
		Assert.False(Until(() => Panel != "EmptyPanel" || Field<RankingSocket>(rd, "_socket") != null || serverLog.Count > 1, 1000));
		Assert.IsType<MainMenuGUI>(ui.CurrentGUIScene);
	}
	
	//-----------------------------------------------------------------
	void StartBlitz() {
		Send("RankingPanel_OnChallengeButtonTab");
		Assert.IsType<SaveSlotGUI>(ui.CurrentGUIScene);
		Tap(82, 118);
		Tap(154, 184);
		Tap(240, 120);
		Host.Frames(3);
		Assert.Equal(GameMode.BLITZ, gm.GetGameMode().GetGameModeID());
		Assert.Equal(GameState.PLAY, gm.GetCurState());
		Assert.Equal(gm.blitzTime + "", ui._blitzTimeObj.GetComponent<TextMesh>().text);
		Assert.Equal("0", ui._blitzGemboardObj.GetComponent<TextMesh>().text);
	}
	
	[Fact]
	public void ChallengePlaysABlitzGameThenRanksAndRetriesIt() {
		StartServer();
		Account("100");
		gm.blitzTime = 5f;
		ShowRanking(() => Tap(90, 260));
		StartBlitz();
		
		// Kills at the player drop gems and buff items only; each gem taken is a point.
		for (int i = 0; i < 10; i++)
			EnemyManager.instance.Spawn(EnemyManager.instance.enemyPrefabs[0], PlayerChar.instance.GetTransform().position.x).Damage(1000f);
		int[] types = Host.objects.Select(o => o.GetComponent<Item>()).Where(it => it != null).Select(it => it.GetItemType()).ToArray();
		int gems = types.Count(t => t == 7);
		Assert.All(types, t => Assert.True(t == 7 || (t >= 1 && t <= 4)));
		Assert.Contains(types, t => t != 7);
		Host.Frames(3);
		Assert.Equal(gems, gm.GetBlitzScore());
		Assert.Equal(gems + "", ui._blitzGemboardObj.GetComponent<TextMesh>().text);
		
		Assert.True(Until(() => gm.GetCurState() == GameState.TIME_UP));
		Assert.Equal(gems, PlayerPrefs.GetInt("BlitzMode/LastScore"));
		Assert.Equal("0", ui._blitzTimeObj.GetComponent<TextMesh>().text);
		Assert.IsType<InGameMenuGUI>(ui.CurrentGUIScene);
		
		ShowRanking(() => Tap(240, 236));
		Assert.Equal("1. Me " + gems + "\n", rd._rankListText.Text);
		Send("RankingPanel_OnBackButtonTab");
		Assert.IsType<InGameMenuGUI>(ui.CurrentGUIScene);
		
		Tap(360, 236);
		Host.Frame();
		Assert.IsType<InGameGUI>(ui.CurrentGUIScene);
		Assert.Equal(GameState.PLAY, gm.GetCurState());
		Assert.Equal(0, gm.GetBlitzScore());
		Assert.Equal("5", ui._blitzTimeObj.GetComponent<TextMesh>().text);
	}
	
	[Fact]
	public void TimeUpMenuButtonGoesToTheMainMenu() {
		gm.blitzTime = 1f;
		StartBlitz();
		Host.Frames(40);
		Tap(120, 236);
		Assert.IsType<MainMenuGUI>(ui.CurrentGUIScene);
		Assert.Equal(GameState.MAIN_MENU, gm.GetCurState());
		Assert.False(ui._blitzTimeObj.active);
		Assert.Equal(1f, Time.timeScale);
	}
	
	//-----------------------------------------------------------------
	class ParseSocket : RankingSocket {
		public ParseSocket() : base("127.0.0.1:1") { }
		public int Pending => _receivedLen;
		public void Feed(IEnumerable<byte> data) {
			foreach (byte b in data) _received[_receivedLen++] = b;
			asyncParse();
		}
	}
	
	static byte[] Packet(int command, Action<BinaryWriter> body, int length = 0) {
		MemoryStream ms = new MemoryStream();
		BinaryWriter w = new BinaryWriter(ms);
		w.Write((short)0);
		w.Write((short)command);
		body(w);
		byte[] p = ms.ToArray();
		BitConverter.GetBytes((ushort)(length > 0 ? length : p.Length)).CopyTo(p, 0);
		return p;
	}
	
	[Fact]
	public void ParserTakesSeveralPacketsSplitPacketsSkipsUnknownAndRefusesBadLengths() {
		ParseSocket s = new ParseSocket();
		s.Feed(Packet(2, w => w.Write((sbyte)1)).Concat(Packet(99, w => w.Write(7)))
			.Concat(Packet(4, w => { w.Write((sbyte)1); w.Write((short)2); w.Write(200L); w.Write(300L); })));
		Assert.Contains("Recv_FRS_CS_CONNECT ack=1", Host.logs);
		Assert.Contains("Error: Invalid ProtocolCommand", Host.logs);
		Assert.Equal(RankingSocket.Mode.ACK_FRIEND_LIST, s.mode);
		Assert.Equal(new List<long> { 200, 300 }, Field<List<long>>(rd, "_rsFriendIDs"));
		
		byte[] rank = Packet(8, w => { w.Write((sbyte)1); w.Write(2); w.Write(9); w.Write((short)1); w.Write((short)2); w.Write(100L); w.Write(9); w.Write(0); w.Write(0); w.Write(0); });
		s.Feed(rank.Take(3));
		s.Feed(rank.Skip(3).Take(10));
		Assert.Equal(13, s.Pending);
		Assert.Equal(RankingSocket.Mode.ACK_FRIEND_LIST, s.mode);
		s.Feed(rank.Skip(13));
		Assert.Equal(0, s.Pending);
		Assert.Equal(RankingSocket.Mode.ACK_RANK_FACEBOOK, s.mode);
		Assert.Equal(100L, rd._facebookScoreInfos.Single()._facebookId);
		
		Assert.Throws<Exception>(() => new ParseSocket().Feed(Packet(2, w => { }, 3)));
		Assert.Throws<Exception>(() => new ParseSocket().Feed(Packet(2, w => w.Write((sbyte)1), 20000)));
	}
	
	[Fact]
	public void LogMirrorShowsTheLastLinesInTheirColours() {
		for (int i = 0; i < 9; i++) Debug.Log("line " + i);
		Debug.LogWarning("careful");
		Debug.LogError("two\nlines");
		Assert.Equal(string.Concat(Enumerable.Range(2, 7).Select(i => "[#FF0000FF]Log-line " + i + "\r\n"))
			+ "[#0000FF80]Warning-careful\r\n[#FF0000FF]Error-two\r\n[#FF0000FF]lines\r\n",
			GameObject.Find("LogGUIText").GetComponent<SpriteText>().Text);
	}
}

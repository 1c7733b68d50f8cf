using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Friend ranking on the ranking panel: Facebook sign-in and friends, then the ranking server.
/// The socket's receive thread sets its mode and hands data in here; Update acts on each mode once.
/// </summary>
public class RankingData : MonoBehaviour {
	
	public class FacebookScoreInfo {
		public int _rank;
		public long _facebookId;
		public int _score;
	}
	
	public static RankingData _instance;
	
	// "host:port" of the ranking server; the host sets it from its option.
	public static string serverAddress = "127.0.0.1:9050";
	
	public SpriteText _rankListText;
	public SpriteText _refreshTimeText;
	public SpriteText _messageText;
	
	public long fbMeID;
	public List<FacebookScoreInfo> _facebookScoreInfos = new List<FacebookScoreInfo>();
	
	protected List<long> _fbFriendIDs = new List<long>();
	protected List<long> _rsFriendIDs = new List<long>();
	protected int _rankRefreshTime;
	// Guards what the receive thread hands in.
	protected readonly object _lock = new object();
	
	protected RankingSocket _socket;
	protected RankingSocket.Mode _lastMode;
	// Set from Begin until Facebook answers; End clears it, so answers after a cancel are dropped.
	protected bool _signingIn;
	
	void Awake()
	{
		_instance = this;
	}
	
	//-----------------------------------------------------------------
	public void SetMeID(long id)
	{
		fbMeID = id;
	}
	
	public void SetFbFrindIDs(List<long> ids)
	{
		lock (_lock) {
			_fbFriendIDs = new List<long>(ids);
		}
	}
	
	public void SetRsFrindIDs(List<long> ids)
	{
		lock (_lock) {
			_rsFriendIDs = new List<long>(ids);
		}
	}
	
	public void SetRankRefreshTime(int unixSeconds)
	{
		lock (_lock) {
			_rankRefreshTime = unixSeconds;
		}
	}
	
	//-----------------------------------------------------------------
	public void Begin()
	{
		End();
		UIPanelManager.instance.BringIn("LoadingPanel");
		SetText(_messageText, "Loading...");
		_signingIn = true;
		
		// Either way the answers come back through iOSMessageHandler.
		if (!Facebook_IOS.IsLoggedIn)
			Facebook_IOS.Login();
		else
			Facebook_IOS.RequestMyInfo();
	}
	
	public void OnFacebookSuccess()
	{
		if (!_signingIn)
			return;
		End();
		_lastMode = RankingSocket.Mode.CONNECTING;
		_socket = new RankingSocket(serverAddress);
		_socket.Connect();
	}
	
	public void OnFailed(string message)
	{
		SetText(_messageText, message);
		Debug.Log("RankingData: " + message);
		End();
	}
	
	public void End()
	{
		_signingIn = false;
		if (_socket != null) {
			_socket.Close();
			_socket = null;
		}
	}
	
	//-----------------------------------------------------------------
	void Update()
	{
		if (_socket == null)
			return;
		
		// Modes follow the flow's order; a late repeat of an earlier answer is ignored.
		RankingSocket.Mode mode = _socket.mode;
		if (mode <= _lastMode)
			return;
		_lastMode = mode;
		
		switch (mode) {
		case RankingSocket.Mode.CONNECTED:
			_socket.Send_FRS_CS_FRIEND_LIST();
			break;
		case RankingSocket.Mode.ACK_FRIEND_LIST:
			SendFriendUpdate();
			break;
		case RankingSocket.Mode.ACK_UPDATE_FRIEND_INFO:
			_socket.Send_FRS_CS_RANK_FACEBOOK();
			break;
		case RankingSocket.Mode.ACK_RANK_FACEBOOK:
			End();
			ShowRanking();
			break;
		case RankingSocket.Mode.DISCONNECTED:
			OnFailed("Could not connect to the ranking server");
			break;
		}
	}
	
	// Facebook friends missing on the server are added, server friends no longer on Facebook removed.
	protected void SendFriendUpdate()
	{
		List<long> addIDs = new List<long>();
		List<long> removeIDs = new List<long>();
		lock (_lock) {
			foreach (long id in _fbFriendIDs)
				if (!_rsFriendIDs.Contains(id))
					addIDs.Add(id);
			foreach (long id in _rsFriendIDs)
				if (!_fbFriendIDs.Contains(id))
					removeIDs.Add(id);
		}
		_socket.Send_FRS_CS_UPDATE_FRIEND_INFO(addIDs, removeIDs);
	}
	
	protected void ShowRanking()
	{
		List<FacebookScoreInfo> infos;
		int refreshTime;
		lock (_lock) {
			infos = new List<FacebookScoreInfo>(_facebookScoreInfos);
			refreshTime = _rankRefreshTime;
		}
		infos.Sort(delegate(FacebookScoreInfo a, FacebookScoreInfo b) { return a._rank.CompareTo(b._rank); });
		
		string list = "";
		foreach (FacebookScoreInfo info in infos) {
			string name = info._facebookId == fbMeID ? "Me" : info._facebookId.ToString();
			list += info._rank + ". " + name + " " + info._score + "\n";
		}
		
		DateTime time = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc).AddSeconds(refreshTime);
		UIPanelManager.instance.BringIn("RankingPanel");
		SetText(_rankListText, list);
		SetText(_refreshTimeText, time.ToString("yyyy-MM-dd HH:mm") + " UTC");
		SetText(_messageText, "");
	}
	
	protected void SetText(SpriteText text, string value)
	{
		if (text != null)
			text.Text = value;
	}
}

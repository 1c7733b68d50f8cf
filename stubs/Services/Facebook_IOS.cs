// Stand-in for the Facebook iOS plugin: signs in from a local account file instead of Facebook.
// The file holds Graph API shapes: {"me": {"id": "...", "name": ...}, "friends": {"data": [{"id": "...", "name": ...}, ...]}}.
// Answers reach iOSMessageHandler as UnitySendMessage, delivered at the next frame.
using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Text.Json;
using UnityEngine;

public static class Facebook_IOS
{
	private const string MyInfoURL = "https://graph.facebook.com/me";
	private const string FriendsInfoURL = "https://graph.facebook.com/me/friends";

	// Path of the local account file; null or missing means sign-in fails.
	public static string accountFile;

	private static bool _loggedIn;

	[DllImport("__Internal")]
	private static extern void _SetRequestURL(string url);

	public static bool IsLoggedIn
	{
		get { return _loggedIn; }
	}

	public static void OnDidLogIn()
	{
		_loggedIn = true;
	}

	public static void OnDidNotLogIn()
	{
		_loggedIn = false;
	}

	public static void Login()
	{
		string error;
		bool ok = ReadElement("me", out error) != null;
		Host.UnitySendMessage("iOSMessageHandler", ok ? "fbDidLogin" : "fbDidNotLogin", "");
	}

	public static void RequestMyInfo()
	{
		Request(MyInfoURL, "me");
	}

	public static void RequestFriendsInfo()
	{
		Request(FriendsInfoURL, "friends");
	}

	private static void Request(string url, string element)
	{
		_SetRequestURL(url);
		string error;
		string json = ReadElement(element, out error);
		if (json != null)
			Host.UnitySendMessage("iOSMessageHandler", "fbRequestDidLoad", json);
		else
			Host.UnitySendMessage("iOSMessageHandler", "didFailWithError", error);
	}

	// Raw JSON text of one top-level element of the account file, or null with a short reason.
	private static string ReadElement(string name, out string error)
	{
		error = null;
		if (string.IsNullOrEmpty(accountFile) || !File.Exists(accountFile))
		{
			error = "Facebook account file not found";
			return null;
		}
		try
		{
			using (JsonDocument doc = JsonDocument.Parse(File.ReadAllText(accountFile)))
			{
				JsonElement element;
				if (doc.RootElement.ValueKind != JsonValueKind.Object || !doc.RootElement.TryGetProperty(name, out element))
				{
					error = "Facebook account file has no \"" + name + "\"";
					return null;
				}
				return element.GetRawText();
			}
		}
		catch (Exception e)
		{
			error = "Facebook account file unreadable: " + e.Message;
			return null;
		}
	}
}

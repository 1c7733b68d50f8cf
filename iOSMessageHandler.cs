/*
 * Receives callbacks that the native iOS side calls by method name, and passes Facebook login and
 * request results on to RankingData. A login asks for the user's own info. When that reply loads,
 * the id is stored and a friends request follows. Its reply fills the friend id list and signals
 * success. Which request a loaded payload answers is known only from the URL the native side
 * reports, compared exactly with the two stored strings. The two popup callbacks update
 * PlayerPrefs counters and then restart loading through myUIManager.
 */
using UnityEngine;
using System.Collections.Generic;

public class iOSMessageHandler : MonoBehaviour {

	[System.Runtime.InteropServices.DllImport ("__Internal")]
	private static extern string _GetRequestURL();

	private static string RequestMyInfoURL = "https://graph.facebook.com/me";
	private static string RequestFriendsInfoURL = "https://graph.facebook.com/me/friends";
	
	/**
	 * 로그인 성공
	 * FB 닉네임 갱신
	 */
	public void fbDidLogin()
	{
		Debug.Log("Unity - fbDidLogin");	
		Facebook_IOS .OnDidLogIn();
		
		Facebook_IOS.RequestMyInfo();
	}
	
	/**
	 * 로그인 실패
	 */
	public void fbDidNotLogin()
	{		
		Facebook_IOS .OnDidNotLogIn();
		Debug.Log("Unity - fbDidNotLogin");	
		RankingData._instance.OnFailed("Login failed!");
	}
	
	/**
	 * 실제 FB Data요청 함수
	 */
	public void fbRequestDidLoad(string data)
	{
		Debug.Log("Unity - fbRequestDidLoad");
		
		// If the URL is null or matches neither stored string, the data is only logged and no
		// handler runs.
		string RequestURL = _GetRequestURL();
		if(RequestURL != null)
		{
			if(RequestURL == RequestMyInfoURL)
			{
				fbRequestDidLoadMyInfo(data);
			}
			else if(RequestURL == RequestFriendsInfoURL)
			{
				fbRequestDidLoadFriendsInfo(data);
			}
		}
		Debug.Log("Unity - fbRequestDidLoad\n" + data); // debug Log
	}
	
	/**
	 * FB Data 요청 결과 - MyInfo
	 */
	protected void fbRequestDidLoadMyInfo(string data)
	{
		JSONObject jsonData = new JSONObject(data);
		
		JSONObject id = jsonData.GetField("id");
		Debug.Log("Me : " + id.str);
		// The id comes as a string and is parsed. A non-numeric id makes long.Parse throw, so the
		// friends request on the next line is never made.
		RankingData._instance.SetMeID(long.Parse(id.str));
		
		Facebook_IOS.RequestFriendsInfo();
	}

	/**
	 * FB Data 요청 결과 - FriendsInfo
	 */
	protected void fbRequestDidLoadFriendsInfo(string data)
	{
		// "friends" : { "data" : [ { "id":"123456", "name":"이름", "first_name":"이름" }, { ... } ] }
		JSONObject jsonData = new JSONObject(data);

		JSONObject friendsInfo = jsonData.GetField("data");
		
		List<long> friendIDs = new List<long>();
		foreach (JSONObject info in friendsInfo.list)
		{
			JSONObject id = info.GetField("id");
			// Ids that are not strings are logged and skipped, so friendIDs can be shorter than
			// the payload's list.
			if(id.type == JSONObject.Type.STRING)
			{
				friendIDs.Add(long.Parse(id.str));
			}
			else
			{
				Debug.Log("Wrong Data Type : " + id.type.ToString());
			}
		}
		
		// debug log
		string debugLog = string.Format("Friends : {0}\n", friendIDs.Count.ToString());
		foreach (var id in friendIDs)
		{
			debugLog += string.Format("{0}\n", id);
		}
		Debug.Log(debugLog);
		RankingData._instance.SetFbFrindIDs(friendIDs);
		RankingData._instance.OnFacebookSuccess();
	}
	
	/**
	 * FB Data 요청 실패
	 */
	protected void didFailWithError(string message)
	{
		Debug.Log(message);
		RankingData._instance.OnFailed(message);
	}

	public MyUIManager myUIManager;

	void ReviewPopupCancel(string msg) {
		// Each cancel adds one to the counter; for example, 2 becomes 3.
		PlayerPrefs.SetInt("ReviewShowed", PlayerPrefs.GetInt("ReviewShowed", 0) + 1);
		myUIManager.StartLoading ();
	}
	void ReviewPopupOK(string msg) {
		// 리뷰 팝업에서 보상을 주도록 하자
		PlayerPrefs.SetInt("CPoint", PlayerPrefs.GetInt("CPoint", 0) + 2000);
		// Accepting sets the counter straight to 5, whatever it held before, after adding 2000 to
		// CPoint.
		PlayerPrefs.SetInt("ReviewShowed", 5);
		
		Application.OpenURL("http://phobos.apple.com/WebObjects/MZStore.woa/wa/viewContentsUserReviews?type=Purple+Software&id=APP_STORE_ID&pageNumber=0&sortOrdering=4&mt=8");
		
		myUIManager.StartLoading ();
	}
}

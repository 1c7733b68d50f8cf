/*
 * Button handlers for the ranking and loading panels. Awake publishes this object as a static
 * instance. Each back or challenge handler stops the ranking data before the manager switches
 * scenes; refresh only restarts it.
 */
using UnityEngine;

public class EZGUIEventHandler: MonoBehaviour
{
	public static EZGUIEventHandler _instance = null;
	public MyUIManager _myUIManager;
	
	void Awake()
	{
		_instance = this;
	}
	
	public void RankingPanel_OnBackButtonTab()
	{
		RankingData._instance.End();
		_myUIManager.ChangeToPrevGUI();
	}
	
	public void LoadingPanel_OnBackButtonTab()
	{
		// The loading panel's back button reports a cancelled login before leaving.
		Facebook_IOS.OnDidNotLogIn();
		RankingData._instance.End();
		_myUIManager.ChangeToPrevGUI();
	}
	
	public void RankingPanel_OnChallengeButtonTab()
	{	
		RankingData._instance.End();
		// Blitz mode always starts a new game in StartGame, whatever the save slot holds.
		_myUIManager.GameModeID = GameMode.BLITZ;
		_myUIManager.ChangeToSaveSlotGUI();
	}
	
	public void RankingPanel_OnRefreshButtonTab ()
	{
		RankingData._instance.Begin();	
	}
	
}

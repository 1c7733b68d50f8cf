using UnityEngine;

public class LoadingGUI : GUIScene {
	
	public static bool _newGame = true;
	public static int _difficulty;

	protected int _count = -1;
	
	public override void Init()
	{
		
	}
	
	public override void Show(bool bShow)
	{
		if( bShow && _newGame==false && _myUIManager.GameModeID==GameMode.NORMAL)
		{
			if(ShowReviewPopup())
				_count = -1;
			else
				_count = 0;
		}
		else
			_count = 0;
	}
	
	public override void Update()
	{
		if( _count>=0 ) {
			if( ++_count>=2 ) {
				_count = -1;
				_myUIManager.StartGame(_newGame, _difficulty);
				_myUIManager._guiBackgroundObj.active = false;
			}
		}
	}
	
	public void StartLoading()
	{
		_count = 0;
	}
	
	protected bool ShowReviewPopup()
	{
#if UNITY_IPHONE
		if( Application.platform != RuntimePlatform.IPhonePlayer )
			return false;
		
		if( PlayerPrefs.GetString("LastReviewShowVer")!=_myUIManager._version ) {
			PlayerPrefs.SetInt("ReviewShowed", 0);
		}
		
		if( PlayerPrefs.GetInt("ReviewShowed", 0) < 5 ) {
			PlayerPrefs.SetString("LastReviewShowVer", _myUIManager._version);
			
			iOSReviewPopup.SetReviewPopupParam1(
				"Colosseum Heroes", /* Game to be reviewed */
				0,                  /* Max reviews count  */
				5                   /* Max level reached  */
				);
			iOSReviewPopup.SetReviewPopupParam2(
				"", // Nick
	"Thank you for playing\nColosseum Heroes.\nReceive 2,000 CPs for\nleaving your rating!\nYour 5 star review brings along\nfree updates.", // Description
			"Write Review",      // Review button
			"Later" // Later button
				);
			iOSReviewPopup.SetReviewPopupURL ("http://"); //Your App URL
			iOSReviewPopup.ShowReviewPopup();
			return true;
		}
#endif
		return false;
	}

}

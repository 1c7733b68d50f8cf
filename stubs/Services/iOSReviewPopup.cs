// Stand-in for the native iOS review popup: records what would be shown. The player's answer
// comes later from the host as ReviewPopupOK or ReviewPopupCancel sent to iOSMessageHandler.
using UnityEngine;

public static class iOSReviewPopup
{
	public static bool shown;
	public static string text;

	private static string _description;

	public static void SetReviewPopupParam1(string game, int maxReviews, int maxLevel)
	{
	}

	public static void SetReviewPopupParam2(string nick, string description, string reviewButton, string laterButton)
	{
		_description = description;
	}

	public static void SetReviewPopupURL(string url)
	{
	}

	public static void ShowReviewPopup()
	{
		shown = true;
		text = _description;
		Debug.Log("Review popup: " + _description);
	}
}

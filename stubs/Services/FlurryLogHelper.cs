// Stand-in for the Flurry analytics helper: events are only logged.
using UnityEngine;

public static class FlurryLogHelper
{
	public static void Event_BuyPremiumItem(int id)
	{
		Debug.Log("Flurry: BuyPremiumItem " + id);
	}

	public static void Event_BuyCP(int index)
	{
		Debug.Log("Flurry: BuyCP " + index);
	}
}

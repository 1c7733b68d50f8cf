// Stand-in for the Gamevil publisher plugin (profile upload, news banner, live button): records
// each call and never touches the network.
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

/// <summary>
/// Tests read calls in order; createLive prints its floats with the invariant culture, so decimals
/// use a dot.
/// </summary>
public static class GamevilBinding
{
	public enum GVDirection
	{
		GV_DIRECTION_TOP,
		GV_DIRECTION_BOTTOM
	}

	public static List<string> calls = new List<string>();

	private static void Record(string line)
	{
		calls.Add(line);
		Debug.Log(line);
	}

	public static void sendProfileData(string address, int a, int b, int c)
	{
		Record(string.Format("GamevilBinding.sendProfileData {0} {1} {2} {3}", address, a, b, c));
	}

	public static void createNewsBanner(int height, GVDirection direction)
	{
		Record(string.Format("GamevilBinding.createNewsBanner {0} {1}", height, direction));
	}

	public static void showNewsBanner(bool show)
	{
		Record("GamevilBinding.showNewsBanner " + show);
	}

	public static void createLive(int size, float x, float y)
	{
		Record(string.Format(CultureInfo.InvariantCulture, "GamevilBinding.createLive {0} {1} {2}", size, x, y));
	}

	public static void showLive(bool show)
	{
		Record("GamevilBinding.showLive " + show);
	}
}

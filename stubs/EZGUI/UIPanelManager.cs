// Stand-in for the EZGUI library: the panel switcher; it only remembers and logs the panel shown.
using UnityEngine;

public class UIPanelManager : MonoBehaviour
{
	public static UIPanelManager instance;

	public string CurrentPanel;

	void Awake()
	{
		instance = this;
	}

	public void BringIn(string panelName)
	{
		CurrentPanel = panelName;
		Debug.Log("UIPanelManager: " + panelName);
	}
}

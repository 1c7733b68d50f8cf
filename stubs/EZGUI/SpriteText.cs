// Stand-in for the EZGUI library: a text label; only its text is kept.
using UnityEngine;

public class SpriteText : MonoBehaviour
{
	protected string _text = "";

	public string Text
	{
		get { return _text; }
		set { _text = value; }
	}
}

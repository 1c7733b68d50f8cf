/*
 * Mirrors Unity log output onto a SpriteText while the component is enabled. Each message is
 * formatted with its type; Log, Error and Exception messages also get their stack trace. The text
 * is split into trimmed, non-blank lines, and each line gets a colour tag and is queued. The queue
 * is cut to the newest lineCount lines, and the whole text is rebuilt.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class LogGUIText : MonoBehaviour {
	
	public SpriteText _spriteText;
	
	public int lineCount = 10;
	
	protected Queue<string> _messages = new Queue<string> ();
	
	void OnEnable () {
		Application.RegisterLogCallback (new Application.LogCallback(HandleLog));

	}
	
	void OnDisable () {
		Application.RegisterLogCallback (null);
	}
	
	void HandleLog (string logString, string stackTrace, LogType type) {
		
		// A LogType outside the cases leaves this empty. It splits to one blank line, so nothing
		// is queued, but the text is still rebuilt.
		string log = string.Empty;
		
		switch (type) {
			
		case LogType.Log:
			
		case LogType.Error:

		case LogType.Exception:		
			log = string.Format ("{0}-{1}\n{2}", type, logString, stackTrace);
			break;
			
		case LogType.Warning:
			
		case LogType.Assert:
			log = string.Format ("{0}-{1}", type, logString);
			break;
		}
		
		string[] strings = log.Split ('\n');
		
		foreach (string n in strings) {
			
			string o = n.Trim ();
			
			if (o.Length > 0) {
				
				switch (type) {
					
				case LogType.Log:

				case LogType.Error:

				case LogType.Exception:				
					o = "[#FF0000FF]" + o;
					break;
					
				case LogType.Assert:
					o = "[#FFFFFF80]" + o;
					break;
				
				case LogType.Warning:
					o = "[#0000FF80]" + o;
					break;
				}
				
				_messages.Enqueue (o);
			}			
		}
		
		// Drops the oldest lines first. For example, with lineCount 10, 8 lines queued and 5 new
		// ones, the queue holds 13 and loses 3.
		while (_messages.Count > lineCount) {
			_messages.Dequeue ();
		}
		
		string s = string.Empty;
		
		
		foreach (string m in _messages) {
			s += string.Format ("{0}\r\n", m);
		}
		_spriteText.Text = s;
	}
}

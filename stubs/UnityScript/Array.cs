// Stand-in for the Unity engine (UnityScript.Lang): the dynamic Array of UnityScript.
using System.Collections;
using System.Collections.Generic;

namespace UnityScript.Lang {

public class Array : IEnumerable {
	readonly List<object> items = new List<object>();
	public int Count => items.Count;
	/// <summary>
	/// Read-only in this stub, whereas UnityScript's Array also lets length be set to resize the
	/// array.
	/// </summary>
	public int length => items.Count;
	public object this[int index] { get => items[index]; set => items[index] = value; }
	public void Add(object item) { items.Add(item); }
	public void Push(object item) { items.Add(item); }
	public object Shift() {
		if (items.Count == 0) return null;
		var first = items[0];
		items.RemoveAt(0);
		return first;
	}
	public void RemoveAt(int index) { items.RemoveAt(index); }
	public void Clear() { items.Clear(); }
	public IEnumerator GetEnumerator() => items.GetEnumerator();
}

}

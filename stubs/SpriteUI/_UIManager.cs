// Stand-in for the sprite-manager UI library: the listener that _SpriteUI reports input to.
using UnityEngine;

public interface _UIManager
{
	void OnInputDown(Vector2 pos);
	void OnInputUp(Vector2 pos);
	void OnInputMoved(Vector2 pos);
	void OnMouseDown(_Sprite sprite, Vector2 pos);
	void OnMouseUp(_Sprite sprite, Vector2 pos);
	void OnMouseMoved(_Sprite sprite, Vector2 pos);
	void OnMouseExit(_Sprite sprite);
	void OnTouchDown(_Sprite sprite, Vector2 pos, int touch);
	void OnTouchUp(_Sprite sprite, Vector2 pos, int touch);
	void OnTouchMoved(_Sprite sprite, Vector2 pos, int touch);
	void OnTouchExit(_Sprite sprite, int touch);
}

// Stand-in for the sprite-manager UI library: keeps the sprite and button list of a 480x320
// layout and turns mouse and touch input into _UIManager calls. Nothing is drawn.
using System.Collections.Generic;
using System.Collections.ObjectModel;
using UnityEngine;

public class _SpriteUI : MonoBehaviour
{
	public _UIManager uiManager;
	public int textureWidth = 1024;
	public int textureHeight = 1024;

	protected List<_Sprite> _sprites = new List<_Sprite>();
	protected Dictionary<_Sprite, _SpriteButton> _buttons = new Dictionary<_Sprite, _SpriteButton>();

	protected Vector2 _lastMousePos;
	protected _Sprite _pressedSprite;
	// Sprite under each touch index at its last event, for OnTouchExit.
	protected Dictionary<int, _Sprite> _touchSprites = new Dictionary<int, _Sprite>();

	// Every sprite in the order added, for a host that wants to list them.
	public ReadOnlyCollection<_Sprite> sprites
	{
		get { return _sprites.AsReadOnly(); }
	}

	public _Sprite AddButton(Vector2 pos, float width, float height, float depth, int leftPixelX, int bottomPixelY, int pixelWidth, int pixelHeight, _UIManager manager)
	{
		_Sprite sprite = AddElement(pos, width, height, depth, leftPixelX, bottomPixelY, pixelWidth, pixelHeight);
		sprite.isButton = true;
		_buttons[sprite] = new _SpriteButton(sprite);
		return sprite;
	}

	public _Sprite AddElement(Vector2 pos, float width, float height, float depth, int leftPixelX, int bottomPixelY, int pixelWidth, int pixelHeight)
	{
		_Sprite sprite = new _Sprite();
		sprite.position = pos;
		sprite.width = width;
		sprite.height = height;
		sprite.depth = depth;
		sprite.uv = PixelCoordToUVCoord(leftPixelX, bottomPixelY);
		sprite.uvDimensions = PixelSpaceToUVSpace(pixelWidth, pixelHeight);
		_sprites.Add(sprite);
		return sprite;
	}

	// Removes a button or a plain element.
	public void RemoveButton(_Sprite sprite)
	{
		_sprites.Remove(sprite);
		_buttons.Remove(sprite);
		List<int> touches = new List<int>();
		foreach (KeyValuePair<int, _Sprite> entry in _touchSprites)
		{
			if (entry.Value == sprite)
				touches.Add(entry.Key);
		}
		foreach (int touch in touches)
			_touchSprites[touch] = null;
	}

	public void SetHidden(_Sprite sprite, bool hidden)
	{
		sprite.hidden = hidden;
	}

	public _SpriteButton GetSpriteButton(_Sprite sprite)
	{
		_SpriteButton button;
		_buttons.TryGetValue(sprite, out button);
		return button;
	}

	public Vector2 PixelCoordToUVCoord(int x, int y)
	{
		return new Vector2(x / (float)textureWidth, 1.0f - y / (float)textureHeight);
	}

	public Vector2 PixelSpaceToUVSpace(int width, int height)
	{
		return new Vector2(width / (float)textureWidth, height / (float)textureHeight);
	}

	// Same mapping as InputManager.UpdateMouseInput: y flipped, scaled by height, centred on x.
	protected Vector2 ToLayout(float x, float y)
	{
		float yFactor = 320.0f / Screen.height;
		return new Vector2((x - Screen.width * 0.5f) * yFactor + 240.0f, (Screen.height - y) / Screen.height * 320.0f);
	}

	// The visible button under pos with the smallest depth; on equal depth the one added last.
	protected _Sprite HitTest(Vector2 pos)
	{
		_Sprite hit = null;
		foreach (_Sprite sprite in _sprites)
		{
			if (!sprite.isButton || sprite.hidden || !sprite.Contains(pos))
				continue;
			if (hit == null || sprite.depth <= hit.depth)
				hit = sprite;
		}
		return hit;
	}

	void Update()
	{
		if (uiManager == null)
			return;

		Vector3 mouse = Input.mousePosition;
		Vector2 pos = ToLayout(mouse.x, mouse.y);
		if (Input.GetMouseButtonDown(0))
		{
			_Sprite sprite = HitTest(pos);
			_pressedSprite = sprite;
			uiManager.OnInputDown(pos);
			uiManager.OnMouseDown(sprite, pos);
		}
		else if (Input.GetMouseButtonUp(0))
		{
			// A button counts as released on only when the press began on it too.
			_Sprite sprite = HitTest(pos);
			uiManager.OnInputUp(pos);
			uiManager.OnMouseUp(sprite == _pressedSprite ? sprite : null, pos);
		}
		else if (Input.GetMouseButton(0) && (pos.x != _lastMousePos.x || pos.y != _lastMousePos.y))
		{
			_Sprite sprite = HitTest(pos);
			uiManager.OnInputMoved(pos);
			uiManager.OnMouseMoved(sprite, pos);
		}
		_lastMousePos = pos;

		Touch[] touches = Input.touches;
		for (int i = 0; i < touches.Length; i++)
		{
			Vector2 touchPos = ToLayout(touches[i].position.x, touches[i].position.y);
			_Sprite sprite = HitTest(touchPos);
			_Sprite previous;
			_touchSprites.TryGetValue(i, out previous);
			if (touches[i].phase == TouchPhase.Began)
			{
				_touchSprites[i] = sprite;
				uiManager.OnTouchDown(sprite, touchPos, i);
			}
			else if (touches[i].phase == TouchPhase.Moved)
			{
				if (previous != null && previous != sprite)
					uiManager.OnTouchExit(previous, i);
				_touchSprites[i] = sprite;
				uiManager.OnTouchMoved(sprite, touchPos, i);
			}
			else if (touches[i].phase == TouchPhase.Ended)
			{
				_touchSprites.Remove(i);
				uiManager.OnTouchUp(sprite, touchPos, i);
			}
		}
	}
}

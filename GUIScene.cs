/*
 * Base class for the 2D menu scenes. The three-argument Init stores the manager, sprite UI and
 * game object, then calls the virtual Init, where a subclass builds its sprites. Its AddElement
 * and AddButton helpers record every sprite in _sprArray, so Show hides that whole set and Destroy
 * removes it. The input and Update virtuals do nothing by default; the manager calls them only on
 * its current scene.
 */
using UnityEngine;
using System.Collections;


public class GUIScene {

	protected Rect backgroundSrc = new Rect(512.0f, 832.0f, 480.0f, 320.0f);
	protected Rect backgroundRect;
	
	// Protected
	protected MyUIManager 	_myUIManager;
	protected _SpriteUI 	_spriteUI;
	protected GameObject	_gameObj;
	
	protected ArrayList 	_sprArray = new ArrayList();

	public void Init(MyUIManager myUIManager, GameObject gameObj, _SpriteUI spriteUI)
	{
		// Widens a 321-unit-high background to the screen's aspect and centres it on a 480-wide
		// layout. For 960x640: w = 321*1.5+1 = 482.5 and x = -1.25. For 1024x768: w = 429 and x =
		// 25.5.
		float w = 321.0f * Screen.width / Screen.height + 1.0f;
		
		backgroundRect = new Rect(-(w - 480.0f) * 0.5f, 0, w, 321.0f);
		
		_myUIManager = myUIManager;
		_spriteUI = spriteUI;
		_gameObj = gameObj;

		Init();
	}
		
	public virtual void Init() { }
	
	public virtual void Update() { }
	public virtual void OnInputDown(Vector2 pos) { }
	public virtual void OnInputUp(Vector2 pos) { }
	public virtual void OnInputMoved(Vector2 pos) { }
	public virtual void OnMouseDown(_Sprite sprite, Vector2 pos) { }
	public virtual void OnMouseUp(_Sprite sprite, Vector2 pos) { }
	public virtual void OnMouseMoved(_Sprite sprite, Vector2 pos) { }
	
	public virtual void Show(bool bShow) 	
	{
		// Both Show and Destroy act only on sprites listed in _sprArray.
		bool b = !bShow;
		foreach( _Sprite sprite in _sprArray ) {
			_spriteUI.SetHidden(sprite, b);
		}
	}
	
	public virtual void Destroy() 	
	{
		foreach( _Sprite sprite in _sprArray ) {
			_spriteUI.RemoveButton(sprite);
		}
		
		// The list is cleared so that a later Show or Destroy does not reach the removed sprites.
		_sprArray.Clear();
		
	}

	protected _Sprite AddElement(Rect srcRect, Rect destRect, float depth)
	{
		_Sprite spr = _myUIManager.AddElement(srcRect, destRect, depth);
		_sprArray.Add(spr);
		return spr;
	}
	
	protected _Sprite AddButton(Rect srcRect, Rect srcRect_Down, Rect destRect, float depth)
	{
		_Sprite spr = _myUIManager.AddButton(srcRect, srcRect_Down, destRect, depth);
		_sprArray.Add(spr);
		return spr;
	}
	
	protected _Sprite AddButton(Rect srcRect, Rect destRect, float depth)
	{
		_Sprite spr = _myUIManager.AddButton(srcRect, destRect, depth);
		_sprArray.Add(spr);
		return spr;
	}
}

/*
 * Draws the in-game HUD on the sprite layout and keeps each sprite's own shown state apart from
 * the HUD's. Setters such as SetWeaponIcon, RestartCooltime and ShowItemEffectText store state.
 * RefreshVisible, run by Show and by every Update, hides a sprite unless both the HUD and its own
 * state allow it, so timed texts vanish once their end time passes. Update also shrinks the
 * cooldown overlays. Touches go first to the nested Inventory while it is open; it drags weapon
 * icons and reports drops onto the attack button rects to the scene's GameObject.
 */
using UnityEngine;

// ------------------------------------
// In-game HUD: HP bar, weapon icons with cooldowns, key icon, inventory and menu buttons,
// item and critical effects, and the inventory
// ------------------------------------
public class InGameGUI : GUIScene {
	
	protected Rect hpBarBgPos = new Rect(65.0f, 53.0f, 150.0f, 14.0f);
	protected Rect hpBarBgSrc = new Rect(0.0f, 800.0f, 150.0f, 14.0f);
	protected Rect hpBarPos = new Rect(67.0f, 55.0f, 146.0f, 10.0f);
	protected Rect hpBarSrc = new Rect(0.0f, 816.0f, 146.0f, 10.0f);
	protected _Sprite _hpBar;
	/// <summary>
	/// Both start at 1, so the bar is full until the first SetMaxHP or SetHP.
	/// </summary>
	protected float _maxHP = 1.0f;
	protected float _hp = 1.0f;
	
	protected Rect[] attackButtonRects = new Rect[4];
	protected Rect iconSrc = new Rect(512.0f, 64.0f, 64.0f, 64.0f);
	protected Rect coolSrc = new Rect(832.0f, 64.0f, 64.0f, 64.0f);
	protected _Sprite[] _weaponIcons = new _Sprite[4];
	protected _Sprite[] _coolIcons = new _Sprite[4];
	protected bool[] _weaponShown = new bool[4];
	protected float[] _coolTime = new float[4];
	/// <summary>
	/// Time.time at which each slot's cooldown ends; _coolTime keeps the full length for the
	/// shrinking ratio.
	/// </summary>
	protected float[] _coolEnd = new float[4];
	
	protected Rect keyIconPos = new Rect(250.0f, 0.0f, 30.0f, 58.0f);
	protected Rect keyIconSrc = new Rect(896.0f, 58.0f, 30.0f, 58.0f);
	protected _Sprite _keyIcon;
	protected bool _keyShown;
	
	protected Rect invenBtnPos = new Rect(18.0f, 58.0f, 45.0f, 45.0f);
	protected Rect invenBtnNormal = new Rect(0.0f, 864.0f, 45.0f, 45.0f);
	protected Rect invenBtnDown = new Rect(45.0f, 864.0f, 45.0f, 45.0f);
	protected _Sprite _invenButton;
	protected bool _invenActive;
	
	protected Rect menuBtnPos = new Rect(430.0f, 5.0f, 45.0f, 45.0f);
	protected Rect menuBtnNormal = new Rect(90.0f, 864.0f, 45.0f, 45.0f);
	protected Rect menuBtnDown = new Rect(135.0f, 864.0f, 45.0f, 45.0f);
	protected _Sprite _menuButton;
	
	// Texts of the item effects 1..4 (armour, heal, attack, speed) are stacked 24 px apart.
	protected Rect itemEffectSrc = new Rect(512.0f, 632.0f, 96.0f, 24.0f);
	protected _Sprite _itemEffect;
	protected float _itemEffectEnd;
	
	protected Rect criticalSrc = new Rect(608.0f, 632.0f, 96.0f, 24.0f);
	protected _Sprite _critical;
	protected float _criticalEnd;
	
	protected bool _shown;
	
	public Inventory inventory = new Inventory();
	
	//-----------------------------------------------------------------
	public override void Init()
	{
		// The attack rects must exist before the icons are added, because GetIconRect derives the
		// icon positions from them.
		InitAttackButtonRects();
		
		AddElement(hpBarBgSrc, hpBarBgPos, 9.0f);
		_hpBar = AddElement(hpBarSrc, hpBarPos, 8.0f);
		
		for (int i = 0; i < 4; ++i) {
			_weaponIcons[i] = AddElement(iconSrc, GetIconRect(i), 9.0f);
			_coolIcons[i] = AddElement(coolSrc, GetIconRect(i), 8.0f);
		}
		
		_keyIcon = AddElement(keyIconSrc, keyIconPos, 9.0f);
		_invenButton = AddButton(invenBtnNormal, invenBtnDown, invenBtnPos, 9.0f);
		_menuButton = AddButton(menuBtnNormal, menuBtnDown, menuBtnPos, 9.0f);
		// The two effect texts start at the origin; ShowItemEffectText and ShowCriticalEffect move
		// them over the player.
		_itemEffect = AddElement(itemEffectSrc, new Rect(0, 0, itemEffectSrc.width, itemEffectSrc.height), 7.0f);
		_critical = AddElement(criticalSrc, new Rect(0, 0, criticalSrc.width, criticalSrc.height), 7.0f);
		
		// The inventory adds its sprites after the HUD's, through this scene's AddElement and
		// AddButton.
		inventory.Init(this);
		
		Show(false);
	}
	
	// As InputManager.Start lays out the attack buttons.
	protected void InitAttackButtonRects()
	{
		for (int i = 0; i < 4; ++i) {
			// There are three layouts by device. On iPad the slots step 20 px left and alternate
			// between y 230 and y 270.
			if (_myUIManager.IsIPAD)
				attackButtonRects[i] = new Rect(410.0f - i*20.0f, 230.0f + (i%2)*40.0f, 40.0f, 40.0f);
			else if (_myUIManager._deviceType == DeviceType.GALAXY_TAB)
				attackButtonRects[i] = new Rect(460.0f - i*55.0f, 270.0f, 50.0f, 50.0f);
			else
				attackButtonRects[i] = new Rect(410.0f - i*70.0f, 220.0f, 70.0f, 100.0f);
		}
	}
	
	protected Rect GetIconRect(int slot)
	{
		Rect rc = attackButtonRects[slot];
		// A square of side at most 64 is centred in the button: a 70x100 phone button at (410,
		// 220) gives a 64-px icon at (413, 238).
		float size = Mathf.Min(64.0f, Mathf.Min(rc.width, rc.height));
		return new Rect(rc.x + (rc.width - size) * 0.5f, rc.y + (rc.height - size) * 0.5f, size, size);
	}
	
	// From world space to the 480x320 layout, as _SpriteUI maps the screen.
	protected Vector2 WorldToLayout(Vector3 worldPos)
	{
		Vector3 sp = Camera.main.WorldToScreenPoint(worldPos);
		// Only the screen height sets the scale, and x is centred on 240. On a 960x640 screen, the
		// screen point (480, 640) maps to (240, 0).
		float factor = 320.0f / Screen.height;
		return new Vector2((sp.x - Screen.width * 0.5f) * factor + 240.0f, (Screen.height - sp.y) * factor);
	}
	
	protected Vector3 GetPlayerPos()
	{
		GameObject player = _myUIManager.PlayerCharObj;
		// With no player object, the effects are placed from the world origin.
		return player != null ? player.transform.position : Vector3.zero;
	}
	
	//-----------------------------------------------------------------
	// Sprites with a state of their own show only while the HUD shows and their state says so.
	protected void SetVisible(_Sprite sprite, bool bVisible)
	{
		_spriteUI.SetHidden(sprite, !(_shown && bVisible));
	}
	
	protected void RefreshVisible()
	{
		// Because Update calls this every frame, the key, the effects and the cooldowns hide
		// themselves once their state or their time ends.
		float now = Time.time;
		SetVisible(_keyIcon, _keyShown);
		SetVisible(_invenButton, _invenActive);
		SetVisible(_itemEffect, now < _itemEffectEnd);
		SetVisible(_critical, now < _criticalEnd);
		for (int i = 0; i < 4; ++i) {
			SetVisible(_weaponIcons[i], _weaponShown[i]);
			SetVisible(_coolIcons[i], now < _coolEnd[i]);
		}
		inventory.Refresh();
	}
	
	public override void Show(bool bShow)
	{
		// _shown is set before base.Show, so that RefreshVisible then re-hides the sprites whose
		// own state is off.
		_shown = bShow;
		base.Show(bShow);
		// Hiding the HUD also closes the inventory and drops any drag.
		if (!bShow)
			inventory.Show(false);
		RefreshVisible();
	}
	
	public override void Update()
	{
		// Cooldowns shrink from the top until their time is over.
		for (int i = 0; i < 4; ++i) {
			float remain = _coolEnd[i] - Time.time;
			// A finished or zero-length cooldown is left at its size, and RefreshVisible hides it.
			if (remain <= 0.0f || _coolTime[i] <= 0.0f)
				continue;
			Rect rc = GetIconRect(i);
			// With a 4-second cooldown and 1 second left, the overlay keeps a quarter of the icon
			// height, anchored at the icon's bottom.
			float h = rc.height * Mathf.Min(1.0f, remain / _coolTime[i]);
			_coolIcons[i].height = h;
			_coolIcons[i].position = new Vector2(rc.x, rc.y + rc.height - h);
		}
		RefreshVisible();
	}
	
	//-----------------------------------------------------------------
	public void SetMaxHP(float maxHP)
	{
		_maxHP = maxHP;
		RefreshHPBar();
	}
	
	public void SetHP(float hp)
	{
		_hp = hp;
		RefreshHPBar();
	}
	
	protected void RefreshHPBar()
	{
		// A max HP of zero or less shows an empty bar. 50 HP out of 200 gives 146 × 0.25 = 36.5
		// px.
		float rate = _maxHP > 0.0f ? Mathf.Clamp01(_hp / _maxHP) : 0.0f;
		_hpBar.width = hpBarPos.width * rate;
	}
	
	// iconX and iconY index 64-px cells from atlas pixel (512, 64); -1 is an empty slot.
	public void SetWeaponIcon(int slot, int iconX, int iconY)
	{
		// A negative coordinate empties the slot. iconX 2 with iconY 1 takes the cell at atlas
		// pixel (640, 128).
		_weaponShown[slot] = iconX >= 0 && iconY >= 0;
		if (_weaponShown[slot])
			_weaponIcons[slot].uv = _spriteUI.PixelCoordToUVCoord(512 + iconX*64, 64 + iconY*64);
		SetVisible(_weaponIcons[slot], _weaponShown[slot]);
	}
	
	public void RestartCooltime(int slot, float cooltime)
	{
		_coolTime[slot] = cooltime;
		_coolEnd[slot] = Time.time + cooltime;
		Rect rc = GetIconRect(slot);
		// The overlay restarts at full icon size. A cool time of zero or less keeps it hidden, and
		// Update skips it.
		_coolIcons[slot].position = new Vector2(rc.x, rc.y);
		_coolIcons[slot].height = rc.height;
		SetVisible(_coolIcons[slot], cooltime > 0.0f);
	}
	
	public void ShowKeyIcon(bool bShow)
	{
		_keyShown = bShow;
		SetVisible(_keyIcon, bShow);
	}
	
	public void ActiveInvenButton(bool bActive)
	{
		_invenActive = bActive;
		SetVisible(_invenButton, bActive);
	}
	
	public void ShowItemEffectText(int itemEffectIndex)
	{
		if (itemEffectIndex < 1 || itemEffectIndex > 4)
			return;
		
		// Index 3 reads the text 48 px below the first one, at atlas y 680; indexes outside 1 to 4
		// were already turned away.
		_itemEffect.uv = _spriteUI.PixelCoordToUVCoord((int)itemEffectSrc.x, (int)itemEffectSrc.y + (itemEffectIndex - 1) * 24);
		Vector2 p = WorldToLayout(GetPlayerPos());
		_itemEffect.position = new Vector2(p.x - _itemEffect.width * 0.5f, p.y - 70.0f);
		// The text sits 70 px above the player's layout point and shows for one second.
		_itemEffectEnd = Time.time + 1.0f;
		SetVisible(_itemEffect, true);
	}
	
	public void ShowCriticalEffect(float posX)
	{
		Vector3 worldPos = GetPlayerPos();
		// Only x comes from the caller; the height is the player's. The text shows 50 px above
		// that point for half a second.
		worldPos.x = posX;
		Vector2 p = WorldToLayout(worldPos);
		_critical.position = new Vector2(p.x - _critical.width * 0.5f, p.y - 50.0f);
		_criticalEnd = Time.time + 0.5f;
		SetVisible(_critical, true);
	}
	
	//-----------------------------------------------------------------
	public override void OnMouseDown(_Sprite sprite, Vector2 pos)
	{
		if (inventory.IsShow)
			inventory.OnMouseDown(sprite, pos);
	}
	
	public override void OnMouseMoved(_Sprite sprite, Vector2 pos)
	{
		if (inventory.IsShow)
			inventory.OnMouseMoved(pos);
	}
	
	public override void OnMouseUp(_Sprite sprite, Vector2 pos)
	{
		// The inventory sees the release first, so a drop is handled even when the finger ends on
		// a HUD button.
		if (inventory.IsShow)
			inventory.OnMouseUp(pos);
		
		if (sprite == null)
			return;
		
		if (sprite == _invenButton) {
			_myUIManager.PlayButtonSound();
			// SendMessage calls OnInvenButtonDown on the components of the scene's GameObject.
			_gameObj.SendMessage("OnInvenButtonDown");
		}
		else if (sprite == _menuButton) {
			_myUIManager.PlayButtonSound();
			_myUIManager.SendMsg_GotoMenu();
		}
	}
	
	// ------------------------------------
	// Inventory: nine weapons by type; dragging one onto an attack button puts it in that slot
	// ------------------------------------
	public class Inventory {
		
		protected Rect bgPos = new Rect(140.0f, 40.0f, 200.0f, 180.0f);
		protected Rect bgSrc = new Rect(0.0f, 1000.0f, 200.0f, 180.0f);
		protected _Sprite _background;
		protected _Sprite[] _icons = new _Sprite[9];
		protected bool[] _iconShown = new bool[9];
		
		protected InGameGUI _gui;
		protected bool _show;
		protected int _dragIndex = -1;
		protected Vector2 _dragOffset;
		
		public bool IsShow
		{
			get { return _show; }
		}
		
		public void Init(InGameGUI gui)
		{
			_gui = gui;
			_background = gui.AddElement(bgSrc, bgPos, 5.0f);
			for (int i = 0; i < 9; ++i)
				_icons[i] = gui.AddButton(gui.iconSrc, GetCellRect(i), 4.0f);
		}
		
		protected Rect GetCellRect(int weaponType)
		{
			// Weapon types fill a 3x3 grid of 52-px cells: type 5 is column 2, row 1, at (274,
			// 104).
			return new Rect(150.0f + (weaponType % 3) * 62.0f, 48.0f + (weaponType / 3) * 56.0f, 52.0f, 52.0f);
		}
		
		public void Show(bool bShow)
		{
			_show = bShow;
			// Opening or closing the inventory drops any drag and puts the icon back in its cell.
			EndDrag();
			Refresh();
		}
		
		public void Refresh()
		{
			_gui.SetVisible(_background, _show);
			for (int i = 0; i < 9; ++i)
				_gui.SetVisible(_icons[i], _show && _iconShown[i]);
		}
		
		public void SetWeaponIcon(int weaponType, int iconX, int iconY)
		{
			_iconShown[weaponType] = iconX >= 0 && iconY >= 0;
			if (_iconShown[weaponType])
				_icons[weaponType].uv = _gui._spriteUI.PixelCoordToUVCoord(512 + iconX*64, 64 + iconY*64);
			_gui.SetVisible(_icons[weaponType], _show && _iconShown[weaponType]);
		}
		
		public void OnMouseDown(_Sprite sprite, Vector2 pos)
		{
			int i = System.Array.IndexOf(_icons, sprite);
			if (sprite == null || i < 0)
				return;
			_dragIndex = i;
			// The offset keeps the icon under the same point of the finger while it moves.
			_dragOffset = pos - sprite.position;
		}
		
		public void OnMouseMoved(Vector2 pos)
		{
			if (_dragIndex >= 0)
				_icons[_dragIndex].position = pos - _dragOffset;
		}
		
		public void OnMouseUp(Vector2 pos)
		{
			int weaponType = _dragIndex;
			if (weaponType < 0)
				return;
			// The icon goes back to its cell before the drop is tested, so it never stays where it
			// was released.
			EndDrag();
			for (int slot = 0; slot < 4; ++slot) {
				// The release point is tested against the HUD's attack button rects, in layout
				// coordinates. The first slot that contains it wins, and a drop outside all of
				// them does nothing more.
				if (_gui.attackButtonRects[slot].Contains(pos)) {
					// Slot and weapon type travel as the x and y of one Vector2, since SendMessage
					// passes a single argument.
					_gui._gameObj.SendMessage("SetWeaponOfSlot", new Vector2(slot, weaponType));
					break;
				}
			}
		}
		
		// The dragged icon goes back to its cell.
		protected void EndDrag()
		{
			if (_dragIndex >= 0) {
				Rect rc = GetCellRect(_dragIndex);
				_icons[_dragIndex].position = new Vector2(rc.x, rc.y);
			}
			_dragIndex = -1;
		}
	}
}

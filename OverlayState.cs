/*
 * Defines a family of full-screen overlay screens for a Unity game. Each screen derives from a
 * shared base that stores an ID and a reference to the OverlayDisplay that supplies textures,
 * label styles, sounds and state switching. Layout rects are written in a 480x320 space and scaled
 * to the real screen in each constructor, which runs before Init and so must not read
 * _overlayDisplay. Init has to run before Update or On_GUI, because those read _overlayDisplay and
 * only Init sets it. Buttons are plain rects hit-tested against the pointer, and pressed feedback
 * is drawn by shrinking the rect. A screen leaves through SetNoneState or by starting another menu
 * on the display, and several screens pause and resume GameManager input around their lifetime.
 */
using UnityEngine;
using UnityScript.Lang;

/// <summary>
/// Base screen that holds the ID, the owner reference and the scaling and button helpers. Every
/// lifecycle method is an empty default, so a subclass overrides only the hooks it needs.
/// </summary>
[System.Serializable]
public class OverlayState {
	protected int _ID;
	/// <summary>
	/// Stays null until Init runs, and every subclass's Start, Update and On_GUI reads it.
	/// </summary>
	protected OverlayDisplay _overlayDisplay;
	
	/// <summary>
	/// Used as the background rect by the premium shop.
	/// </summary>
	protected Rect fullScreenRect;
	
	public virtual int GetID() {
		return _ID;
	}
	
	/// <summary>
	/// fullScreenRect is captured here, so a later screen size change is not reflected.
	/// </summary>
	public virtual void Init(int id, OverlayDisplay overlayDisplay) {
		_ID = id;
		_overlayDisplay = overlayDisplay;
		
		fullScreenRect = new Rect(0, 0, Screen.width, Screen.height);
	}
	
	/// <summary>
	/// Empty defaults, so screens that only draw, such as the loading screen, can leave them alone.
	/// </summary>
	public virtual void Start() {

	}
	public virtual void Update() {

	}
	
	/// <summary>
	/// Subclasses draw here with GUI.Label and GUI.DrawTexture, which Unity accepts only during its
	/// GUI pass.
	/// </summary>
	public virtual void On_GUI() {

	}
	
	/// <summary>
	/// Scales only the position from the 480x320 layout and keeps width and height in pixels. On
	/// 960x640, (330,220) becomes (660,440).
	/// </summary>
	public virtual Rect AdjustRect(Rect rc) {
		// The field is a float, so dividing first keeps the fraction. On 960x640, an x of 40
		// becomes 80.
		rc.x = rc.x/480 * Screen.width;
		rc.y = rc.y/320 * Screen.height;
					
		return rc;
	}
	
	/// <summary>
	/// Scales position and size from the 480x320 layout. Aspect is not preserved, so non-3:2
	/// screens stretch.
	/// </summary>
	public virtual Rect AdjustRectAndSize(Rect rc) {
		rc.x		= rc.x/480 * Screen.width;
		rc.y		= rc.y/320 * Screen.height;
		rc.width		= rc.width/480 * Screen.width;
		rc.height		= rc.height/320 * Screen.height;
					
		return rc;
	}
	
	/// <summary>
	/// Changes only how the button is drawn and reports no press. Because it checks the held state
	/// each call, a finger dragged onto the button also shrinks it. A held 100x50 button at (10,10)
	/// becomes (15,12.5,90,45).
	/// </summary>
	public virtual Rect GetButtonRect (Rect orgRect) {
		Rect newRect;
		bool touched;
		
		// GUI coordinates have y going down while Input has y going up, hence the flip.
		Vector2 mpos = new Vector2(Input.mousePosition.x, Screen.height-Input.mousePosition.y);
		
		touched = Input.GetMouseButton( 0 );
		if(touched && orgRect.Contains(mpos)) {
			// While held, the button shrinks to 90% around its centre (5% inset on each side) as
			// press feedback.
			newRect = new Rect(orgRect.x + orgRect.width*0.05f, orgRect.y + orgRect.height*0.05f, 
								orgRect.width*0.9f, orgRect.height*0.9f);
			return newRect;
		}
		
		return orgRect;
	}
	
	/// <summary>
	/// Returns true on every frame the button is held over the rect, not only on the frame the
	/// press starts.
	/// </summary>
	public virtual bool GetButtonDown (Rect btnRect) {
		Vector2 mpos = new Vector2(Input.mousePosition.x, Screen.height-Input.mousePosition.y);
		
		bool touched = Input.GetMouseButton( 0 );
		if(touched && btnRect.Contains(mpos))	return true;
		
		return false;
	}
}

/// <summary>
/// Draws the title art and a best-record text block. Both are built from SaveData when the screen
/// starts.
/// </summary>
[System.Serializable]
public class OVS_MainMenu : OverlayState {
	protected Rect titleRect;
	protected Rect titleSrcRect;
	protected Rect bestRecordRect;
	protected string bestRecordText;
	
	public OVS_MainMenu() {
		// The constructor scales with the screen size at construction time.
		titleRect = new Rect(40, 7, 400, 132);
		// UV source rect that draws only the top third of the title texture.
		titleSrcRect = new Rect(0.0f, 0.67f, 1.0f, 0.33f);
		// Only the position is scaled, so the 130x90 label box stays in pixels on any screen.
		bestRecordRect = new Rect(330, 220, 130, 90);
		
		// On 960x640 the title becomes (80,14,800,264).
		titleRect = AdjustRectAndSize(titleRect);
		bestRecordRect = AdjustRect(bestRecordRect);
	}
	
	public override void Start() {
		// The load runs before the best* fields are read, so the text reflects saved data.
		SaveData.LoadBestRecord();
		// The text is built once per Start, so a new record shows only after Start runs again.
		bestRecordText =   "-Best Record-\nStage : " + SaveData.bestStage
						 + "\nKills : " + SaveData.bestKills
						 + "\nDifficulty : ";
		// Any value other than 0 or 1 shows as Hard.
		if(SaveData.bestDifficulty == 0)		bestRecordText += "Easy";
		else if(SaveData.bestDifficulty == 1)	bestRecordText += "Normal";
		else									bestRecordText += "Hard";
	
	}
	
	public override void Update() {

	}
	
	public override void On_GUI() {
		// The four zeros are border sizes, so the source area stretches as a whole.
		Graphics.DrawTexture(titleRect, _overlayDisplay.titleTexture, titleSrcRect, 0, 0, 0, 0);
		GUI.Label(bestRecordRect, bestRecordText, _overlayDisplay.GetLabelGUIStyle(1));
	}
}

/// <summary>
/// Cycles five banner images behind a text image until any tap releases, then returns to the main
/// menu.
/// </summary>
[System.Serializable]
public class OVS_BannerMode : OverlayState {
	protected Rect bannerRect;
	protected Rect bannerTextRect;
	protected Texture[] bannerTextures;
	protected Texture bannerTextTexture;
	
	/// <summary>
	/// The reference time for the banner cycle.
	/// </summary>
	protected float bannerStartTime;
	
	public OVS_BannerMode() {
		bannerRect = new Rect(0, 0, 480, 320);
		bannerTextRect = new Rect(0, 0, 391, 175);
		
		// The length of five matches the load loop and the modulo in On_GUI.
		bannerTextures = new Texture[5];
		
		bannerRect = AdjustRectAndSize(bannerRect);
		bannerTextRect = AdjustRectAndSize(bannerTextRect);
	}
	
	public override void Start() {
		// Taken at Start, so each entry begins again from the first banner.
		bannerStartTime = Time.time;
		
		LoadBanners();
	}
	
	public override void Update() {		
		// Any tap release leaves the banners and returns to the main menu.
		if((Input.touchCount > 0 && Input.touches[0].phase == TouchPhase.Ended) ||
			Input.GetMouseButtonUp(0) ) {
			// References are cleared before the state switch, so the textures are not held while
			// the menu shows.
			UnLoadBanners();
			
			GameManager.instance.BackToMainMenu();
			_overlayDisplay.SetNoneState();
		}
	}
	
	public override void On_GUI() {
		// Each banner shows for 3 seconds, then the display wraps over all five. At 7 seconds it
		// is index 2.
		int i = (int)(Time.time - bannerStartTime);
		// After 15 seconds the cycle wraps: at 16 s, 16/3 is 5 and 5 % 5 is 0.
		int tidx = (i/3) % bannerTextures.Length;
			
		// The banner is drawn with a dark grey tint under the text image.
		Graphics.DrawTexture(bannerRect, bannerTextures[tidx], new Rect(0.0f, 0.0f, 1.0f, 1.0f), 0, 0, 0, 0, new Color(0.25f, 0.25f, 0.25f, 1));
		GUI.DrawTexture(bannerTextRect, bannerTextTexture); // no-aspect
	}
	
	public virtual void LoadBanners() {
		// A missing asset logs and leaves a null slot. Drawing that slot later is not guarded.
		for(int i=0; i<5; ++i) {
			// Loads Banner/Banner0 to Banner/Banner4 from a Resources folder.
			Object asset = Resources.Load("Banner/Banner"+i);
			
			if(asset == null)	Debug.Log("null!!");
			// The as-cast also yields null when the asset exists but is not a Texture.
			bannerTextures[i] = asset as Texture;
		}
		
		// The flag chooses which text image is loaded.
		if(Constants.instance.isKoreaVersion)
			bannerTextTexture = Resources.Load("Banner/BannerTextKor") as Texture;
		else
			bannerTextTexture = Resources.Load("Banner/BannerText") as Texture;
	}
	
	/// <summary>
	/// Only clears the references, and Resources.UnloadAsset is never called.
	/// </summary>
	public virtual void UnLoadBanners() {
		for(int i=0; i<5; ++i) {
			bannerTextures[i] = null;
		}
		
		bannerTextTexture = null;
	}
}

/// <summary>
/// Shows six save-slot buttons, each labelled with info read from SaveData when the screen starts.
/// </summary>
[System.Serializable]
public class OVS_SaveSlot : OverlayState {
	protected Rect selectSlotTextRect;
	protected Rect saveSlot1stRect;
	/// <summary>
	/// One entry per slot, indices 0 to 5, filled in Start.
	/// </summary>
	protected string[] saveSlotInfoText;
	
	public OVS_SaveSlot() {
		selectSlotTextRect = new Rect(165, 15, 140, 45);
		saveSlot1stRect = new Rect(8, 70, 148, 96);
		saveSlotInfoText = new string[6];
		
		selectSlotTextRect = AdjustRectAndSize(selectSlotTextRect);
		saveSlot1stRect = AdjustRectAndSize(saveSlot1stRect);
	}
	
	public override void Start() {
		for(int i=0; i<6; ++i) {
			// Slot info is read once per Start and is not refreshed while the screen is shown.
			saveSlotInfoText[i] = SaveData.GetSaveSlotInfo(i);
		}
	}
	
	public override void Update() {

	}
	
	public override void On_GUI() {
		Graphics.DrawTexture(selectSlotTextRect, _overlayDisplay.selectSlotTexture );
	
		Rect rc = saveSlot1stRect;
		// Six slots in a 3x2 grid. After the third slot, x resets to the left column (about 8/480)
		// and y moves down a row. The label uses the unpressed rect, so the text does not shrink.
		for(int i=0; i<6; ++i) {
			Rect bRect = GetButtonRect(rc);
			Graphics.DrawTexture(bRect, _overlayDisplay.saveSlotTexture);
			GUI.Label(rc, saveSlotInfoText[i], _overlayDisplay.GetLabelGUIStyle(1));
			
			if(i==2)	{
				rc.x = 0.017f*Screen.width;
				// On 480x320 the row step is 104 pixels, so the first row sits at y 70 and the
				// second at 174.
				rc.y += 0.325f*Screen.height;
			}
			else	{
				// The column step is about 160 pixels on 480 width, giving x of 8, 168 and 328
				// with 148-wide slots.
				rc.x += 0.333f*Screen.width;
			}
		}
	}
}

/// <summary>
/// Draws a title and two character portraits as pressable images. No input is handled here.
/// </summary>
[System.Serializable]
public class OVS_SelectChar : OverlayState {
	protected Rect selectCharTextRect;
	protected Rect charSlot1stRect;
	
	public OVS_SelectChar() {
		selectCharTextRect = new Rect(140, 30, 200, 50);
		charSlot1stRect = new Rect(90, 120, 128, 128);
		
		selectCharTextRect = AdjustRectAndSize(selectCharTextRect);
		charSlot1stRect = AdjustRectAndSize(charSlot1stRect);
		
		// Forces the slot square, using the smaller scaled side, so portraits are not stretched.
		float maxSize = Mathf.Min(charSlot1stRect.width, charSlot1stRect.height);
		// On 1136x640 the scaled slot is about 303x256 and becomes 256x256.
		charSlot1stRect.width = maxSize;
		charSlot1stRect.height = maxSize;
	}
	
	public override void Start() {
	}
	
	public override void Update() {

	}
	
	public override void On_GUI() {
		Graphics.DrawTexture(selectCharTextRect, _overlayDisplay.selectCharTexture );
	
		Rect rc = charSlot1stRect;
		
		Rect bRect = GetButtonRect(rc);
		Graphics.DrawTexture(bRect, _overlayDisplay.charWarriorTexture);

		// The second character sits 172/480 of the width to the right.
		rc.x += 0.3583f*Screen.width;
		bRect = GetButtonRect(rc);
		Graphics.DrawTexture(bRect, _overlayDisplay.charVampireTexture);
	}
}

/// <summary>
/// Offers two ways back after the player falls: spend a stored item, or take PenaltyRebirth. Input
/// stays paused while the menu is up.
/// </summary>
[System.Serializable]
public class OVS_RebirthMenu : OverlayState {
	protected Rect rebirthMenuRect1;
	protected Rect rebirthMenuRect2;
	/// <summary>
	/// A copy cached in Start and used only by the label.
	/// </summary>
	protected int rebirthItemCount;
	
	public OVS_RebirthMenu() {
		rebirthMenuRect1 = new Rect(140, 60, 200, 100);
		rebirthMenuRect2 = new Rect(140, 180, 200, 100);

		rebirthMenuRect1 = AdjustRectAndSize(rebirthMenuRect1);
		rebirthMenuRect2 = AdjustRectAndSize(rebirthMenuRect2);
	}
	
	public override void Start() {
		// Input is paused until a choice resumes it.
		GameManager.instance.PauseWithInput( true );
		
		// The slot comes from GameManager, so item counts are kept per save slot.
		int sSlot = GameManager.instance.GetSaveSlot();
		rebirthItemCount = SaveData.GetRebirthItemCount( sSlot );
	}
	
	public override void Update() {
		// Acts on release, so pressing a button and releasing elsewhere does nothing.
		if(Input.GetMouseButtonUp(0)){
			Vector2 mpos = new Vector2(Input.mousePosition.x, Screen.height-Input.mousePosition.y);
			
			if( rebirthMenuRect1.Contains( mpos ) ) {
				int sSlot = GameManager.instance.GetSaveSlot();
			
				// The count is reread here rather than using the cached value, because it may have
				// changed after a purchase.
				if( SaveData.GetRebirthItemCount( sSlot ) > 0)
				{
					// The menu is closed and input resumed before the item is spent and Rebirth
					// runs.
					_overlayDisplay.SetNoneState();
					GameManager.instance.PauseWithInput( false );
					
					// The decrement is saved immediately so the used item persists.
					SaveData.SetRebirthItemCount( sSlot, SaveData.GetRebirthItemCount( sSlot ) - 1 );
					SaveData.Save( sSlot );
					
					GameManager.instance.Rebirth();
				}
				else
				{
					// With no items, this opens the purchase flow and stays in this menu.
					_overlayDisplay.PurchasePremiumItem( 9 );
				}
				
				// The sound plays for both the use and the buy branch.
				_overlayDisplay.PlayButtonSound();
			}
			else if( rebirthMenuRect2.Contains( mpos ) ) {
				// This branch leaves the rebirth item count unchanged.
				_overlayDisplay.SetNoneState();
				GameManager.instance.PauseWithInput( false );
				GameManager.instance.PenaltyRebirth();
				_overlayDisplay.PlayButtonSound();
			}
		}
	}
	
	public override void On_GUI() {
		// Labels use the unpressed rect, so the text does not move when the button shrinks.
		Rect bRect = GetButtonRect(rebirthMenuRect1);
		Graphics.DrawTexture(bRect, _overlayDisplay.saveSlotTexture );

		// Uses the count cached in Start, so the label updates only when the menu restarts.
		if( rebirthItemCount > 0 )
			GUI.Label (rebirthMenuRect1, "Use rebirth item\nRemains : " + rebirthItemCount+"", _overlayDisplay.GetLabelGUIStyle(1));
		else
			GUI.Label (rebirthMenuRect1, "Buy rebirth item\nYou can revive\nwithout penalty.", _overlayDisplay.GetLabelGUIStyle(1));
		
		bRect = GetButtonRect( rebirthMenuRect2 );
		Graphics.DrawTexture(bRect, _overlayDisplay.saveSlotTexture );
		GUI.Label (rebirthMenuRect2, "Revive with penalty\nYou will lose money\nyou earned!", _overlayDisplay.GetLabelGUIStyle(1));
	}
}

/// <summary>
/// A horizontally scrolling shop of items in two-row columns. Drag scrolls, and a short tap buys a
/// purchasable item, opens the CP purchase or goes back.
/// </summary>
[System.Serializable]
public class OVS_PremiumShop : OverlayState {
	protected Rect premiumShopTextRect;
	protected Rect premiumItem1stRect;
	protected Rect premiumPointRect;
	protected Rect premiumBackBtnRect;
	
	/// <summary>
	/// Source of the item list and count, created once in the constructor.
	/// </summary>
	protected PremiumItemManager premiumItemMgr;

	/// <summary>
	/// Drag tracking. lastPosX holds the pointer x from the previous frame, and distMovedX the
	/// total travel since the press.
	/// </summary>
	protected float posAtInputDownX;
	protected float posAtInputDownY;
	protected float distMovedX;
	protected int lastPosX;
	
	/// <summary>
	/// Scroll offset in pixels, kept at 0 or below by Update.
	/// </summary>
	protected int offsetX;
	protected int totalWidth;
	
	/// <summary>
	/// Read in Start, so the label does not change until Start runs again.
	/// </summary>
	protected int CPoint;
	
	public OVS_PremiumShop() {
		premiumShopTextRect = new Rect(140, 0, 200, 50);
		premiumItem1stRect = new Rect(5, 60, 220, 100);
		premiumPointRect = new Rect(340, 5, 120, 40);
		premiumBackBtnRect = new Rect(192, 270, 96, 48);
		
		premiumItemMgr = new PremiumItemManager();
		
		premiumShopTextRect = AdjustRectAndSize(premiumShopTextRect);
		premiumItem1stRect = AdjustRectAndSize(premiumItem1stRect);
		premiumPointRect = AdjustRectAndSize(premiumPointRect);
		premiumBackBtnRect = AdjustRectAndSize(premiumBackBtnRect);
		
		// Items are laid out in columns of two, so this is the column count rounded up. Each
		// column is 0.48 screen widths.
		int count = premiumItemMgr.GetPremiumItemCount()/2;
		if(premiumItemMgr.GetPremiumItemCount()%2 == 1)
			count++;
		totalWidth = (int)(count*0.48f * Screen.width);
	}
	
	public override void Start() {
		// The manager is told the shop opened before input is paused and the points are read.
		premiumItemMgr.OnPremiumShopOpen();
		
		GameManager.instance.PauseWithInput( true );
		
		CPoint = SaveData.GetCPoint();
	}
	
	public override void Update() {
		if(Input.GetMouseButtonDown(0)) {
			// lastPosX is reset on press, so the first drag delta is zero instead of a jump from
			// the last gesture.
			posAtInputDownX = lastPosX = (int)Input.mousePosition.x;
			posAtInputDownY = Input.mousePosition.y;
			distMovedX = 0.0f;
		}
		
		if(Input.GetMouseButton(0)) {
			// Dragging scrolls horizontally. offsetX is clamped between 0 and the negative
			// overflow, so content never leaves a gap on the right.
			offsetX += (int)((Input.mousePosition.x-lastPosX));
			distMovedX += Mathf.Abs(Input.mousePosition.x-lastPosX);
			lastPosX = (int)Input.mousePosition.x;
			// With totalWidth 691 on a 480-wide screen, offsetX stays between -211 and 0.
			if(offsetX > 0)		offsetX = 0;
			if(offsetX < 0-totalWidth+Screen.width)
				offsetX = 0-totalWidth+Screen.width;
		}
		
		if(Input.GetMouseButtonUp(0)){
			// A release counts as a tap only if the pointer moved less than 10% of the screen
			// width in total. Larger moves were drags.
			if( distMovedX < Screen.width*0.1f)
			{
				Vector2 mpos = new Vector2(Input.mousePosition.x, Screen.height-Input.mousePosition.y);
				
				if( premiumPointRect.Contains( mpos ) ) {
					// Checked in order: the point button, then the back button, then the items.
					_overlayDisplay.StartPurchaseCPoint( true, null );
					_overlayDisplay.PlayButtonSound();
				}
				else if( premiumBackBtnRect.Contains( mpos ) ) {
					_overlayDisplay.SetNoneState();
					
					// Closing the shop during STANDBY returns to the revive menu it was opened
					// from.
					if(GameManager.instance.GetCurState() == GameState.STANDBY)
						_overlayDisplay.StartRebirthMenu();
					
					_overlayDisplay.PlayButtonSound();
				}
				else {
					// The scroll offset is applied so hit rects match where On_GUI drew the items.
					Rect rc = premiumItem1stRect;
					rc.x+=offsetX;
					// Hit-testing walks the same two-row column layout as On_GUI, skipping the
					// same items from other game modes.
					int curGameModeID = GameManager.instance.GetGameMode().GetGameModeID();
					int shown = 0;
					for(int i=0; i<premiumItemMgr.GetPremiumItemCount(); ++i) {
						PremiumItem item = premiumItemMgr.GetPremiumItem(i);
						if( item.GetGameModeID() != 2 && item.GetGameModeID() != curGameModeID )
							continue;
						
						if( rc.Contains( mpos )) {
							
							// A hit on an item that cannot be bought is ignored, and the walk
							// continues.
							if(item.IsPurchasable()) {
								_overlayDisplay.PurchasePremiumItem( true, item );
								_overlayDisplay.PlayButtonSound();
								break;
							}
						}
					
						// An even count moves down a row (110 pixels on 320 height). An odd count
						// moves to the next column (230 pixels on 480 width) and back to the top
						// row. On_GUI must step the same way.
						if(shown++%2 == 0)	rc.y += 0.34375f*Screen.height;
						else			{
							rc.x += 0.48f*Screen.width;
							rc.y = premiumItem1stRect.y;
						}
					}
				}
			}	
		}
	}
	
	public override void On_GUI() {
		int curGameModeID = GameManager.instance.GetGameMode().GetGameModeID();
	
		// The full-screen background is drawn first, so everything else sits on top.
		Graphics.DrawTexture(fullScreenRect, _overlayDisplay.backgroundTexture );
	
		Graphics.DrawTexture(premiumShopTextRect, _overlayDisplay.premiumShopTitleTexture );
	
		// A UnityScript Array, indexed and cast one element at a time.
		Array itemArray = premiumItemMgr.GetPremiumItemArray();
		Rect rc = premiumItem1stRect;
		rc.x+=offsetX;
		Rect bRect;
		int shown = 0;
		
		for(int i=0; i<itemArray.Count; ++i) {
			PremiumItem item = itemArray[i] as PremiumItem;
			
			// Shows only items for the current mode or for mode ID 2, which shows in every mode. A
			// skipped item does not advance rc, and the next shown item takes its place.
			if( item.GetGameModeID() != 2 && item.GetGameModeID() != curGameModeID )
				continue;
			
			if(item.IsPurchasable()) {
				bRect = GetButtonRect(rc);
				Graphics.DrawTexture(bRect, _overlayDisplay.saveSlotTexture);
			}
			else {
				// Items that cannot be bought are drawn dim and half transparent, with no press
				// feedback.
				Graphics.DrawTexture(rc, _overlayDisplay.saveSlotTexture, new Rect(0.0f, 0.0f, 1.0f, 1.0f), 0, 0, 0, 0, new Color( 0.2f, 0.2f, 0.2f, 0.5f ) );
			}
			
			Rect iRect;
			// On 480x320 the icon sits 12 px right and 24 px down inside the slot, sized 48x48.
			iRect = new Rect( rc.x+Screen.width*0.025f, rc.y+Screen.height*0.075f, Screen.width*0.1f, Screen.height*0.15f );
			if(item.IsPurchasable()) {
				bRect = iRect;
				// The icon nudges right while pressed, since it is drawn separately from the
				// shrinking button.
				if(GetButtonDown(rc))	bRect.x += rc.width*0.05f;
				Graphics.DrawTexture(bRect, _overlayDisplay.premiumIconTexture, item.GetIconRect(), 0, 0, 0, 0);
			}
			else {
				Graphics.DrawTexture(iRect, _overlayDisplay.premiumIconTexture, item.GetIconRect(), 0, 0, 0, 0, new Color( 0.2f, 0.2f, 0.2f, 0.5f));
			}
			
			// The text starts over the last 30% of the icon, and its width is the slot width minus
			// the icon width, which is 172 on 480 wide.
			Rect tRect = new Rect(iRect.x + iRect.width*0.7f, rc.y, rc.width - iRect.width, rc.height);
			GUI.Label(tRect, item.GetDescription(), _overlayDisplay.GetLabelGUIStyle(1));
			if(shown++%2 == 0)	rc.y += 0.34375f*Screen.height;
			else			{
				rc.x += 0.48f*Screen.width;
				rc.y = premiumItem1stRect.y;
			}
		}
		
		rc = premiumBackBtnRect;
		bRect = GetButtonRect(rc);
		Graphics.DrawTexture(bRect, _overlayDisplay.backButtonTexture);

		rc = premiumPointRect;
		bRect = GetButtonRect(rc);
		Graphics.DrawTexture(bRect, _overlayDisplay.cpointTexture);
		// The CP label uses the unpressed rect, so the number stays still while pressed.
		GUI.Label(rc, CPoint+" CP", _overlayDisplay.GetLabelGUIStyle(1));
	}
}

/// <summary>
/// Draws only the loading image. Start and Update keep the base no-ops.
/// </summary>
[System.Serializable]
public class OVS_Loading : OverlayState
{
	/// <summary>
	/// The field initializer runs before the constructor body, so these values are in 480x320 units
	/// until scaled.
	/// </summary>
	protected Rect textRect = new Rect(155.6f,140.48f,168.8f,39.04f);
	
	
	public OVS_Loading()
	{
		textRect=AdjustRectAndSize(textRect);
	}
	
	
	public override void On_GUI () 
	{	
		Graphics.DrawTexture(textRect,_overlayDisplay.loadingTexture);
	}	

}

[System.Serializable]
public class OVS_Difficulty	 : OverlayState
{
	/// <summary>
	/// In 480x320 units and scaled in the constructor. This screen draws only the difficulty title.
	/// </summary>
	protected Rect textRect = new Rect(144,30,192,48);
	
	
	public OVS_Difficulty()
	{
		textRect=AdjustRectAndSize(textRect);
	}
	
	public override void On_GUI () 
	{	
		Graphics.DrawTexture(textRect,_overlayDisplay.difficultyTitleTexture);
	}
}

[System.Serializable]
public class OVS_Credit	: OverlayState
{
	/// <summary>
	/// A 256x256 box in 480x320 units, which becomes non-square on screens that are not 3:2.
	/// </summary>
	protected Rect drawRect = new Rect(112,10,256,256);
	
	public OVS_Credit()
	{
		drawRect=AdjustRectAndSize(drawRect);
	}
	
	public override void On_GUI () 
	{	
		Graphics.DrawTexture(drawRect,_overlayDisplay.creditTexture);
	}	
}

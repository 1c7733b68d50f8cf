/*
 * Builds the twelve overlay screens once in Awake and passes OnGUI and Update to whichever one is
 * current. StartState shows this object and starts a screen by ID, and SetNoneState hides it and
 * resumes the game with input. Premium purchases pause the game with input, then open the purchase
 * screen or the not-enough screen by comparing saved CPoints with the price. GameManager polls
 * GetCurState every frame and, when no screen is set, restarts the rebirth menu or the title for
 * its state.
 */
using UnityEngine;
[System.Serializable]
public class OverlayDisplay : MonoBehaviour
{
	public GUISkin guiSkin;
	public Texture titleTexture;
	public Texture saveSlotTexture;
	public Texture selectSlotTexture;
	public Texture selectCharTexture;
	public Texture charWarriorTexture;
	public Texture charVampireTexture;
	
	/// <summary>
	/// Filled in Awake from the skin: index 0 is the Label style, 1 textarea and 2 textfield;
	/// GetLabelGUIStyle only accepts 0 to 2.
	/// </summary>
	protected GUIStyle[] labelGUIStyle=new GUIStyle[3];
	
	public Texture backButtonTexture;
	
	//main menu
	public Texture backgroundTexture;	
	
	//premium shop
	public Texture premiumShopTitleTexture;
	public Texture premiumIconTexture;
	
	public Texture cpointTexture;
	
	public Texture loadingTexture;
	
	public Texture difficultyTitleTexture;
	
	public Texture creditTexture;
	
	public Texture yesButtonTexture;
	public Texture noButtonTexture;
	
	//audio
	public AudioSource audioObj;
	public AudioClip buttonSound;
	
	//overlay state
	protected OverlayState curState;
	protected UnityScript.Lang.Array stateArray=new UnityScript.Lang.Array();

	public virtual GUIStyle GetLabelGUIStyle(int index)
	{
		return labelGUIStyle[index];
	}
	
	[Boo.Lang.DuckTyped]
	public virtual object GetCurState()
	{
		// With no screen, a boxed -1 is returned instead of null, so callers that test for an
		// OverlayState read it as no screen.
		if(curState==null)
			return -1;
		else
			return curState;
	}
	
	public virtual OverlayState GetState(int stateID)
	{
		// The index equals the state ID only because InitOverlayStates adds each screen in the
		// same order as the ID it passes to Init.
		return (OverlayState)stateArray[stateID];
	}

	public virtual void Awake () 
	{
		labelGUIStyle[0]=guiSkin.GetStyle("Label");
		labelGUIStyle[1]=guiSkin.GetStyle("textarea");
		labelGUIStyle[2]=guiSkin.GetStyle("textfield");
		
		// Screens at least 960 pixels wide get the fonts with the _1 suffix; narrower screens get
		// the plain ones.
		if(Screen.width>=960)
		{
			labelGUIStyle[0].font=(Font)Resources.Load("Font/COASBL_1");
			labelGUIStyle[1].font=(Font)Resources.Load("Font/MAILRAYS_Small_1");  
		}
		else
		{
			labelGUIStyle[0].font=(Font)Resources.Load("Font/COASBL");
			labelGUIStyle[1].font=(Font)Resources.Load("Font/MAILRAYS_Small");
		}
		// Turns off Unity's layout pass for OnGUI, so screens drawn here cannot use GUILayout
		// calls.
		useGUILayout=false;
		InitOverlayStates();
	}
	
	public virtual void InitOverlayStates()
	{
		// Keep each Add in step with its Init ID; inserting a screen out of order would make
		// GetState and StartState return the wrong one.
		OVS_MainMenu state=new OVS_MainMenu();
		state.Init(0,this);
		stateArray.Add(state);
		
		OVS_BannerMode state1=new OVS_BannerMode();
		state1.Init(1,this);
		stateArray.Add(state1);
		
		OVS_SaveSlot state2=new OVS_SaveSlot();
		state2.Init(2,this);
		stateArray.Add(state2);
		
		OVS_SelectChar state3=new OVS_SelectChar();
		state3.Init(3,this);
		stateArray.Add(state3);
		
		OVS_RebirthMenu state4=new OVS_RebirthMenu();
		state4.Init(4,this);
		stateArray.Add(state4);
		
		OVS_PremiumShop state5=new OVS_PremiumShop();
		state5.Init(5,this);
		stateArray.Add(state5);
		
		OVS_PurchaseItem state6=new OVS_PurchaseItem();
		state6.Init(6,this);
		stateArray.Add(state6);
		
		OVS_NotEnoughCPoint state7=new OVS_NotEnoughCPoint	();
		state7.Init(7,this);
		stateArray.Add(state7);
		
		
		OVS_PurchaseCPoint state8=new OVS_PurchaseCPoint();
		state8.Init(8,this);
		stateArray.Add(state8);
		
		OVS_Loading state9=new OVS_Loading();
		state9.Init(9,this);
		stateArray.Add(state9);
		
		OVS_Difficulty state10=new OVS_Difficulty	();
		state10.Init(10,this);
		stateArray.Add(state10);
		
		OVS_Credit state11=new OVS_Credit();
		state11.Init(11,this);
		stateArray.Add(state11);
		
	}

	public virtual void OnGUI()
	{      
 		if(curState!=null)
			curState.On_GUI();	
	}	
	
	public virtual void Update()
	{
		if(curState!=null)
			curState.Update();
	}
	
	public virtual void PlayButtonSound()
	{
		if(Option.soundON)
		{
			audioObj.clip=buttonSound;
	    	audioObj.Play();
		}
	}
	
	public virtual void SetNoneState()
	{
		// Deactivating the object also stops OnGUI and Update here until StartState turns it back
		// on.
		this.gameObject.active=false;
		curState=null;
		GameManager.instance.PauseWithInput(false);
		
		// An open shop redraws its products once the overlay closes.
		if(Shop.instance.isCurrentShopping())
			Shop.instance.RefreshAllProducts(); 
	}
	
	public virtual void StartState(int stateID)
	{
		// The object is activated before the screen's Start so that it is drawn and updated in the
		// next frame.
		this.gameObject.active=true;
		curState=(OverlayState)stateArray[stateID];
		curState.Start();
	}
	
	public virtual void StartMainMenu()
	{
		StartState(0);
	}
	
	
	public virtual void StartBanner()
	{
		StartState(1);
	}
	
	public virtual void StartSaveSlotSelection()
	{
		StartState(2);
	}
	
	public virtual void StartSelectChar()
	{
		StartState(3);
	}
	
	public virtual void StartRebirthMenu()
	{
		StartState(4);
	}
	
	public virtual void StartPremiumShop()
	{
		StartState(5);
	}
	
	public virtual void StartPurchaseItem(PremiumItem item)
	{
		StartState(6);
		
		// StartState has just set curState, so this cast gets the purchase screen;
		// PurchasePremiumItem may then overwrite the back flag set here.
		OVS_PurchaseItem state=(OVS_PurchaseItem)curState;
		state.SetSelectedItem(item);
		state.SetBackToPremiumShop(true);
	}
	
	public virtual void StartNotEnoughCPoint(bool backToPremiumShop,PremiumItem selectedItem)
	{
		StartState(7);
		
		OVS_NotEnoughCPoint state=(OVS_NotEnoughCPoint)curState;
		state.SetBackToPremiumShop(backToPremiumShop);
		state.SetSelectedItem(selectedItem);
	}
	
	public virtual void StartPurchaseCPoint(bool backToPremiumShop,PremiumItem selectedItem)
	{
		StartState(8);
		
		OVS_PurchaseCPoint state=(OVS_PurchaseCPoint)curState;
		state.SetBackToPremiumShop(backToPremiumShop);
		state.SetSelectedItem(selectedItem);
	}
	
	public virtual void StartLoading()
	{
		StartState(9);
	}
	
	public virtual void StartDifficulty()
	{
		StartState(10);
	}

	public virtual void StartCredit()
	{
		StartState(11);
	}
	

	public virtual void PurchasePremiumItem(int ID)
	{
		// Purchases by ID never return to the premium shop afterwards.
		PremiumItem item=PremiumItemManager.instance.GetPremiumItem(ID);
		PurchasePremiumItem(false,item);
	}
	
	public virtual void PurchasePremiumItem(bool backToPremiumShop,PremiumItem item)
	{
		// An item that cannot be bought returns before the pause and the button sound.
		if(item.IsPurchasable()==false)
			return;
			
		GameManager.instance.PauseWithInput(true);
			
			
		// With 30 CPoints, a price of 30 opens the purchase screen, and a price of 31 opens the
		// not-enough screen.
		if(SaveData.GetCPoint()>=item.GetPrice())
		{
			StartPurchaseItem(item);
			
			OVS_PurchaseItem state=(OVS_PurchaseItem)curState;
			state.SetBackToPremiumShop(backToPremiumShop);
		}
		else
		{
			StartNotEnoughCPoint(backToPremiumShop,item);
		}
		
		PlayButtonSound();
	}

}

/*
 * Holds three overlay screens of the premium shop's buying flow, each drawn in On_GUI and polled
 * for a released touch in Update. OVS_PurchaseItem pays for a chosen premium item with CP.
 * OVS_NotEnoughCPoint offers to buy CP instead and hands its item and return flag to
 * OVS_PurchaseCPoint. That screen runs the iOS store purchase and, once it succeeds, goes back to
 * buying the item. In each GoBack, backToPremiumShop decides whether the shop reopens or the
 * overlay closes.
 */
using UnityEngine;

/// <summary>
/// Asks whether to buy selectedItem. The item must be set before the screen runs, since Update and
/// On_GUI use it without a check.
/// </summary>
[System.Serializable]
public class OVS_PurchaseItem : OverlayState
{
	
	protected PremiumItem selectedItem;
	protected bool backToPremiumShop=true;
	
	protected Rect textRect = new Rect(20,20,440,90);
	protected Rect itemDescRect = new Rect(140,120,220,100);
	protected Rect yesButtonRect = new Rect(165,240,64,32);
	protected Rect noButtonRect	= new Rect(251,240,64,32);
	
	public OVS_PurchaseItem()
	{
		// The rects are written in fixed layout units and go through AdjustRectAndSize once, here.
		// Hit tests and drawing then use the adjusted values.
		textRect=AdjustRectAndSize(textRect);
		itemDescRect=AdjustRectAndSize(itemDescRect);
		yesButtonRect=AdjustRectAndSize(yesButtonRect);
		noButtonRect=AdjustRectAndSize(noButtonRect);
	}
	
	public virtual void SetBackToPremiumShop(bool b)
	{
		backToPremiumShop=b;
	}
	
	public virtual void SetSelectedItem(PremiumItem item)	
	{
		selectedItem=item;
	}
	
	public override void Start () 
	{
	}
	
	
	public override void Update () 
	{
		if(Input.GetMouseButtonUp(0))
		{
			// Input.mousePosition counts y from the bottom while GUI rects count from the top, so
			// y is flipped before the hit test.
			Vector2 screenPoint=new Vector2(Input.mousePosition.x,Screen.height-Input.mousePosition.y);  
			
			if(yesButtonRect.Contains(screenPoint))
			{
			    // The CP are taken and the game saved only when OnPurchase reports success. The
			    // item list refreshes and the screen goes back either way.
			    if(selectedItem.OnPurchase())
			    {
			    	SaveData.SetCPoint(SaveData.GetCPoint()-selectedItem.GetPrice());
        			GameManager.instance.SaveGame();
        			
        			FlurryLogHelper.Event_BuyPremiumItem(selectedItem.GetID());
			    }
			    
				PremiumItemManager.instance.RefreshItems();
				
				GoBack();
			}
			else if(noButtonRect.Contains(screenPoint))
			{
				GoBack();
			}
		}
	}
	
	public virtual void GoBack()
	{
        if(backToPremiumShop)
        	_overlayDisplay.StartPremiumShop();
        else
        	_overlayDisplay.SetNoneState();
	}
	
	public override void On_GUI () 
	{
		Graphics.DrawTexture(fullScreenRect,_overlayDisplay.backgroundTexture);
		
		GUI.Label(textRect,"Do you want to buy?\nYou have "+SaveData.GetCPoint()+" CP",_overlayDisplay.GetLabelGUIStyle(2));
		
		Graphics.DrawTexture(itemDescRect,_overlayDisplay.saveSlotTexture);
		// The icon box is sized from the screen: on a 480x320 screen it is 48x48, placed 12 px
		// right of and 24 px below the description box's corner.
		Rect itemIconRect=new Rect(itemDescRect.x+Screen.width*0.025f,itemDescRect.y+Screen.height*0.075f,Screen.width*0.1f,Screen.height*0.15f);
		
		// GetIconRect of the item picks the part of the shared premium icon texture to draw, with
		// no border insets.
		Graphics.DrawTexture(itemIconRect,_overlayDisplay.premiumIconTexture,selectedItem.GetIconRect(),0,0,0,0);
		
		
		// The text starts 70% of the way across the icon and spans the box's width minus one icon
		// width.
		Rect descTextRect=new Rect(itemIconRect.x+itemIconRect.width*0.7f,itemDescRect.y,itemDescRect.width-itemIconRect.width,itemDescRect.height);
		GUI.Label(descTextRect,selectedItem.GetDescription(),_overlayDisplay.GetLabelGUIStyle(1));
		
		
		
	    Rect rect=GetButtonRect(yesButtonRect);
			
	    Graphics.DrawTexture(rect,_overlayDisplay.yesButtonTexture);
	    
	    rect=GetButtonRect(noButtonRect);
	    Graphics.DrawTexture(rect,_overlayDisplay.noButtonTexture);
	}

}
/// <summary>
/// Offers to buy CP. Yes opens the CP purchase screen with the same return flag and item; no goes
/// back.
/// </summary>
[System.Serializable]
public class OVS_NotEnoughCPoint	 : OverlayState
{
	protected bool backToPremiumShop=true;
	protected PremiumItem	 selectedItem;
	
	protected Rect textRect = new Rect(40,60,400,100);
	protected Rect yesButtonRect = new Rect(165,220,64,32);
	protected Rect noButtonRect	= new Rect(251,220,64,32);
	
	public OVS_NotEnoughCPoint()
	{
		textRect=AdjustRectAndSize(textRect);
		yesButtonRect=AdjustRectAndSize(yesButtonRect);
		noButtonRect=AdjustRectAndSize(noButtonRect);
	}
	
	public virtual void SetBackToPremiumShop(bool b)
	{
		backToPremiumShop=b;
	}
	
	public virtual void SetSelectedItem(PremiumItem	 item)	
	{
		selectedItem=item;
	}
	
	public override void Start () 
	{
	}
	
	public virtual void GoBack()
	{
        if(backToPremiumShop)
        	_overlayDisplay.StartPremiumShop();
        else
        	_overlayDisplay.SetNoneState();
	}
	
	public override void Update () 
	{
		if(Input.GetMouseButtonUp(0))
		{
			Vector2 screenPoint=new Vector2(Input.mousePosition.x,Screen.height-Input.mousePosition.y);  
			
			if(yesButtonRect.Contains(screenPoint))
			{
				_overlayDisplay.StartPurchaseCPoint(backToPremiumShop,selectedItem);
			}
			else if(noButtonRect.Contains(screenPoint))
			{
				GoBack();
			}
		}
	}
	
	public override void On_GUI () 
	{
		Graphics.DrawTexture(fullScreenRect,_overlayDisplay.backgroundTexture);
		
		GUI.Label(textRect,"Not enough CP\nDo you want to buy CP?",_overlayDisplay.GetLabelGUIStyle(2));
				
		
	    Rect rect=GetButtonRect(yesButtonRect);
	    Graphics.DrawTexture(rect,_overlayDisplay.yesButtonTexture);
	    
	    rect=GetButtonRect(noButtonRect);
	    Graphics.DrawTexture(rect,_overlayDisplay.noButtonTexture);
	}
	

}
/// <summary>
/// Lists seven CP packs and buys one through the iOSStoreKit plugin. purchasingIndex is -1 while
/// idle and holds the pack index while a purchase waits. During the wait, input is ignored and only
/// a waiting text is drawn.
/// </summary>
[System.Serializable]
public class OVS_PurchaseCPoint : OverlayState
{	
	protected bool backToPremiumShop=true;
	protected PremiumItem selectedItem;
	
	
	protected Rect backBtnRect = new Rect(192,276,96,48);
	
	/// <summary>
	/// Packs 0 to 3 sit in a left column 65 px apart, and packs 4 to 6 in a right column 70 px
	/// apart; option n buys index n-1.
	/// </summary>
	protected Rect option1Rect = new Rect(20,20,200,60);
	protected Rect option2Rect = new Rect(20,85,200,60);
	protected Rect option3Rect = new Rect(20,150,200,60);
	protected Rect option4Rect = new Rect(20,215,200,60);
	
	protected Rect option5Rect = new Rect(260,60,200,60);
	protected Rect option6Rect = new Rect(260,130,200,60);
	protected Rect option7Rect = new Rect(260,200,200,60);

	
	protected Rect connectingTextRect = new Rect(40,100,400,100);
	
	protected string currency="USD";
    protected UnityScript.Lang.Array arrID=new UnityScript.Lang.Array();
    /// <summary>
    /// Default prices of the seven packs, which RefreshPriceInfo replaces with what the store
    /// reports.
    /// </summary>
    protected float[] prices=new float[7];

	protected int purchasingIndex=-1;
	
	public OVS_PurchaseCPoint()
	{
		backBtnRect=AdjustRectAndSize(backBtnRect);
		
		option1Rect=AdjustRectAndSize(option1Rect);
		option2Rect=AdjustRectAndSize(option2Rect);
		option3Rect=AdjustRectAndSize(option3Rect);
		option4Rect=AdjustRectAndSize(option4Rect);
		option5Rect=AdjustRectAndSize(option5Rect);
		option6Rect=AdjustRectAndSize(option6Rect);
		option7Rect=AdjustRectAndSize(option7Rect);
		
		connectingTextRect=AdjustRectAndSize(connectingTextRect);
		
		prices[0]=0.99f;
        prices[1]=2.99f;
        prices[2]=4.99f;
        prices[3]=9.99f;
        prices[4]=19.99f;
        prices[5]=29.99f;
        prices[6]=49.99f;
        
        // Store setup runs when the state object is built, not on Start, so product data is
        // requested once per instance.
        InitStoreKit();
	}
	
    public virtual void SetBackToPremiumShop(bool b)
	{
		backToPremiumShop=b;
	}
	
	public virtual void SetSelectedItem(PremiumItem item)	
	{
		selectedItem=item;
	}
	
	public virtual void InitStoreKit()
	{
        arrID.Add("CH_3000CP");
        arrID.Add("CH_10000CP");
        arrID.Add("CH_18000CP");
        arrID.Add("CH_40000CP");
        arrID.Add("CH_90000CP");
        arrID.Add("CH_150000CP");
        arrID.Add("CH_240000CP");
       
		iOSStoreKit.StartStoreKit();
		
  		// The plugin is given the name of the GameObject it sends its messages to.
  		iOSStoreKit.SetSendMsgObjName("Scripts");

		// The arrID index i and the option button for index i name the same pack. PurchaseSucceed
		// maps the returned ID back through arrID.
		for(int i=0; i<arrID.Count; i++)
		{
			iOSStoreKit.AddProductIdentifier((string)arrID[i]);
		}
		
		iOSStoreKit.RequestProductData();
	}
	
	public virtual void RefreshPriceInfo()
	{
        currency=iOSStoreKit.GetProductCurrency();
        for(int i=0; i<7; i++)
      		prices[i]=iOSStoreKit.GetProductPrice(i);
	}
	
	public override void Start () 
	{
		// Entering the state clears any unfinished wait.
		purchasingIndex=-1;
	}
	
	
	public virtual void GoBack()
	{
        if(backToPremiumShop)
        	_overlayDisplay.StartPremiumShop();
        else
        	_overlayDisplay.SetNoneState();
	}
	
	public virtual void Purchased()
	{
		// With no item waiting, the screen goes back. Otherwise the item's purchase screen opens
		// again, so the new CP can be spent.
		if(selectedItem==null)
			GoBack();
		else
			_overlayDisplay.PurchasePremiumItem(backToPremiumShop,selectedItem);
	}
	
	public virtual void BeginPurchase(int index)
	{
	   	purchasingIndex=index;
	   	// Setting the index first makes Update ignore touches and On_GUI show the waiting text
	   	// until PurchaseSucceed or PurchaseFail ends the wait.
	   	iOSStoreKit.RequestForBuy(index);
	}
	
	public virtual void PurchaseSucceed(string productID)
	{
		// The store's product ID is looked up in arrID. A match at index 2, for example, credits
		// 18000 CP through ApplyProduct.
		for(int i=0; i<arrID.Count; i++)
		{
			if(productID==(string)arrID[i])
			{
           		ApplyProduct(i);
           		purchasingIndex=-1;
           		break;
			}
		}

		// Purchased runs whether or not the ID matched.
		Purchased();
	}
	
	public virtual void ApplyProduct(int index)
	{
      	if(index==0)
           	SaveData.SetCPoint(SaveData.GetCPoint()+3000);
     	else if(index==1)
           	SaveData.SetCPoint(SaveData.GetCPoint()+10000);
       	else if(index==2)
           	SaveData.SetCPoint(SaveData.GetCPoint()+18000);
       	else if(index==3)
           	SaveData.SetCPoint(SaveData.GetCPoint()+40000);
       	else if(index==4)
           	SaveData.SetCPoint(SaveData.GetCPoint()+90000);
       	else if(index==5)
           	SaveData.SetCPoint(SaveData.GetCPoint()+150000);
       	else if(index==6)
           	SaveData.SetCPoint(SaveData.GetCPoint()+300000);
        
        // The pack index is logged after the CP are credited.
        FlurryLogHelper.Event_BuyCP(index);
	}
	
	public virtual void PurchaseFail()
	{
		// A failure only ends the wait, so the pack list shows again for another choice.
		purchasingIndex=-1;
	}

	public override void Update()
	{
		if(purchasingIndex>=0)
		{
	        return;
		}
		
		if(Input.GetMouseButtonUp(0))
		{
			Vector2 screenPoint=new Vector2(Input.mousePosition.x,Screen.height-Input.mousePosition.y);
			  
			
			// The back button is tested first, and the first rect containing the point wins.
			if(backBtnRect.Contains(screenPoint))
			{
				GoBack();
			}
			else if(option1Rect.Contains(screenPoint))
			{
				BeginPurchase(0);
			}
			else if(option2Rect.Contains(screenPoint))
			{
				BeginPurchase(1);
			}
			else if(option3Rect.Contains(screenPoint))
			{
				BeginPurchase(2);
			}
			else if(option4Rect.Contains(screenPoint))
			{
				BeginPurchase(3);
			}
			else if(option5Rect.Contains(screenPoint))
			{
				BeginPurchase(4);
			}
			else if(option6Rect.Contains(screenPoint))
			{
				BeginPurchase(5);
			}
			else if(option7Rect.Contains(screenPoint))
			{
				BeginPurchase(6);
			}
			
		}
	}
	
	public override void On_GUI () 
	{
		Graphics.DrawTexture(fullScreenRect,_overlayDisplay.backgroundTexture);
		
		// While a purchase waits, only the background and the waiting text are drawn.
		if(purchasingIndex>=0)
		{			
			GUI.Label(connectingTextRect,"Connecting to Server...",_overlayDisplay.GetLabelGUIStyle(2));
		}
		else
		{
			Rect rect=GetButtonRect(option1Rect);
		
			
			Graphics.DrawTexture(rect,_overlayDisplay.cpointTexture);
			GUI.Label(option1Rect,"3,000 CP",_overlayDisplay.GetLabelGUIStyle(1));
			
			rect=GetButtonRect(option2Rect);
			Graphics.DrawTexture(rect,_overlayDisplay.cpointTexture);
			GUI.Label(option2Rect,"10,000 CP = 10% OFF",_overlayDisplay.GetLabelGUIStyle(1));
			
			rect=GetButtonRect(option3Rect);
			Graphics.DrawTexture(rect,_overlayDisplay.cpointTexture);
			GUI.Label(option3Rect,"18,000 CP = 17% OFF",_overlayDisplay.GetLabelGUIStyle(1));
			
			rect=GetButtonRect(option4Rect);
			Graphics.DrawTexture(rect,_overlayDisplay.cpointTexture);
			GUI.Label(option4Rect,"40,000 CP = 25% OFF",_overlayDisplay.GetLabelGUIStyle(1));
			
			rect=GetButtonRect(option5Rect);
			Graphics.DrawTexture(rect,_overlayDisplay.cpointTexture);
			GUI.Label(option5Rect,"90,000 CP = 33% OFF",_overlayDisplay.GetLabelGUIStyle(1));
			
			rect=GetButtonRect(option6Rect);
			Graphics.DrawTexture(rect,_overlayDisplay.cpointTexture);
			GUI.Label(option6Rect,"150,000 CP = 40% OFF",_overlayDisplay.GetLabelGUIStyle(1));
			
			rect=GetButtonRect(option7Rect);
			Graphics.DrawTexture(rect,_overlayDisplay.cpointTexture);
			GUI.Label(option7Rect,"300,000 CP = 50% OFF",_overlayDisplay.GetLabelGUIStyle(1));
			
			rect=GetButtonRect(backBtnRect);
		    Graphics.DrawTexture(rect,_overlayDisplay.backButtonTexture);
	    }
	}
}

// Stand-in for the iOS StoreKit plugin: no store, every purchase answers unpaid unless a test
// asked otherwise with AnswerPaidForTest(true). Answers are sent to the object named by
// SetSendMsgObjName and delivered at the next frame.
using System.Collections.Generic;
using UnityEngine;

public static class iOSStoreKit
{
	// Same order and prices as OVS_PurchaseCPoint's defaults.
	private static readonly float[] _prices = { 0.99f, 2.99f, 4.99f, 9.99f, 19.99f, 29.99f, 49.99f };

	private static string _objName;
	private static List<string> _products = new List<string>();
	private static bool _answerPaid;

	public static void AnswerPaidForTest(bool paid)
	{
		_answerPaid = paid;
	}

	public static void StartStoreKit()
	{
		_products.Clear();
	}

	public static void SetSendMsgObjName(string objName)
	{
		_objName = objName;
	}

	public static void AddProductIdentifier(string productId)
	{
		_products.Add(productId);
	}

	public static void RequestProductData()
	{
	}

	public static string GetProductCurrency()
	{
		return "USD";
	}

	public static float GetProductPrice(int index)
	{
		return index >= 0 && index < _prices.Length ? _prices[index] : 0.0f;
	}

	public static void RequestForBuy(int index)
	{
		string productId = index >= 0 && index < _products.Count ? _products[index] : "";
		Debug.Log("iOSStoreKit.RequestForBuy " + index + " " + productId + (_answerPaid ? " (paid)" : " (unpaid)"));
		Host.UnitySendMessage(_objName, _answerPaid ? "PurchaseSucceed" : "PurchaseFail", productId);
	}
}

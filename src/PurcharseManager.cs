/*
 * Connects to the in-app purchase client, starts purchases, and grants points or unlocks when a
 * purchase succeeds. Awake subscribes the purchase and connection handlers, then Start calls
 * InitPurcharse, which adds a one-time handler and connects. On that connection, each
 * non-consumable already owned is confirmed to GameManager. A purchase shows the loading dialog,
 * and the finish callback hides it; on success giveItem maps the product id to points or an unlock
 * index and sends an analytics event.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using SA.Common.Pattern;
using SA.Analytics.Google;

public class PurcharseManager : BaseIOSFeaturePreview
{
  /// <summary>
  /// giveItem matches on these exact strings, and the Confirm methods build the same strings from a
  /// prefix plus a button name.
  /// </summary>
  public const string NONCONSUMABLE_PRODUCT_ID0 = "god_nonconsume00";
  public const string NONCONSUMABLE_PRODUCT_ID1 = "god_nonconsume01";
  public const string NONCONSUMABLE_PRODUCT_ID2 = "god_nonconsume02";
  public const string NONCONSUMABLE_PRODUCT_ID3 = "god_nonconsume03";

  public const string CONSUMABLE_PRODUCT_ID0 = "god_consume00";
  public const string CONSUMABLE_PRODUCT_ID1 = "god_consume01";
  public const string CONSUMABLE_PRODUCT_ID2 = "god_consume02";
  public const string CONSUMABLE_PRODUCT_ID3 = "god_consume03";
  public const string CONSUMABLE_PRODUCT_ID4 = "god_consume04";

  void Awake()
  {
    Debug.Log("PurcharseManager : Awake");
    // Subscribed in Awake so the handlers are in place before Start calls Connect.
    UM_InAppPurchaseManager.Client.OnPurchaseFinished += OnPurchaseFlowFinishedAction;
    UM_InAppPurchaseManager.Client.OnServiceConnected += OnConnectFinished;
  }

  void Start()
  {
    Debug.Log("PurcharseManager : Start");
    InitPurcharse();
  }

  public void InitPurcharse()
  {
    Debug.Log("PurcharseManager : InitPurcharse");
    // Added just before Connect and removed in the handler itself, so each InitPurcharse call runs
    // the ownership check once.
    UM_InAppPurchaseManager.Client.OnServiceConnected += OnBillingConnectFinishedAction;
    UM_InAppPurchaseManager.Client.Connect();
  }

  public void ConfirmConsumeItem()
  {
    // The clicked button's name becomes the last digit: a button named "3" buys "god_consume03". A
    // name outside 0 to 4 gives an id that giveItem has no case for, so no points are added.
    PurchaseItem("god_consume0" + UIButton.current.name);
  }

  public void ConfirmNonConsumeItem()
  {
    PurchaseItem("god_nonconsume0" + UIButton.current.name);
  }

  public void Restore()
  {
    Singleton<IOSInAppPurchaseManager>.Instance.RestorePurchases();
  }

  void PurchaseItem(string productID)
  {
    Debug.Log("Try Buy : " + productID);
    Debug.Log("Billing Loading Start");
    // The loading dialog is hidden only in OnPurchaseFlowFinishedAction, so that callback must
    // fire to close it.
    SingletonMonoBehaviourFast<GameManager>.Instance.dialog.ShowLoading();
    UM_InAppPurchaseManager.Client.Purchase(productID);
  }

  private void giveItem(string productID)
  {
    // Creates the hit, sets a category, sets an action per product, then sends. An unmatched id
    // still sends the event, but without an action.
    Manager.Client.CreateHit(HitType.EVENT);
    Manager.Client.SetEventCategory("购买课金道具  ");
    switch(productID)
    {
      case CONSUMABLE_PRODUCT_ID0:
        // Consumables add a fixed point amount to the GameManager total.
        SingletonMonoBehaviourFast<GameManager>.Instance.AddPoint(500);
        Manager.Client.SetEventAction("500pt");
        break;
      case CONSUMABLE_PRODUCT_ID1:
        SingletonMonoBehaviourFast<GameManager>.Instance.AddPoint(1040);
        Manager.Client.SetEventAction("1040pt");
        break;
      case CONSUMABLE_PRODUCT_ID2:
        SingletonMonoBehaviourFast<GameManager>.Instance.AddPoint(2150);
        Manager.Client.SetEventAction("2150pt");
        break;
      case CONSUMABLE_PRODUCT_ID3:
        SingletonMonoBehaviourFast<GameManager>.Instance.AddPoint(4000);
        Manager.Client.SetEventAction("4000pt");
        break;
      case CONSUMABLE_PRODUCT_ID4:
        SingletonMonoBehaviourFast<GameManager>.Instance.AddPoint(6200);
        Manager.Client.SetEventAction("6200pt");
        break;
      case NONCONSUMABLE_PRODUCT_ID0:
        // Non-consumables pass the index equal to the digit at the end of their product id.
        SingletonMonoBehaviourFast<GameManager>.Instance.ConfirmNonConsumeItem(0);
        Manager.Client.SetEventAction("无限沙漏 ");
        break;
      case NONCONSUMABLE_PRODUCT_ID1:
        SingletonMonoBehaviourFast<GameManager>.Instance.ConfirmNonConsumeItem(1);
        Manager.Client.SetEventAction("无限神谕键   ");
        break;
      case NONCONSUMABLE_PRODUCT_ID2:
        SingletonMonoBehaviourFast<GameManager>.Instance.ConfirmNonConsumeItem(2);
        Manager.Client.SetEventAction("删除广告");
        break;
      case NONCONSUMABLE_PRODUCT_ID3:
        SingletonMonoBehaviourFast<GameManager>.Instance.ConfirmNonConsumeItem(3);
        Manager.Client.SetEventAction("救济套装 ");
        break;
    }
    Manager.Client.Send();
  }


  private void OnConnectFinished(UM_BillingConnectionResult result) {
    if(result.isSuccess) {
      Debug.Log("Billing init Success : " + result);
    } else {
      Debug.Log("Billing init Failed : " + result);
    }
  }

  private void OnPurchaseFlowFinishedAction(UM_PurchaseResult result) 
  {
    Debug.Log("Purchase Flow Finish Action ! ");

    Debug.Log("Billing Loading End");
    // Hidden before the success check, so a failed purchase also closes the dialog.
    SingletonMonoBehaviourFast<GameManager>.Instance.dialog.HideLoading();

    if(!result.isSuccess) {
      Debug.Log("Purchase Failed");
      return;
    }

    Debug.Log("Add Item");
    Debug.Log("Product " + result.product.id + " purchase Success");
    giveItem(result.product.id);
  }

  private void OnBillingConnectFinishedAction(UM_BillingConnectionResult result) 
  {
    Debug.Log("Billing Connect Finish Action ! ");
    UM_InAppPurchaseManager.Client.OnServiceConnected -= OnBillingConnectFinishedAction;
    Debug.Log("Connected : " + result);

    // The four checks are independent, so every owned item is confirmed on each connect, and a
    // restored purchase is applied without going through giveItem.
    if(UM_InAppPurchaseManager.Client.IsProductPurchased(NONCONSUMABLE_PRODUCT_ID0)) {
      Debug.Log("PurcharseManager : NonConsumeItem0");
      SingletonMonoBehaviourFast<GameManager>.Instance.ConfirmNonConsumeItem(0);
    }
    if(UM_InAppPurchaseManager.Client.IsProductPurchased(NONCONSUMABLE_PRODUCT_ID1)) {
      Debug.Log("PurcharseManager : NonConsumeItem1");
      SingletonMonoBehaviourFast<GameManager>.Instance.ConfirmNonConsumeItem(1);
    }
    if(UM_InAppPurchaseManager.Client.IsProductPurchased(NONCONSUMABLE_PRODUCT_ID2)) {
      Debug.Log("PurcharseManager : NonConsumeItem2");
      SingletonMonoBehaviourFast<GameManager>.Instance.ConfirmNonConsumeItem(2);
    }
    if(UM_InAppPurchaseManager.Client.IsProductPurchased(NONCONSUMABLE_PRODUCT_ID3)) {
      Debug.Log("PurcharseManager : NonConsumeItem3");
      SingletonMonoBehaviourFast<GameManager>.Instance.ConfirmNonConsumeItem(3);
    }
  }


  private static Dictionary<string, int> el;
}

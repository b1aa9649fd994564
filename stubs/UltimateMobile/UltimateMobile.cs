// Stand-in for the in-app purchase and notification plugin (UM_*, IOS*, AN_*, SA.Common). The
// store answers unpaid: every purchase fails and nothing is owned or restored. Only a test's own
// call (MarkPaidForTest) makes a product paid.
using System;
using System.Collections.Generic;
using UnityEngine;

public class UM_InAppProduct
{
    public string id;
}

public class UM_PurchaseResult
{
    public bool isSuccess;
    public UM_InAppProduct product;
}

public class UM_BillingConnectionResult
{
    public bool isSuccess;

    public override string ToString() { return isSuccess ? "connected" : "not connected"; }
}

public class UM_InAppPurchaseManager
{
    private static UM_InAppPurchaseManager client;
    private readonly HashSet<string> paid = new HashSet<string>();

    public event Action<UM_PurchaseResult> OnPurchaseFinished;
    public event Action<UM_BillingConnectionResult> OnServiceConnected;

    static UM_InAppPurchaseManager()
    {
        Engine.Resetting += () => client = null;
    }

    public static UM_InAppPurchaseManager Client { get { return client ?? (client = new UM_InAppPurchaseManager()); } }

    /// <summary>For tests only: the store treats this product as paid from now on.</summary>
    public void MarkPaidForTest(string productId) { paid.Add(productId); }

    public void Connect()
    {
        OnServiceConnected?.Invoke(new UM_BillingConnectionResult { isSuccess = true });
    }

    public void Purchase(string productId)
    {
        bool success = paid.Contains(productId);
        Debug.Log("[store] " + productId + (success ? " paid" : " not paid"));
        OnPurchaseFinished?.Invoke(new UM_PurchaseResult { isSuccess = success, product = new UM_InAppProduct { id = productId } });
    }

    public bool IsProductPurchased(string productId) { return paid.Contains(productId); }
}

public class BaseIOSFeaturePreview : MonoBehaviour
{
}

public class IOSInAppPurchaseManager
{
    public void RestorePurchases() { Debug.Log("[store] nothing to restore"); }
}

namespace SA.Common.Pattern
{
    public static class Singleton<T> where T : class, new()
    {
        private static T instance;

        public static T Instance { get { return instance ?? (instance = new T()); } }
    }
}

/// <summary>Keeps the scheduled notifications and prints them.</summary>
public class UM_NotificationController
{
    public static readonly UM_NotificationController Instance = new UM_NotificationController();

    public readonly List<string> scheduled = new List<string>();

    public int ScheduleLocalNotification(string title, string message, int seconds)
    {
        scheduled.Add(string.Format("{0} | {1} | in {2} s", title.Trim(), message.Trim(), seconds));
        Debug.Log("[notification] scheduled: " + scheduled[scheduled.Count - 1]);
        return scheduled.Count;
    }

    public void CancelAllLocalNotifications()
    {
        scheduled.Clear();
        Debug.Log("[notification] all cancelled");
    }
}

public static class AN_NotificationProxy
{
    public static void HideAllNotifications() { Debug.Log("[notification] hidden"); }
}

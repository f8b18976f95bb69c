// Stand-in for the Android in-app billing bridge IABAndroidManager: billing is supported and products query at once, but a purchase goes unpaid (the store's order is cancelled: onPurchaseRefunded) unless StandInSettings.ApproveNextPurchase was called, in which case it succeeds.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Text.Json;
using UnityEngine;

public class IABAndroidManager
{
    static IABAndroidManager s_Instance;

    // True once the product query asked for by queryInventory has answered.
    public bool isProductQuried;

    public static IABAndroidManager instance
    {
        get
        {
            if (s_Instance == null)
                s_Instance = new IABAndroidManager();
            return s_Instance;
        }
    }

    public static void initBilling()
    {
        Console.WriteLine("[IAB] initBilling()");
        StandInUpdater.NextFrame(GoogleIABManager.RaiseBillingSupported);
    }

    public static void queryInventory(string[] skus)
    {
        Console.WriteLine("[IAB] queryInventory(" + string.Join(",", skus ?? new string[0]) + ")");
        StandInUpdater.NextFrame(() => instance.isProductQuried = true);
    }

    public void purchaseProduct(string productId)
    {
        bool approved = StandInSettings.TakePurchaseApproval();
        Console.WriteLine("[IAB] purchaseProduct(" + productId + ") -> " + (approved ? "paid" : "unpaid"));
        StandInUpdater.NextFrame(() =>
        {
            if (approved)
            {
                string token = Guid.NewGuid().ToString("N");
                Dictionary<string, object> purchase = new Dictionary<string, object>
                {
                    { "orderId", "standin." + token },
                    { "productId", productId },
                    { "purchaseTime", DateTimeOffset.UtcNow.ToUnixTimeMilliseconds() },
                    { "purchaseState", 0 },
                    { "purchaseToken", token }
                };
                // No store key signs the purchase here, so the signature is empty.
                sendToReceivers("onPurchaseSignatureVerifiedEvent", JsonSerializer.Serialize(purchase), string.Empty);
                sendToReceivers("onPurchasedSucceeded", productId);
            }
            else
            {
                sendToReceivers("onPurchaseRefunded", productId);
            }
        });
    }

    public void consumePurchase(string productId)
    {
        Console.WriteLine("[IAB] consumePurchase(" + productId + ")");
    }

    // The billing plug-in answers by message, as the native side does: every live script that has
    // a method of that name taking these arguments gets the call (a coroutine runs as one).
    static void sendToReceivers(string methodName, params object[] args)
    {
        foreach (MonoBehaviour script in UnityEngine.Object.FindObjectsOfType<MonoBehaviour>())
        {
            for (Type t = script.GetType(); t != null && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                MethodInfo method = findMethod(t, methodName, args.Length);
                if (method != null)
                {
                    if (method.Invoke(script, args) is IEnumerator routine)
                        script.StartCoroutine(routine);
                    break;
                }
            }
        }
    }

    static MethodInfo findMethod(Type type, string name, int argCount)
    {
        foreach (MethodInfo m in type.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
            if (m.Name == name && m.GetParameters().Length == argCount)
                return m;
        return null;
    }
}

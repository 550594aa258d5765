// Stand-in for the store billing plug-in's InAppHelper (the plug-in and the store are not available here):
// no purchase can be paid, so every purchase answers unpaid at once: it logs that and calls the callback with
// paid = false and the reason.
using System;
using UnityEngine;

public static class InAppHelper
{
    public static void launchSubscriptionPurchase(string sku, Action<bool, string> onResult)
    {
        const string reason = "not paid: no billing service";
        Debug.Log("InAppHelper: subscription " + sku + " " + reason);
        if (onResult != null) onResult(false, reason);
    }
}

/*
 * Opens the app's store page for rating, using Amazon's app-store scheme when the purchasing
 * module reports Amazon, otherwise the Play market scheme.
 */
using UnityEngine;
using UnityEngine.Purchasing;

public class HDRateUsUtil
{
    public static void RateUsMe()
    {
        if (StandardPurchasingModule.Instance().appStore == AppStore.AmazonAppStore)
        {
            Application.OpenURL("amzn://apps/android?p=com.valralix.homecraft");
        }
        else
        {
            Application.OpenURL("market://details?id=com.valralix.homecraft");
        }
    }
}

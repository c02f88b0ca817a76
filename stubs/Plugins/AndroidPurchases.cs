// Stand-in for the Android in-app billing plugin: no store; nothing is ever bought, only purchases a test records count.
using System.Collections.Generic;

public static class AndroidPurchases
{
    // The game indexes items 0..2 (worlds one to three) after Load(); these are the product ids the game itself names.
    static readonly string[] catalog = { "QualedexApp1IAPWorldOne", "QualedexApp1IAPWorldTwo", "QualedexApp1IAPWorldThree" };
    public static string[] PurchasableItems = (string[])catalog.Clone();
    static readonly HashSet<string> purchased = new HashSet<string>();

    public static void Load() { }
    public static void StopInAppBilling() { }
    public static bool HasPurchased(string id) { return id != null && purchased.Contains(id); }
    // The billing stand-in answers unpaid: the purchase never completes.
    public static void PurchaseItem(string id) { }
    // Restores what the store holds (only what RecordPurchaseForTest recorded): as the Java side does by UnitySendMessage,
    // each product bought is reported to the game's receiver of "AndroidProductRecieved".
    public static void RestoreTransactions()
    {
        foreach (string id in new List<string>(purchased))
            foreach (UnityEngine.GameObject g in UnityEngine.Engine.objects.ToArray()) UnityEngine.Engine.Send(g, "AndroidProductRecieved", id, true);
    }

    // For a test's own code only: records a purchase as if the store had confirmed it.
    public static void RecordPurchaseForTest(string id) { purchased.Add(id); }
    public static void Reset() { purchased.Clear(); PurchasableItems = (string[])catalog.Clone(); }
}

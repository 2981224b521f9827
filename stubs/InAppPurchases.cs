// Stand-in for the store's billing (InAppPurchases): a purchase is answered unpaid on a later frame.
using System;
using UnityEngine;

public class InAppPurchases : MonoBehaviour
{
    public static InAppPurchases Instance;

    // For tests only: when a test sets it, purchases are answered paid. No game code sets it.
    public static bool TestPays;

    void Awake()
    {
        Instance = this;
    }

    public void Buy(int sku, Action<int, bool, string> done)
    {
        bool paid = TestPays;
        EngineHost.Print("store: buy " + sku + (paid ? " paid (test)" : " unpaid"));
        EngineHost.Later(() => done(sku, paid, paid ? "paid" : "store billing is not available"));
    }
}

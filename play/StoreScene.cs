using UnityEngine;

/// <summary>Scene 4, the store.</summary>
public static class StoreScene
{
    public static void Build()
    {
        Kit.Make("Camera", null, typeof(Camera)).tag = "MainCamera";
    }
}

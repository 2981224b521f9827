using UnityEngine;

/// <summary>Scene 1, the main menu.</summary>
public static class MenuScene
{
    public static void Build()
    {
        Kit.Make("Camera", null, typeof(Camera)).tag = "MainCamera";
    }
}

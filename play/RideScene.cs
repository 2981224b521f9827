using UnityEngine;

/// <summary>Scenes 2 (the tutorial ride) and 3 (a ride).</summary>
public static class RideScene
{
    public static void BuildTutorial()
    {
        Kit.Make("Camera", null, typeof(Camera)).tag = "MainCamera";
    }

    public static void BuildRide()
    {
        Kit.Make("Camera", null, typeof(Camera)).tag = "MainCamera";
    }
}

using UnityEngine;

/// <summary>
/// Carries data from one scene to the next: the id of the video ad that is ready, empty when
/// there is none.
/// </summary>
public class DataCarier : MonoBehaviour
{
    private static DataCarier s_instance;

    public string TapsellAdId = string.Empty;

    public static DataCarier Instance
    {
        get
        {
            return s_instance;
        }
    }

    void Awake()
    {
        s_instance = this;
    }

    void OnDestroy()
    {
        if (s_instance == this)
        {
            s_instance = null;
        }
    }
}

using UnityEngine;
using UnityEngine.SceneManagement;

public enum ScenesNumber { Loading = 0, Menu = 1, Tutorial = 2, GamePlay = 3, Store = 4 }

/// <summary>
/// Changes scenes, at once or after a short fade that lets the sounds fade out. The environment
/// chosen for the next ride is kept here.
/// </summary>
public class SceneTransitor : MonoBehaviour
{
    private const float Fade_Time = 0.3f;

    public static Environments selectedEnvironment;

    private static SceneTransitor s_instance;

    private int _pendingScene = -1;
    private float _pendingTime;

    public static SceneTransitor Instance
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

    public void TransitScene(ScenesNumber scene, bool fade)
    {
        if (fade)
        {
            _pendingScene = (int)scene;
            _pendingTime = Fade_Time;
            return;
        }
        _pendingScene = -1;
        SceneManager.LoadScene((int)scene);
    }

    void Update()
    {
        if (_pendingScene < 0)
        {
            return;
        }
        // Unscaled: the failed panel has stopped the game's time when it sends the player on.
        _pendingTime -= Time.unscaledDeltaTime;
        if (_pendingTime <= 0f)
        {
            int sceneIndex = _pendingScene;
            _pendingScene = -1;
            SceneManager.LoadScene(sceneIndex);
        }
    }
}

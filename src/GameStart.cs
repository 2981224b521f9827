using UnityEngine;

/// <summary>
/// The start of scene 0: keeps this object, which holds the game's managers, across scenes, signs
/// the player in and goes to the menu once the user is ready.
/// </summary>
public class GameStart : MonoBehaviour
{
    void Awake()
    {
        DontDestroyOnLoad(gameObject);
    }

    void Start()
    {
        User.CurrentUser.OnReady += () => SceneTransitor.Instance.TransitScene(ScenesNumber.Menu, false);
        User.CurrentUser.SignIn();
    }
}

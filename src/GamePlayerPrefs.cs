using UnityEngine;

/// <summary>
/// The game's small settings and counters, read from and written to PlayerPrefs on each call.
/// </summary>
public class GamePlayerPrefs
{
    private const string TutorialCompleted_Key = "TutorialCompleted";
    private const string LeagueTravelled_Key = "LeagueTravelled";
    private const string LikedInstageram_Key = "LikedInstageram";
    private const string LikedTelegram_Key = "LikedTelegram";
    private const string GameSoundOn_Key = "GameSoundOn";
    private const string GameSoundVolume_Key = "GameSoundVolume";
    private const string LastTaxiId_Key = "LastTaxiId";

    private static GamePlayerPrefs s_instance;

    public static GamePlayerPrefs Instance
    {
        get
        {
            if (s_instance == null)
            {
                s_instance = new GamePlayerPrefs();
            }
            return s_instance;
        }
    }

    public bool IsTutorialCompleted()
    {
        return PlayerPrefs.GetInt(TutorialCompleted_Key, 0) == 1;
    }

    public void SetTutorialCompleted()
    {
        SetInt(TutorialCompleted_Key, 1);
    }

    /// <summary>
    /// The distance already submitted to the league.
    /// </summary>
    public int GetLeagueTravelled()
    {
        return PlayerPrefs.GetInt(LeagueTravelled_Key, 0);
    }

    public void SetLeagueTravelled(int travelled)
    {
        SetInt(LeagueTravelled_Key, travelled);
    }

    public bool IsLikedInstageram()
    {
        return PlayerPrefs.GetInt(LikedInstageram_Key, 0) == 1;
    }

    public void LikeInstageram()
    {
        SetInt(LikedInstageram_Key, 1);
    }

    public bool IsLikedTelegram()
    {
        return PlayerPrefs.GetInt(LikedTelegram_Key, 0) == 1;
    }

    public void LikeTelegram()
    {
        SetInt(LikedTelegram_Key, 1);
    }

    /// <summary>
    /// Sound is on, at full volume, until the player changes it.
    /// </summary>
    public bool IsGameSoundOn()
    {
        return PlayerPrefs.GetInt(GameSoundOn_Key, 1) == 1;
    }

    public void SetGameSoundOn(bool on)
    {
        SetInt(GameSoundOn_Key, on ? 1 : 0);
    }

    public float GetGameSoundVolume()
    {
        return PlayerPrefs.GetFloat(GameSoundVolume_Key, 1f);
    }

    public void SetGameSoundVolume(float volume)
    {
        PlayerPrefs.SetFloat(GameSoundVolume_Key, volume);
        PlayerPrefs.Save();
    }

    /// <summary>
    /// Each new taxi gets the next id, 1 and up, so ids stay unique even after taxis are sold.
    /// </summary>
    public int NewTaxiId()
    {
        int id = PlayerPrefs.GetInt(LastTaxiId_Key, 0) + 1;
        SetInt(LastTaxiId_Key, id);
        return id;
    }

    void SetInt(string key, int value)
    {
        PlayerPrefs.SetInt(key, value);
        PlayerPrefs.Save();
    }
}

/*
 * Signs the player into PlayFab under a custom ID, then loads their data and exposes it through
 * the static CurrentUser. SignIn logs in with the ID stored in PlayerPrefs, or registers a new
 * random guest ID and stores it. Logging into an existing stored account, or creating the guest
 * account, calls LoggedIntoAccount, which sends three loads without waiting between them. Each
 * success bumps a shared counter, and OnReady fires when all three have reported. The user data,
 * account info and display name requests each make up to MAX_TRY_COUNT attempts before calling
 * their failure callback, and the post-login handlers then start them again.
 */
using System;


using System.Collections.Generic;

using System.Security.Cryptography;

using UnityEngine;

using UnityEngine.UI;

using PlayFab;

using PlayFab.ClientModels;



public class User : MonoBehaviour

{

    // Playfab stuff



    public const string TITLE_ID = "YOUR_TITLE_ID";

    /// <summary>
    /// Counts attempts including the first. With 3, a request is retried after the first and second
    /// failures, and the failure callback runs after the third.
    /// </summary>
    public const int MAX_TRY_COUNT = 3;



    static User currentUser;



    string playfabID;

    /// <summary>
    /// True after a login that created the account instead of finding an existing one.
    /// </summary>
    bool newlyCreated;

    int xp;

    string username;

    string displayName;



    public static User CurrentUser

    {

        get { return currentUser; }

    }



    void Awake()

    {

        // Assigned before any client call this class makes; each login request also carries
        // TITLE_ID.
        PlayFabSettings.TitleId = TITLE_ID;

        currentUser = this;

    }



    /// <summary>
    /// The two multipliers default to 1 and the version to empty until GetTitleData finds the
    /// matching keys.
    /// </summary>
    public float CoinsK = 1f;

    public float PricesK = 1f;

    public string CurrentOnlineVersion = string.Empty;



    public string PlayfabID

    {

        get { return playfabID; }

    }



    public bool NewlyCreated

    {

        get { return newlyCreated; }

    }



    public int XP

    {

        get { return xp; }

        set { xp = value; }

    }



    public string Username

    {

        get { return username; }

        private set { username = value; }

    }



    public string DisplayName

    {

        // Falls back to the login ID when no display name has been fetched or set. Before login,
        // both values can be null.
        get

        {

            if (!string.IsNullOrEmpty(displayName))

                return displayName;



            return username;

        }

        // The local value changes at once, and the server update is sent without callbacks, so a
        // failure after all its tries is only logged.
        set

        {

            displayName = value;

            SetDisplayName(displayName);

        }

    }



    void Start()

    {

    }



    #region Commands



    public delegate void ActionDone(string methodName, string additionalInfo);

    public delegate void ActionFailed(string methodName, PlayFabError error);



    /// <summary>
    /// Raised when the three post-login loads have all succeeded.
    /// </summary>
    public event Action OnReady;



    public void LoggedIntoAccount()

    {

        // The three requests are not chained to each other, so their completions reach _AfterLogin
        // in any order.
        GetUserData(_AfterLogin, _GetUserDataFailed);

        GetTitleData(_AfterLogin, _GetTitleDataFailed);

        GetAccountInfo(_AfterLogin, _GetAccountInfoFailed);

    }



    void _AfterLogin(string methodName, string additionalInfo)

    {

        // The three loads share this counter and it is not reset here. OnReady runs only on the
        // call that brings the count to exactly 3; any later completion pushes it past 3.
        afterLoginActionsDone++;

        if (afterLoginActionsDone == 3)

            if (OnReady != null)

                OnReady();

    }



    /// <summary>
    /// Each of these handlers restarts its load with a fresh try count. A load that keeps failing
    /// is therefore sent again without end, and OnReady keeps waiting for it.
    /// </summary>
    void _GetUserDataFailed(string methodName, PlayFabError error)

    {

        GetUserData(_AfterLogin, _GetUserDataFailed);

    }



    void _GetTitleDataFailed(string methodName, PlayFabError error)

    {

        GetTitleData(_AfterLogin, _GetTitleDataFailed);

    }



    void _GetAccountInfoFailed(string methodName, PlayFabError error)

    {

        GetAccountInfo(_AfterLogin, _GetAccountInfoFailed);

    }



    void LoginAsLastUser(string id)

    {

        Debug.Log("logging in as [" + id + "]...");

        // CreateAccount is true, so an ID that has no account on the server gets a new one instead
        // of failing; result.NewlyCreated tells the two cases apart.
        var request = new LoginWithCustomIDRequest { TitleId = TITLE_ID, CreateAccount = true, CustomId = id };

        PlayFabClientAPI.LoginWithCustomID(request, (result) =>

              {

                  playfabID = result.PlayFabId;

                  if (result.NewlyCreated)

                  {

                      Debug.Log("(account [" + id + "] doesnot exist)");

                      newlyCreated = true;

                  }

                  else

                  {

                      Debug.Log("(logged in successfully as [" + id + "])");

                      username = id;

                      newlyCreated = false;

                      SaveLastID(id);

                      LoggedIntoAccount();

                  }

              }, (error) => { ErrorHappened(AccountingState.Login, error); });

    }



    void RegisterAsGuest()

    {

        // The guest ID is "Guest" followed by the 32 hex digits from NewGuestSuffix.
        string randomID = "Guest" + NewGuestSuffix();

        Debug.Log("registering as [" + randomID + "]...");

        var request = new LoginWithCustomIDRequest { TitleId = TITLE_ID, CreateAccount = true, CustomId = randomID };



        PlayFabClientAPI.LoginWithCustomID(request, (result) =>

               {

                   playfabID = result.PlayFabId;



                   // A new account means the random ID was free. It becomes the username and is
                   // saved, so the next SignIn logs in with it.
                   if (result.NewlyCreated)

                   {

                       newlyCreated = true;

                       Debug.Log("(account [" + randomID + "] successfully created)");

                       username = randomID;

                       SaveLastID(randomID);

                       LoggedIntoAccount();

                   }

                   else

                   {

                       newlyCreated = false;

                       Debug.Log("(duplicate username [" + randomID + "])");

                       // NewlyCreated false means the ID already belonged to an account, so a
                       // fresh random ID is drawn and registration runs again.
                       RegisterAsGuest();

                   }

               }, (error) =>

               {

                   ErrorHappened(AccountingState.Registering, error);

                   Debug.Log("Error logging in player with custom ID:");

                   Debug.Log(error.ErrorMessage);

               });

    }



    static string NewGuestSuffix()

    {

        // Fills 16 bytes from the cryptographic generator. BitConverter writes them as
        // dash-separated uppercase hex pairs: for example, bytes 0x0A and 0xFF give "0A-FF", and
        // dropping the dashes leaves "0AFF". So 16 bytes give 32 characters.
        byte[] bytes = new byte[16];

        using (var rng = RandomNumberGenerator.Create())

            rng.GetBytes(bytes);

        return BitConverter.ToString(bytes).Replace("-", string.Empty);

    }



    void SaveLastID(string id)

    {

        // SignIn checks this key to choose between logging in and registering.
        PlayerPrefs.SetString("lastUser", id);

    }



    /// <summary>
    /// Logs the step that failed, along with the error's name and its numeric code.
    /// </summary>
    void ErrorHappened(AccountingState state, PlayFabError error)

    {

        Debug.Log("Error " + error.Error + "(" + (int)error.Error + ") happened in " + state);

    }



    #region UserData, GetUserData

    /// <summary>
    /// Starts the try count at 0. Each key passed in is added to the request's key list.
    /// </summary>
    public void GetUserData(ActionDone _done = null, ActionFailed _failed = null, params string[] data)

    {

        _GetUserData(0, _done, _failed, data);

    }

    void _GetUserData(int tryCount, ActionDone _done = null, ActionFailed _failed = null, params string[] data)

    {

        var request = new GetUserDataRequest { PlayFabId = playfabID };

        for (int i = 0; i < data.Length; i++)

            request.Keys.Add(data[i]);



        PlayFabClientAPI.GetUserData(request, (result) =>

              {

                  // Received values are only logged; none of them is stored on this object.
                  if (result.Data == null || result.Data.Count == 0)

                  {

                      Debug.Log("[No user data available]");

                  }

                  else

                  {

                      foreach (var item in result.Data)

                      {

                          Debug.Log("    [userdata]=>" + item.Key + " == " + item.Value.Value);

                      }

                  }

                  if (_done != null)

                      _done("GetUserData", string.Empty);

              }, (error) =>

              {

                  // The count goes up before the check. The third failed attempt, with tryCount at
                  // 3, calls _failed; earlier failures retry with the same keys and callbacks.
                  tryCount++;

                  if (tryCount >= MAX_TRY_COUNT)

                  {

                      if (_failed != null)

                          _failed("GetUserData", error);

                  }

                  else

                      _GetUserData(tryCount, _done, _failed, data);

                  Debug.Log("Got error retrieving user data:");

                  Debug.Log(error.ErrorMessage);

              });

    }

    #endregion



    /// <summary>
    /// Starts the try count at 0. The DisplayName setter also calls this method.
    /// </summary>
    public void SetDisplayName(string displayName, ActionDone _done = null, ActionFailed _failed = null)

    {

        _SetDisplayName(displayName, 0, _done, _failed);

    }



    void _SetDisplayName(string displayName, int tryCount, ActionDone _done, ActionFailed _failed)

    {

        var request = new UpdateUserTitleDisplayNameRequest();

        request.DisplayName = displayName;

        PlayFabClientAPI.UpdateUserTitleDisplayName(request, (result) =>

              {

                  Debug.Log("Display name changed");

                  if (_done != null)

                      _done("SetDisplayName", string.Empty);

              }, (error) =>

              {

                  Debug.Log("Got error retrieving user data:");

                  Debug.Log(error.ErrorMessage);



                  tryCount++;

                  if (tryCount >= MAX_TRY_COUNT)

                  {

                      if (_failed != null)

                          _failed("SetDisplayName", error);

                  }

                  else

                      _SetDisplayName(displayName, tryCount, _done, _failed);

              });

    }



    public void GetAccountInfo(ActionDone _done = null, ActionFailed _failed = null)

    {

        _GetAccountInfo(0, _done, _failed);

    }



    void _GetAccountInfo(int tryCount, ActionDone _done = null, ActionFailed _failed = null)

    {

        var request = new GetAccountInfoRequest { PlayFabId = playfabID };

        PlayFabClientAPI.GetAccountInfo(request, (result) =>

              {

                  // Writes the field directly instead of using the setter, so no update is sent
                  // back to the server.
                  displayName = result.AccountInfo.TitleInfo.DisplayName;

                  Debug.Log("Got Account info, display name=" + DisplayName);

                  if (_done != null)

                      _done("GetAccountInfo", string.Empty);

              }, (error) =>

              {

                  Debug.Log("Got error retrieving user data:");

                  Debug.Log(error.ErrorMessage);



                  tryCount++;

                  if (tryCount >= MAX_TRY_COUNT)

                  {

                      if (_failed != null)

                          _failed("GetAccountInfo", error);

                  }

                  else

                      _GetAccountInfo(tryCount, _done, _failed);

              });

    }



    /// <summary>
    /// Which path runs depends on whether an earlier login or registration saved an ID under
    /// "lastUser".
    /// </summary>
    public void SignIn()

    {

        if (PlayerPrefs.HasKey("lastUser"))

            LoginAsLastUser(PlayerPrefs.GetString("lastUser"));

        else

            RegisterAsGuest();

    }



    int afterLoginActionsDone;



    #endregion



    #region SetUserData, GetTitleData



    /// <summary>
    /// Items alternate key, then value. For example, ("level", "3", "coins", "50") sends {level: 3,
    /// coins: 50}. An odd count logs an error and sends nothing.
    /// </summary>
    public void SetUserData(params string[] items)

    {

        if ((items.Length % 2) != 0)

        {

            Debug.LogError("Number of items passed to SetUserData must be in pairs. one for key, one for value");

            return;

        }

        var request = new UpdateUserDataRequest();

        request.Data = new Dictionary<string, string>();



        // A key given twice makes Dictionary.Add throw before the request is sent.
        for (int i = 0; i < items.Length; i += 2)

            request.Data.Add(items[i], items[i + 1]);



        PlayFabClientAPI.UpdateUserData(request, (result) =>

               {

                   Debug.Log("Successfully updated user data");

               }, (error) =>

               {

                   Debug.Log("Got error setting user data Ancestor to Arthur");

                   Debug.Log(error.ErrorDetails);

               });

    }



    /// <summary>
    /// Unlike the other loads, this one has no try counter. A single failure calls _failed straight
    /// away, and LoggedIntoAccount's handler then sends it again.
    /// </summary>
    public void GetTitleData(ActionDone _done = null, ActionFailed _failed = null)

    {

        var request = new GetTitleDataRequest();

        PlayFabClientAPI.GetTitleData(request, (result) =>

              {

                  Debug.Log("Got the following titleData:");

                  foreach (KeyValuePair<string, string> each in result.Data)

                      Debug.Log(each.Key + ": " + each.Value);

                  // The store's multipliers and the newest version, as SettingPanel and ShopElement read them.
                  string value;
                  // Keys missing from the title data leave the current values in place. The
                  // invariant culture reads "1.5" the same way on any device locale, and a value
                  // that is not a number makes float.Parse throw inside this callback before _done
                  // runs.
                  if (result.Data.TryGetValue("CoinsK", out value))
                      CoinsK = float.Parse(value, System.Globalization.CultureInfo.InvariantCulture);
                  if (result.Data.TryGetValue("PricesK", out value))
                      PricesK = float.Parse(value, System.Globalization.CultureInfo.InvariantCulture);
                  if (result.Data.TryGetValue("CurrentOnlineVersion", out value))
                      CurrentOnlineVersion = value;

                  if (_done != null)

                      _done("GetTitleData", string.Empty);

              }, (error) =>

              {

                  Debug.Log("Got error getting titleData:");

                  Debug.Log(error.ErrorMessage);

                  if (_failed != null)

                      _failed("GetTitleData", error);

              });

    }



    #endregion

}

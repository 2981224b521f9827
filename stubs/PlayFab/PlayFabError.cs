// Stand-in for the online service's error report (PlayFab): the code, message and details a failed call hands back.
using System.Collections.Generic;

namespace PlayFab
{
    public enum PlayFabErrorCode
    {
        NotAuthenticated = 1,
        AccountNotFound = 2,
        CloudScriptNotFound = 3,
        InvalidTitleId = 4
    }

    public class PlayFabError
    {
        public PlayFabErrorCode Error;
        public string ErrorMessage;
        public Dictionary<string, List<string>> ErrorDetails;
    }
}

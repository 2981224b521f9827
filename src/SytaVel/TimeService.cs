/*
 * Supplies a server-based clock. GetTime fetches UTC through a PlayFab cloud script at most once
 * an hour, and in between adds locally elapsed time to the last fetched value. serverTime and
 * syncTime form the shared cache, and both change only after a successful fetch.
 */
using UnityEngine;
using System.Collections;
using System;

using PlayFab;
using PlayFab.ClientModels;

namespace SytaVel
{
    public class TimeService : MonoBehaviour
    {
        /// <summary>
        /// Server time at the last successful fetch, and the local time at which it arrived.
        /// syncTime starts at DateTime.MinValue, so the first GetTime call always fetches.
        /// </summary>
        private DateTime serverTime;
        private DateTime syncTime;

        /// <summary>
        /// Runs as a coroutine, so the component must be active for the fetch to start; onDone is
        /// called later from the PlayFab callback, not during this call.
        /// </summary>
        public void FetchUctTime(System.Action<DateTime> onDone, System.Action<string> onError = null)
        {
            StartCoroutine(_FetchUctTime(onDone, onError));
        }
        private IEnumerator _FetchUctTime(System.Action<DateTime> onDone, System.Action<string> onError)
        {
            DateTime dateTime = DateTime.MinValue;

            WWW www = new WWW("http://nist.time.gov/actualtime.cgi?lzbc=siqm9b");
            yield return www;

            var request = new ExecuteCloudScriptRequest
            {
                FunctionName = "getUTC"
            };
            PlayFabClientAPI.ExecuteCloudScript(request, result =>
            {
                // This expects the cloud script to return an object with "messageValue" holding
                // Unix milliseconds. A result without it goes to onError.
                var jsonResult = (PlayFab.Json.JsonObject)result.FunctionResult;
                object messageValue = null;
                if (jsonResult == null || !jsonResult.TryGetValue("messageValue", out messageValue) || messageValue == null)
                {
                    if (onError != null)
                    {
                        onError("getUTC returned no messageValue");
                    }
                    return;
                }
                var utcMillis = PlayFab.Json.JsonWrapper.DeserializeObject<double>(messageValue.ToString());
                // The milliseconds become a DateTime with Kind Unspecified, and a fixed 12600
                // seconds are then added; AddDays(0) leaves the value unchanged.
                dateTime = new DateTime(1970, 1, 1).AddMilliseconds(utcMillis);

                dateTime = dateTime.AddSeconds(12600);
                dateTime = dateTime.AddDays(0);

                if (onDone != null)
                {
                    onDone(dateTime);
                }

            }, error =>
            {
                if (onError != null)
                {
                    onError(error.ErrorMessage);
                }
            },
            null);
        }

        public void GetTime(System.Action<DateTime> result, System.Action<string> Error = null)
        {
            // Between fetches the result is estimated from the local clock: synced at 10:00 local
            // time with server 12:00, a call at 10:20 returns 12:20. After an hour or more a new
            // fetch runs. A failed fetch leaves syncTime unchanged, so the next call tries again.
            TimeSpan deltaTime = DateTime.Now - syncTime;

            if (deltaTime >= new TimeSpan(1, 0, 0))
            {
                FetchUctTime((DateTime result2) =>
                {
                    syncTime = DateTime.Now;
                    serverTime = result2;
                    if (result != null)
                    {
                        result(serverTime);
                    }
                },
                (string error)=>{
                    if (Error!=null)
                    {
                        Error(error);
                    }
                });
            }
            else
            {
                if (result != null)
                {
                    result(serverTime + deltaTime);
                }
            }
        }
    }
}

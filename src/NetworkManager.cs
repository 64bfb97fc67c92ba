/*
 * Sends the game's server requests as coroutines and returns results through the shared
 * receiveData dictionary instead of return values. AddUser and GetUserRanking start wrapper
 * coroutines. Each wrapper clears receiveData, builds a field dictionary and waits on HttpPOST.
 * HttpPOST and both HttpGET overloads check guest mode and reachability, send through WWW and wait
 * on Timeout. They then fill receiveData with an error entry, the parsed JSON or the raw text.
 * Callers tell success from failure only by whether receiveData holds an "error" key. Because
 * receiveData and isTimeout are single fields, only one request should be in flight at a time.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class NetworkManager : MonoBehaviour
{
    /// <summary>
    /// Base URL to which every service name is appended. Awake replaces it in debug builds, and
    /// since it is static the new value applies to every later request.
    /// </summary>
    public static string serverAddr = "http://dw.brarira.example:8888/";

    /// <summary>
    /// Service names are appended directly to serverAddr, so serverAddr needs its trailing slash.
    /// </summary>
    public const string addUserService = "setUserInfo";
    public const string getUserRankingService = "getTotalRanking";
    /// <summary>
    /// Timeout sets this and resets it to false at the start of each wait; the request coroutine
    /// reads it right after Timeout finishes.
    /// </summary>
    public bool isTimeout = false;

    /// <summary>
    /// Result of the last request. The request coroutines fill it with Add, so it must be cleared
    /// before each request, or a second "error" or "text" key would throw. A JSON reply replaces
    /// the whole dictionary.
    /// </summary>
    public Dictionary<string, string> receiveData = new Dictionary<string, string>();
    /// <summary>
    /// Holds the error text of the last failed AddUser or GetUserRanking call; a success does not
    /// clear it.
    /// </summary>
    public string errorMessage = string.Empty;

    /// <summary>
    /// Resolves through GAMEManager on each access, so GAMEManager.instance must already exist.
    /// </summary>
    public static NetworkManager instance
    {
        get { return GAMEManager.instance.netMgr; }
    }

    private void Awake()
    {
        // In debug builds, every request made after this Awake goes to a different server.
        if (Debug.isDebugBuild)
        {
            serverAddr = "http://www.brarira.example:8888/";
        }
    }

    public void AddUser(string nickName, Commons.SimpleDelegate sucCallback = null, Commons.SimpleDelegate failCallback = null)
    {
        StartCoroutine(UserAdder(nickName, sucCallback, failCallback));
    }

    /// <summary>
    /// Posts the current user's id, e-mail, a fixed os type, the given nickname and GAMEManager's
    /// total score. HttpPOST gets no callback because this coroutine resumes only after HttpPOST
    /// ends and then reads receiveData itself.
    /// </summary>
    IEnumerator UserAdder(string nickName, Commons.SimpleDelegate sucCallback = null, Commons.SimpleDelegate failCallback = null)
    {
        Dictionary<string, string> postBody = new Dictionary<string, string>();
        postBody.Add("userid", GAMEManager.instance.userId);
        postBody.Add("email", GAMEManager.instance.userEMail);
        postBody.Add("ostype", "A");
        postBody.Add("nickname", nickName);
        postBody.Add("score", GAMEManager.instance.totalScore.ToString());

        // Clearing first keeps the Add calls inside HttpPOST from meeting keys left by an earlier
        // request.
        receiveData.Clear();
        yield return StartCoroutine(HttpPOST(serverAddr + addUserService, postBody, null));

        // Any "error" key counts as failure, whether it comes from guest mode, no network, a
        // timeout, a WWW error or a key in the server's JSON.
        if (!receiveData.ContainsKey("error"))
        {
            if (sucCallback != null)
            {
                sucCallback();
            }
        }
        else
        {
            errorMessage = receiveData["error"];
            if (failCallback != null)
            {
                failCallback();
            }
        }
    }

    public void GetUserRanking(int start = 0, int count = 10, Commons.SimpleDelegate sucCallback = null, Commons.SimpleDelegate failCallback = null)
    {
        StartCoroutine(UserRankersGetter(start, count, sucCallback, failCallback));
    }

    /// <summary>
    /// Requests count ranking entries beginning at start; the defaults send startnumber "0" and
    /// rankingcount "10". On success the parsed reply stays in receiveData for sucCallback to read.
    /// </summary>
    IEnumerator UserRankersGetter(int start = 0, int count = 10, Commons.SimpleDelegate sucCallback = null, Commons.SimpleDelegate failCallback = null)
    {
        Dictionary<string, string> postBody = new Dictionary<string, string>();
        postBody.Add("startnumber", start.ToString());
        postBody.Add("rankingcount", count.ToString());

        receiveData.Clear();
        yield return StartCoroutine(HttpPOST(serverAddr + getUserRankingService, postBody, null));

        if (!receiveData.ContainsKey("error"))
        {
            if (sucCallback != null)
            {
                sucCallback();
            }
        }
        else
        {
            errorMessage = receiveData["error"];
            if (failCallback != null)
            {
                failCallback();
            }
        }
    }

    /// <summary>
    /// Appends get as one escaped path segment, so a "/" inside get is escaped rather than
    /// splitting the path.
    /// </summary>
    IEnumerator HttpGET(string url, string get, Commons.SimpleDelegate callback = null, bool isJson = true, bool guestUsing = false)
    {
        // Guest and offline cases report through receiveData and the callback without touching the
        // network, so the caller handles them like a failed request.
        if (guestUsing)
        {
            receiveData.Add("error", "NetworkGuest");
            if (callback != null)
            {
                callback();
            }
            yield break;
        }

        if (!CheckNetwork())
        {
            receiveData.Add("error", "NetworkError");
            if (callback != null)
            {
                callback();
            }
            yield break;
        }

        string parameter = "/" + WWW.EscapeURL(get);

        WWW www = new WWW(url + parameter);

        // Timeout returns when the download is done or after 7 seconds of Time.time, whichever
        // comes first; isTimeout tells which happened.
        yield return StartCoroutine(Timeout(www, 7f));

        if (isTimeout)
        {
            receiveData.Add("error", "NetworkTimeout");
            // The unfinished request is disposed, and no partial text is read.
            www.Dispose();
            if (callback != null)
            {
                callback();
            }
            yield break;
        }

        // A WWW error is stored as is; otherwise isJson chooses between parsing into a new
        // dictionary and storing the raw body under "text".
        if (www.error != null)
        {
            receiveData.Add("error", www.error);
        }
        else if (isJson)
        {
            // Reassigns receiveData, so any earlier reference to the old dictionary no longer sees
            // results.
            receiveData = JsonTransfer.ParseJson(www.text);
        }
        else
        {
            receiveData.Add("text", www.text);
        }

        www.Dispose();

        if (callback != null)
        {
            callback();
        }
    }

    /// <summary>
    /// Builds a query string from param: {"a":"1","b":"2"} becomes "?a=1&amp;b=2", and an empty
    /// dictionary leaves just "?" on the URL.
    /// </summary>
    IEnumerator HttpGET(string url, Dictionary<string, string> param, Commons.SimpleDelegate callback = null, bool isJson = true, bool guestUsing = false)
    {
        if (guestUsing)
        {
            receiveData.Add("error", "NetworkGuest");
            if (callback != null)
            {
                callback();
            }
            yield break;
        }

        if (!CheckNetwork())
        {
            receiveData.Add("error", "NetworkError");
            if (callback != null)
            {
                callback();
            }
            yield break;
        }

        string parameter = "?";
        foreach (KeyValuePair<string, string> keyValuePair in param)
        {
            // The first pair follows "?" directly, and every later pair gets a leading "&".
            if (parameter != "?")
            {
                parameter += "&";
            }
            parameter += (WWW.EscapeURL(keyValuePair.Key) + "=" + WWW.EscapeURL(keyValuePair.Value));
        }

        WWW www = new WWW(url + parameter);

        yield return StartCoroutine(Timeout(www, 7f));

        if (isTimeout)
        {
            receiveData.Add("error", "NetworkTimeout");
            www.Dispose();
            if (callback != null)
            {
                callback();
            }
            yield break;
        }

        if (www.error != null)
        {
            receiveData.Add("error", www.error);
        }
        else if (isJson)
        {
            receiveData = JsonTransfer.ParseJson(www.text);
        }
        else
        {
            receiveData.Add("text", www.text);
        }

        www.Dispose();

        if (callback != null)
        {
            callback();
        }
    }

    /// <summary>
    /// Sends post as form fields; an empty dictionary sends a plain request to url with no form
    /// body.
    /// </summary>
    IEnumerator HttpPOST(string url, Dictionary<string, string> post, Commons.SimpleDelegate callback = null, bool isJson = true, bool guestUsing = false)
    {
        if (guestUsing)
        {
            receiveData.Add("error", "NetworkGuest");
            if (callback != null)
            {
                callback();
            }
            yield break;
        }

        if (!CheckNetwork())
        {
            receiveData.Add("error", "NetworkError");
            if (callback != null)
            {
                callback();
            }
            yield break;
        }

        WWW www;

        if (post.Count == 0)
        {
            www = new WWW(url);
        }
        else
        {
            WWWForm form = new WWWForm();
            foreach (KeyValuePair<string, string> keyValuePair in post)
            {
                form.AddField(keyValuePair.Key, keyValuePair.Value);
            }

            www = new WWW(url, form);
        }

        yield return StartCoroutine(Timeout(www, 7f));

        if (isTimeout)
        {
            receiveData.Add("error", "NetworkTimeout");
            www.Dispose();
            if (callback != null)
            {
                callback();
            }
            yield break;
        }

        if (www.error != null)
        {
            receiveData.Add("error", www.error);
        }
        else if (isJson)
        {
            receiveData = JsonTransfer.ParseJson(www.text);
        }
        else
        {
            receiveData.Add("text", www.text);
        }

        www.Dispose();

        if (callback != null)
        {
            callback();
        }
    }

    static bool CheckNetwork()
    {
        // Only NotReachable is refused; carrier data and local network both count as online, and
        // any other value falls through to false.
        switch (Application.internetReachability)
        {
            case NetworkReachability.NotReachable:
                return false;
            case NetworkReachability.ReachableViaCarrierDataNetwork:
            case NetworkReachability.ReachableViaLocalAreaNetwork:
                return true;
        }
        return false;
    }

    /// <summary>
    /// Polls web once per frame, or once per unscaled frame length while Time.timeScale is 0, until
    /// the download is done or sec has passed. The do-while yields at least once before it checks
    /// anything. Time is measured on Time.time: with start 10 and sec 7, the first frame whose
    /// Time.time exceeds 17 sets isTimeout and ends the wait.
    /// </summary>
    IEnumerator Timeout(WWW web, float sec)
    {
        float start = Time.time;
        isTimeout = false;

        do
        {
            if (Time.timeScale > 0)
            {
                yield return null;
            }
            else
            {
                yield return new WaitForSecondsRealtime(Time.unscaledDeltaTime);
            }

            if (Time.time > start + sec)
            {
                isTimeout = true;
                yield break;
            }
        } while (!web.isDone);
    }
}

/*
 * Sends HTTP GET and POST requests through Unity's legacy WWW class and reports the result through
 * events. HttpRequest builds the request and hands the WWW object to HttpRequestWorker, which
 * lives on a throwaway GameObject. The worker's coroutine waits for the download, raises
 * OnCompleted and then destroys its host. HttpRequest handles OnCompleted by filling Output or
 * ErrorMessage and raising OnRequestDone. An instance should carry one request at a time, because
 * the completion handler reads whichever WWW is currently held in Client.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Networking;
using Renvetra.Topaz.Unity.Analytics.Helpers;


namespace Renvetra.Topaz.Core.Utils {
    
    public class HttpRequest {
        
        WWW Client;

        /// <summary>
        /// Both request methods reset ErrorMessage to null first, so this reads false until a
        /// failure is recorded for the current request.
        /// </summary>
        public bool IsError { get {return !String.IsNullOrEmpty(ErrorMessage);}}
        public String ErrorMessage {get; private set;}

        public String Output {get; private set;}

        public UnityEvent OnRequestDone = new UnityEvent();

        public void DoHttpGetRequest(string url, IDictionary data)
        {
            Output = null;
            ErrorMessage = null;
            
            string urlParams = string.Empty;
            // The query string is built from the dictionary's ToString() text, for example {a:1,
            // b:2} gives "?a=1&b=2". An empty dictionary adds nothing, so the url is used
            // unchanged.
            if(data.Count > 0)
            {
                urlParams = "?";
            }
            int count = 0;
            foreach (DictionaryEntry entry in data)
            {
                if(count > 0)
                {
                    urlParams += "&";
                }
                urlParams += entry.Key + "=" + entry.Value;
                ++count;
            }
                    
            // If the WWW constructor throws, no worker is created and OnRequestDone never fires
            // for this call, so callers must check IsError right after calling.
            try {
                Client = new WWW (url + urlParams);
                var b = HttpRequestWorker.Create(Client);
                b.OnCompleted.AddListener(OnRequestCompleted);
            } catch (Exception e) {
                ErrorMessage = e.Message;
            }
        }

        public void DoHttpPostRequest(string url, string jsonData)
        {
            Output = null;
            ErrorMessage = null;

            // The url gains a "?" here, so it is expected to carry no query string of its own.
            url += "?api-version=" + Settings.ANALYTICS_API_VERSION;
            
            try {
                Dictionary<string, string> headers = new Dictionary<string, string>();
                headers.Add("Content-Type", "application/json");
                byte[] myData = System.Text.Encoding.ASCII.GetBytes(jsonData.ToCharArray());
                Debug.Log("Do http post request to: " + url + " with data " + jsonData);
                
                Client = new WWW (url, myData, headers);
                var b = HttpRequestWorker.Create(Client);
                b.OnCompleted.AddListener(OnRequestCompleted);
            } catch (Exception e) {
                ErrorMessage = e.Message;
            }
        }
        
        /// <summary>
        /// Runs from the worker's OnCompleted. An empty or null WWW error counts as success, and
        /// OnRequestDone is raised on both paths.
        /// </summary>
        public void OnRequestCompleted()
        {
            if (String.IsNullOrEmpty(Client.error))
            {
                Output = Client.text;
                Debug.Log("HttpRequest OK: "+ Output);
            }
            else
            {
                ErrorMessage = Client.error;
                Debug.LogError("HttpRequest Error: "+ Client.error);
            }
            
            OnRequestDone.Invoke();
        }
    }
}

/// <summary>
/// Start runs before this object's first frame, so a listener that is added right after Create is
/// in place before the coroutine can finish.
/// </summary>
public class HttpRequestWorker : MonoBehaviour
{
    private WWW _www;
    public UnityEvent OnCompleted = new UnityEvent();
    
    public static HttpRequestWorker Create(WWW www)
    {
        var worker = new GameObject("HttpWorker").AddComponent<HttpRequestWorker>();
        worker._www = www;
        return worker;
    }

    void Start()
    {
        StartCoroutine(Run());
    }

    IEnumerator Run()
    {
        // Yielding a WWW suspends the coroutine until the download ends. The host GameObject is
        // then destroyed, so no worker outlives its request.
        yield return _www;
        OnCompleted.Invoke();
        Destroy(gameObject);
    }
}

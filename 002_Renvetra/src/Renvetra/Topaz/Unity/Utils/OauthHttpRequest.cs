/*
 * Builds one HTTP request through chained setters, sends it with a HttpRequestWorker, and keeps
 * the response text or the error. Send turns the stored method, content type, body, bearer token
 * and headers into a UnityWebRequest. The worker's completion calls OnRequestCompleted, which
 * fills Output or ErrorMessage and then raises OnRequestDone. Results are only meaningful after
 * OnRequestDone fires.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Networking;

namespace Renvetra.Topaz.Unity.Utils
{
  public class OauthHttpRequest
  {
    public enum HttpContentType
    {
      Json,
      Form
    }

    private string method;
    private HttpContentType contentType;
    private string requestUri;
    /// <summary>
    /// Send casts this to string for Json and to WWWForm for a Form POST, so a value of the wrong
    /// type throws InvalidCastException there.
    /// </summary>
    private object content;
    private Dictionary<string, string> headers;
    private string bearerToken;



    public string ErrorMessage { get; private set; }
    public string Output { get; private set; }

    public bool IsError
    {
      // True only when a completed request set a non-empty error; Send does not clear Output or
      // ErrorMessage.
      get { return string.IsNullOrEmpty(ErrorMessage) ? false : true; }
    }
    /// <summary>
    /// Shared by Send and OnRequestCompleted; a second Send replaces it, so completion reads the
    /// latest request.
    /// </summary>
    private UnityWebRequest www;
    public UnityEvent OnRequestDone;

    public OauthHttpRequest()
    {
      contentType = HttpContentType.Json;

        bearerToken = requestUri = method = Output = ErrorMessage =  null;
      content = null;
      headers = null;

      OnRequestDone = new UnityEvent();
    }

    public OauthHttpRequest AddMethod(string method)
    {
      this.method = method;

      return this;
    }

    public OauthHttpRequest AddContentType(HttpContentType contentType)
    {
      this.contentType = contentType;

      return this;
    }

    public OauthHttpRequest AddRequestUri(string requestUri)
    {
      this.requestUri = requestUri;

      return this;
    }

    public OauthHttpRequest AddContent(object content)
    {
      this.content = content;

      return this;
    }

    public OauthHttpRequest AddBearerToken(string bearerToken)
    {
      this.bearerToken = bearerToken;

      return this;
    }

    public OauthHttpRequest AddHeaders(Dictionary<string, string> headers)
    {
      this.headers = headers;

      return this;
    }

    public void Send()
    {
      // Stays in place if no branch below builds a request.
      www = new UnityWebRequest();

      // Form requests use Unity's helper constructors chosen by the method string; Json goes to
      // the raw-body branch.
      if (contentType == HttpContentType.Form)
      {
        switch (method)
        {
          case "POST":
            if (contentType == HttpContentType.Json)
              www = UnityWebRequest.Post(requestUri, (string)content);
            else if (contentType == HttpContentType.Form)
              www = UnityWebRequest.Post(requestUri, (WWWForm)content);
            break;
          case "GET":
            www = UnityWebRequest.Get(requestUri);
            break;
          case "DELETE":
            www = UnityWebRequest.Delete(requestUri);
            // Delete attaches no download handler, and OnRequestCompleted reads
            // downloadHandler.text, so one is added here.
            www.downloadHandler = new DownloadHandlerBuffer();
            break;
        }
      }
      else
      {
        if (contentType == HttpContentType.Json)
        {
          // The method string is passed through unchanged, and the body is the UTF-8 bytes of the
          // string content.
          www = new UnityWebRequest(requestUri, method);
          byte[] bodyRaw = new System.Text.UTF8Encoding().GetBytes((string)content);
          www.uploadHandler = new UploadHandlerRaw(bodyRaw);
          www.downloadHandler = new DownloadHandlerBuffer();
        }
      }

      if (!string.IsNullOrEmpty(bearerToken))
      {
        www.SetRequestHeader("Authorization", "Bearer " + bearerToken);
      }

      if (headers != null)
      {
        foreach (KeyValuePair<string, string> pair in headers)
        {
          www.SetRequestHeader(pair.Key, pair.Value);
        }
      }

      // The worker starts its coroutine in Start, after this returns, so the listener is
      // registered before the request goes out.
      HttpRequestWorker.Create(www).OnCompleted.AddListener(OnRequestCompleted);
    }

    /// <summary>
    /// Returns a new dictionary on each call for AddHeaders; it differs from DefaultHeaderForm only
    /// in Content-Type.
    /// </summary>
    public Dictionary<string, string> DefaultHeaderJson()
    {
      Dictionary<string, string> defaultHeader = new Dictionary<string, string>();

      defaultHeader.Add("Content-Type", "application/json");
      defaultHeader.Add("X-Content-Type-Options", "nosniff");
      defaultHeader.Add("X-Frame-Options", "SAMEORIGIN");
      defaultHeader.Add("Content-Security-Policy", "default-src 'self'");
      defaultHeader.Add("X-Content-Security-Policy", "default-src 'self'");

      return defaultHeader;
    }

    public Dictionary<string, string> DefaultHeaderForm()
    {
      Dictionary<string, string> defaultHeader = new Dictionary<string, string>();

      defaultHeader.Add("Content-Type", "application/x-www-form-urlencoded");
      defaultHeader.Add("X-Content-Type-Options", "nosniff");
      defaultHeader.Add("X-Frame-Options", "SAMEORIGIN");
      defaultHeader.Add("Content-Security-Policy", "default-src 'self'");
      defaultHeader.Add("X-Content-Security-Policy", "default-src 'self'");

      return defaultHeader;
    }

    public void OnRequestCompleted()
    {
      // A null or empty error counts as success, and the body text comes from the download
      // handler.
      if (string.IsNullOrEmpty(www.error))
      {
        Output = www.downloadHandler.text;
        Debug.Log("HttpRequest OK: " + Output);
      }
      else
      {
        ErrorMessage = www.error;
        Debug.LogError("HttpRequest Error: " + ErrorMessage);
      }

      OnRequestDone.Invoke();
    }

    // For Json Array Parse
    public static class JsonHelper
    {
      /// <summary>
      /// JsonUtility cannot handle a top-level array, so arrays are wrapped in an object with an
      /// Items field; ToJson(new[] {1, 2}) yields {"Items":[1,2]}, and FromJson expects that same
      /// shape.
      /// </summary>
      public static T[] FromJson<T>(string json)
        {
            Wrapper<T> wrapper = JsonUtility.FromJson<Wrapper<T>>(json);
            return wrapper.Items;
        }

        public static string ToJson<T>(T[] array)
        {
            Wrapper<T> wrapper = new Wrapper<T>();
            wrapper.Items = array;
            return JsonUtility.ToJson(wrapper);
        }

        public static string ToJson<T>(T[] array, bool prettyPrint)
        {
            Wrapper<T> wrapper = new Wrapper<T>();
            wrapper.Items = array;
            return JsonUtility.ToJson(wrapper, prettyPrint);
        }

        [System.Serializable]
        private class Wrapper<T>
        {
            public T[] Items;
        }
    }
  }
}

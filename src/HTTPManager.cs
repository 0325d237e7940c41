/*
 * Sends GET, POST and PUT requests to a web API as coroutines on a single MonoBehaviour, then
 * hands each response body to a callback. Each public method starts a coroutine that builds a
 * UnityWebRequest, sets its headers through AssignHeaders, logs the request, waits for
 * SendWebRequest and passes the finished request to OnUnityWebRequestComplete. That method logs
 * the outcome and, on failure, forwards the error body to the shared onError handler. It then
 * calls the caller's callback with the body, or with null on failure. Several requests can run at
 * once, so callbacks arrive in the order the requests complete, not the order they were made.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using UnityEngine.Networking;

public class HTTPManager : Singleton<HTTPManager>
{
	/// <summary>
	/// Shared by every request: on a network or HTTP error it receives the response body text,
	/// before that request's own callback is handed null.
	/// </summary>
	public Action<string> onError;

	void Awake()
	{
		Immortalize();
	}

	#region PUBLIC
	/// <summary>
	/// query is appended to url unchanged, so it must already start with '?' and be escaped, e.g.
	/// url + "?limit=10".
	/// </summary>
	public void GetRequest(string url, Dictionary<string, string> headers, string query, Action<string> resultCallback) // json null if error
	{
		StartCoroutine(UnityWebGetRequesting(url, headers, query, resultCallback));
	}

	public void PostRequest(string url, Dictionary<string, string> headers, string jsonBody, Action<string> resultCallback) // json null if error
	{
		StartCoroutine(UnityWebPostRequesting(url, headers, jsonBody, resultCallback));
	}

	public void PutRequest(string url, Dictionary<string, string> headers, string jsonBody, Action<string> resultCallback) // json null if error
	{
		StartCoroutine(UnityWebPutRequesting(url, headers, jsonBody, resultCallback));
	}
	#endregion

	#region PRIVATE
	IEnumerator UnityWebPutRequesting(string url, Dictionary<string, string> headers, string jsonBody, Action<string> resultCallback)
	{
		var data = System.Text.Encoding.UTF8.GetBytes(jsonBody);
		using (var uH = new UploadHandlerRaw(data))
		{
			using (UnityWebRequest www = UnityWebRequest.Put(url, data))
			{
				var headersText = www.AssignHeaders(headers);
				var requestString = url + headersText + "BODY: " + jsonBody;
				Debug.Log("PUT REQUEST: " + requestString);

				www.uploadHandler = uH;
				yield return www.SendWebRequest();

				OnUnityWebRequestComplete(www, requestString, "PUT", resultCallback);
			}
		}
	}

	IEnumerator UnityWebPostRequesting(string url, Dictionary<string, string> headers, string jsonBody, Action<string> resultCallback)
	{
		var data = System.Text.Encoding.UTF8.GetBytes(jsonBody);
		using (var uH = new UploadHandlerRaw(data))
		{
			using (UnityWebRequest www = UnityWebRequest.Post(url, jsonBody))
			{
				var headersText = www.AssignHeaders(headers);
				var requestString = url + headersText + "BODY: " + jsonBody;
				Debug.Log("POST REQUEST: " + requestString);

				// Replaces the body that UnityWebRequest.Post built from the string, which it
				// form-escapes, with the raw UTF-8 JSON bytes.
				www.uploadHandler = uH;
				yield return www.SendWebRequest();

				OnUnityWebRequestComplete(www, requestString, "POST", resultCallback);
			}
		}
	}

	IEnumerator UnityWebGetRequesting(string url, Dictionary<string, string> headers, string query, Action<string> resultCallback)
	{
		using (UnityWebRequest www = UnityWebRequest.Get(url + query))
		{
			var headersText = www.AssignHeaders(headers);
			var requestString = url + query + "\n" + headersText;
			Debug.Log("GET REQUEST: " + requestString);

			yield return www.SendWebRequest();

			OnUnityWebRequestComplete(www, requestString, "GET", resultCallback);
		}
	}

	void OnUnityWebRequestComplete(UnityWebRequest www, string requestString, string requestType, Action<string> resultCallback)
	{
		string result = null;
		if (www.isNetworkError || www.isHttpError)
		{
			Debug.Log("<color=red>HTTP " + requestType + " ERROR: </color>" + www.error);
			if (onError != null)
			{
				onError(www.downloadHandler.text);
			}
		}
		else
		{
			result = www.downloadHandler.text;
		}

		Debug.Log(requestType + " RESPONSE: " + requestString + "\nOUTPUT:\n" + www.downloadHandler.text);
		if (resultCallback != null)
		{
			resultCallback.Invoke(result);
		}
	}
	#endregion

	#region SLOW
	IEnumerator WWWPostRequesting(string url, Dictionary<string, string> headers, string jsonBody, Action<string> resultCallback)
	{
		string headersText = "\nHEADERS:\n";

		foreach (KeyValuePair<string, string> h in headers)
		{
			headersText += h.Key + " = " + h.Value + " \n";
		}

		Debug.Log("POST REQUEST: " + url + headersText + "BODY: " + jsonBody);
		var data = System.Text.Encoding.UTF8.GetBytes(jsonBody);
		using (WWW www = new WWW(url, data, headers))
		{
			yield return www;

			if (!string.IsNullOrEmpty(www.error))
			{
				Debug.LogError("POST ERROR: " + www.error);
			}

			Debug.Log("POST RESPONSE: " + www.text);
			if (resultCallback != null)
			{
				resultCallback(www.text);
			}
		}
	}
	#endregion
}

public static class HTTPManagerExtensions
{
	/// <summary>
	/// Sets each header on the request and returns a log-ready text of them; a null dictionary sets
	/// nothing and returns just the heading.
	/// </summary>
	public static string AssignHeaders(this UnityWebRequest www, Dictionary<string, string> headers)
	{
		string headersText = "\nHEADERS:\n";

		if (headers != null)
		{
			foreach (KeyValuePair<string, string> h in headers)
			{
				www.SetRequestHeader(h.Key, h.Value);
				headersText += h.Key + " = " + h.Value + " \n";
			}
		}

		return headersText;
	}
}

/*
 * Sends JSON bodies by POST to WebServiceURL plus a resource path using Unity's WWW class, and
 * reports the outcome through callbacks run from a coroutine on this component. One overload
 * stores the response text or error in Results and calls parameterless callbacks. The other passes
 * the text to its callbacks and makes the error callback optional.
 */
using System;
using System.Net.Sockets;
using System.Text;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Networking;
using UnityEngine.EventSystems;

public class RESTAccess : MonoBehaviour
{
    /// <summary>
    /// Last response text or error message from the parameterless overload; all such requests share
    /// it, so a later completion overwrites it.
    /// </summary>
    private string results;
    public string WebServiceURL = "http://localhost/Rio4WCF";

    public WWW POST(string resource, string jsonString, Action onComplete, Action onError)
    {
        string targetURL = WebServiceURL + resource;
        UTF8Encoding encoding = new UTF8Encoding();
        Dictionary<string, string> headers = new Dictionary<string, string>();

        jsonString = jsonString ?? "{}"; //If no parameters are supplied, send an empty object.


        headers.Add("Content-Type", "text/json");

        Debug.Log("ENVIADO : " + targetURL);
        Debug.Log("PAYLOAD : " + jsonString);

        // Supplying a body makes WWW send a POST; the object is returned so callers can also watch
        // its progress.
        WWW _www = new WWW(targetURL, encoding.GetBytes(jsonString), headers);
        StartCoroutine(WaitForRequest(_www, onComplete, onError));
        return _www;
    }

    public WWW POST(string resource, string jsonString, Action<string> onComplete, Action<string> onError = null)
    {
        string targetURL = WebServiceURL + resource;
        UTF8Encoding encoding = new UTF8Encoding();
        Dictionary<string, string> headers = new Dictionary<string, string>();

        jsonString = jsonString ?? "{}"; //If no parameters are supplied, send an empty object.


        headers.Add("Content-Type", "text/json");

        Debug.Log("ENVIADO : (" + System.DateTime.Now.ToString("HH:mm:ss") + ") " + targetURL);
        Debug.Log("PAYLOAD : (" + System.DateTime.Now.ToString("HH:mm:ss") + ") " + jsonString);

        WWW _www = new WWW(targetURL, encoding.GetBytes(jsonString), headers);
        StartCoroutine(WaitForRequestParam(_www, onComplete, onError));
        return _www;
    }

    public string Results
    {
        get
        {
            return results;
        }
    }
    private IEnumerator WaitForRequest(WWW www, Action onComplete, Action onError)
    {
        yield return www;

        // Both callbacks must be non-null here, since invoking a null one throws.
        if (www.error == null)
        {
            results = www.text;
            Debug.Log("OK : (" + System.DateTime.Now.ToString("HH:mm:ss") + ") ");

            onComplete.Invoke();
        }
        else
        {
            results = www.error;
            Debug.Log("ERROR :  (" + System.DateTime.Now.ToString("HH:mm:ss") + ") ");
            onError.Invoke();
        }
    }

    private IEnumerator WaitForRequestParam(WWW www, Action<string> onComplete, Action<string> onError)
    {
        yield return www;

        if (www.error == null)
        {
            Debug.Log("OK : (" + System.DateTime.Now.ToString("HH:mm:ss") + ") ");
            onComplete.Invoke(www.text);
        }
        else
        {
            Debug.Log("ERROR : (" + www.error + ") ");
            // onError defaults to null in this overload, so errors without a handler are only
            // logged.
            if (onError != null)
            {
                onError.Invoke(www.error);
            }
        }
    }
}

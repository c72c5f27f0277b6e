/*
 * Sends an SMS with a PIN code to Twilio's Messages endpoint by one of two routes. SendPinCode
 * posts through BestHTTP with basic-auth credentials, and its callback sets GlobalManager's
 * TestingRegisterProcess flag from the response's error code. SendSMS posts through Unity's WWW
 * with the credentials inside the URL, and a coroutine only logs the result. Both routes rebuild
 * the shared body field before sending.
 */
using UnityEngine;
using System.Collections;

using SimpleJSON;
using BestHTTP;
using BestHTTP.Authentication;

using System;

public class TwilioMessaging : MonoBehaviour 
{
	private string url = "api.twilio.com/2010-04-01/Accounts/";
	private string service = "/Messages.json";

	private string from				= "+15555550100";
	private string account_sid	 	= "YOUR_TWILIO_ACCOUNT_SID";
	private string auth				= "YOUR_TWILIO_AUTH_TOKEN";
	private string bodyContent		= "Your Galnotor account verification number is: ";
	private string bodyContent2		= ". Enter this in our app to confirm your Galnotor account.";
	
	private string body = string.Empty;
	
	public void SendPinCode(string mobileNumber, string pinCode)
	{		
		// The account SID is placed between the base path and the Messages.json resource.
		string requestUrl = "https://" + url + account_sid + service;
		
		 HTTPRequest request = new HTTPRequest(new Uri(requestUrl), HTTPMethods.Post, OnSendCodeComplete);
        
		request.Credentials = new Credentials(account_sid, auth);
		
        request.AddField("To", mobileNumber);
		request.AddField("From", from);
		
		body = string.Empty;
		body = bodyContent + pinCode + bodyContent2;
		
		request.AddField("Body", body);
		
		request.Send();
	}

	void OnSendCodeComplete(BestHTTP.HTTPRequest request, BestHTTP.HTTPResponse response)
	{
		// A failed or timed-out request has no response; no testing number was reported.
		if(response == null)
		{
			GlobalManager.Instance.TestingRegisterProcess = false;
			return;
		}
		Debug.Log("Request Finished! Text received: " + response.DataAsText);
		
		JObject sendResult = JSON.Parse(response.DataAsText);
		
		// Cleared first, so the flag stays set only when the response reports code 21614, and any
		// other code leaves it false.
		GlobalManager.Instance.TestingRegisterProcess = false;
		if(sendResult["code"].AsInt == 21614)
		{
			GlobalManager.Instance.TestingRegisterProcess = true;
		}
	}
	
	public void SendSMS(string mobileNumber, string pinCode)
	{
	    WWWForm form = new WWWForm();
		
		form.AddField("To", mobileNumber);
		form.AddField("From", from);
		
		body = string.Empty;
		// Unlike SendPinCode, this text ends right after the PIN, without the closing sentence.
		body = bodyContent + pinCode;
		
		form.AddField("Body", body);
		
		// The credentials go in the URL's user-info part instead of a Credentials object.
		string requestUrl = "https://" + account_sid + ":" + auth + "@" + url + account_sid + service;
		Debug.Log("https://" + url + service);
        
		WWW www = new WWW(requestUrl, form);
        
		StartCoroutine(WaitForRequest(www));
	}

    IEnumerator WaitForRequest(WWW www)
	{
        // Suspends the coroutine until the request finishes; error is null only on success.
        yield return www;
        
		if (www.error == null)
		{
            Debug.Log("WWW Ok! SMS sent through Web API: " + www.text);
        }
		else
		{
            Debug.Log("WWW Error: "+ www.error);
        }
    }
}

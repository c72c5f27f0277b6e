/*
 * Listens on two PubNub channels for friend events and updates the signed-in customer's data when
 * an event concerns them. Awake creates the client and subscribes both channels to the same
 * handlers. DisplaySubscribeReturnMessage parses the first element of each delivered list as JSON
 * and branches on its type field. A request aimed at the customer raises the notice count, reloads
 * the request list into GetAllFriendRequestCallback and refreshes the inbox number. An accept
 * reloads the customer through the home page manager.
 */
using UnityEngine;
using PubNubMessaging.Core;
using System.Collections.Generic;
using SimpleJSON;
using System;

public class PubnubManager : PersistentSingleton<PubnubManager> {

	Pubnub pubnub;

	public HomePageManager homePageManager;

	public override void Awake() {
		base.Awake ();

		pubnub = new Pubnub("YOUR_PUBNUB_PUBLISH_KEY","YOUR_PUBNUB_SUBSCRIBE_KEY");
		pubnub.Subscribe<string>("channel_request_friend", DisplaySubscribeReturnMessage, DisplaySubscribeConnectStatusMessage, DisplayErrorMessage);
		pubnub.Subscribe<string>("channel_accept_friend", DisplaySubscribeReturnMessage, DisplaySubscribeConnectStatusMessage, DisplayErrorMessage);
	}


	void DisplaySubscribeConnectStatusMessage(string connectMessage)
	{
		Debug.Log (connectMessage);
	}

	void DisplaySubscribeReturnMessage(string result)
	{

		// Null, empty and whitespace-only payloads are ignored.
		if (!string.IsNullOrEmpty(result) && !string.IsNullOrEmpty(result.Trim()))
		{
			List<object> lstReturnMessage = pubnub.JsonPluggableLibrary.DeserializeToListOfObject(result);
		
			if (lstReturnMessage != null && lstReturnMessage.Count > 0)
			{

				// Only the first element is parsed as the message. Any further elements are not
				// read.
				var message = lstReturnMessage[0];
				if (message != null)
				{
					JObject jsonobject = JSON.Parse(message.ToString ()) as JObject;

					string type = jsonobject ["type"].Value;

					if (type.Equals ("request_friend")) {
						
						// A request is handled only when des_id equals the signed-in customer's
						// id. Requests for other customers are dropped.
						if (jsonobject ["data"] ["des_id"].AsInt == PersistentSingleton<GlobalManager>.Instance.Customer.Id) {

							Debug.Log ("REQUEST!");

							PersistentSingleton<GlobalManager> .Instance.Customer.RemainNoticeNumber ++;
							// The inbox lists the requests that GetAllFriendRequestCallback keeps.
							PersistentSingleton<JsonManager>.Instance.GetAllFriendRequest (GetAllFriendRequestCallback, PersistentSingleton<GlobalManager>.Instance.Customer.Id);

							if (homePageManager != null) {
								homePageManager.UpdateInboxNumber ();
							}
						}
					} else if (type.Equals ("accept_friend")) {
						// Without a home page manager, an accept event does nothing.
						if (homePageManager != null) {
							PersistentSingleton<JsonManager> .Instance.GetCustomer (homePageManager.GetCustomerDataCallback, PersistentSingleton<GlobalManager>.Instance.Customer.Id);
						}

					}
				}
			}
		}
	}

	public void GetAllFriendRequestCallback(bool success, JObject json)
	{
		// The list is cleared before the success check, so a failed call leaves it empty.
		PersistentSingleton<GlobalManager>.Instance.Customer.ListFriendRequest.Clear ();

		if (success) {
			JArray jArray = json.AsArray;

			for (int i = 0; i < jArray.Count; i++) {

				FriendRequestModel requestModel = new FriendRequestModel ();
				// The second argument is 2 for every request loaded here. A malformed action_at
				// makes DateTime.Parse throw, which ends the loop and keeps only the requests
				// added before it.
				requestModel.SetData (jArray [i] ["fr_id"].AsInt,
					2, 
					jArray [i] ["friend_name"], 
					DateTime.Parse(jArray [i] ["action_at"].Value), 
					jArray[i]["customer_id"].AsInt,
					jArray[i]["notify"].AsInt);

				PersistentSingleton<GlobalManager>.Instance.Customer.ListFriendRequest.Add (requestModel);
			}
		}
			
	}

	void DisplayErrorMessage(PubnubClientError pubnubError)
	{
		Debug.Log (pubnubError.Message);
	}

	void DisplayReturnMessage(string result)
	{
	}


}

/*
 * Builds and sends form posts to the game server and turns each reply into a callback. Every
 * public method passes its name/value fields to Post, which turns them into culture-independent
 * strings and posts them to a URL made by joining strings. Post then hands the caller either the
 * reply's RESULT as a bool with its DATA node, or false with a built error object. The typed
 * delegates are fitted to Post's Action, either through Invoke or through lambdas that add a game
 * id or pull out a score. The only shared state read here is the current customer's id in
 * GlobalManager.
 */
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;
using SimpleJSON;

/// <summary>
/// Every request to the game server. Each method posts its fields to SERVER_URL + the REST path of its area + the
/// method name, and calls back on the main loop with the reply's result and data; a network error calls back with
/// false and an object holding an error code and text.
/// </summary>
public class JsonManager : PersistentSingleton<JsonManager>
{
	/// <summary>
	/// Callback, PinOutletCallback and GetCustomerCallback share one signature but are distinct
	/// types. Each is handed to Post as its Invoke method group, which converts to Action&lt;bool,
	/// JObject&gt;.
	/// </summary>
	public delegate void Callback(bool success, JObject json);
	public delegate void PinOutletCallback(bool success, JObject json);
	public delegate void GetCustomerCallback(bool success, JObject json);
	/// <summary>
	/// Unlike Callback, this one also receives the game id the request was made for, and
	/// HighScoreCallback receives only the score.
	/// </summary>
	public delegate void LeaderboardCallback(bool success, JObject json, int gameId);
	public delegate void HighScoreCallback(int highScore);

	/// <summary>
	/// Written into the error object both at its top level and under "message".
	/// </summary>
	private const int NETWORK_ERROR = -1;

	/// <summary>
	/// The fields alternate name, value. For example, ("customer_id", 42, "hp", 3) posts
	/// customer_id=42 and hp=3. With an odd count, the last field is dropped by the i + 1 bound. A
	/// name that is not a string throws at the cast.
	/// </summary>
	private void Post(string area, string method, System.Action<bool, JObject> callback, params object[] fields)
	{
		var form = new List<KeyValuePair<string, string>>();
		for (int i = 0; i + 1 < fields.Length; i += 2)
		{
			// InvariantCulture keeps a float such as 1.5 as "1.5" whatever the device's locale. A
			// null value becomes an empty string.
			form.Add(new KeyValuePair<string, string>((string)fields[i], System.Convert.ToString(fields[i + 1], CultureInfo.InvariantCulture)));
		}
		// The URL is plain concatenation, so any separator must already be part of SERVER_URL or
		// the area constant.
		BestHTTP.Transport.Post(GalnotorConstant.SERVER_URL + area + method, form, (ok, text) =>
		{
			// The text is parsed only when the transport reports success; otherwise the reply
			// stays null.
			JObject reply = ok ? JSON.Parse(text) : null;
			// A reply without the RESULT key is treated the same as a transport failure.
			if (reply == null || reply[JsonConstantKey.RESULT] == null)
			{
				// Backslashes are doubled and double quotes turned into single quotes so the text
				// can sit inside the JSON string literal built below; for example, a"b becomes
				// a'b. Null text gives an empty message.
				string error = (text ?? "").Replace("\\", "\\\\").Replace("\"", "'");
				// The code and text appear at the top level and again under "message", with the
				// text also as error_message, so callers reading either shape find them.
				JObject failure = JSON.Parse("{\"error_code\":" + NETWORK_ERROR + ",\"error_des\":\"" + error + "\",\"error_message\":\"" + error
					+ "\",\"message\":{\"error_code\":" + NETWORK_ERROR + ",\"error_des\":\"" + error + "\"}}");
				callback(false, failure);
				return;
			}
			// A false RESULT from the server still passes that reply's DATA node, not the built
			// error object, so callers see the server's own payload.
			callback(reply[JsonConstantKey.RESULT].AsBool, reply[JsonConstantKey.DATA]);
		});
	}

	/// <summary>
	/// Joins the ids with commas, for example [3, 7, 12] to "3,7,12"; an empty list gives an empty
	/// string.
	/// </summary>
	private static string Ids(List<int> ids)
	{
		return string.Join(",", ids);
	}

	/// <summary>
	/// Read at call time, so SubCredits and MakeRedemtion send whichever customer GlobalManager
	/// holds when they run.
	/// </summary>
	private static int CustomerId
	{
		get { return PersistentSingleton<GlobalManager>.Instance.Customer.Id; }
	}

	#region Customer
	/// <summary>
	/// Sends no fields, only the path.
	/// </summary>
	public void GetAssetsBundleVersion(Callback cb) { Post(GalnotorConstant.REST_CUSTOMER, "GetAssetsBundleVersion", cb.Invoke); }
	public void CheckNickNameValid(Callback cb, string nickname) { Post(GalnotorConstant.REST_CUSTOMER, "CheckNickNameValid", cb.Invoke, "nickname", nickname); }
	/// <summary>
	/// The nickname and galnotor type are read from GlobalManager.Customer, so they must be set
	/// there before this is called.
	/// </summary>
	public void Register(Callback cb, string deviceId) { Post(GalnotorConstant.REST_CUSTOMER, "Register", cb.Invoke, "device_id", deviceId,
		"nickname", PersistentSingleton<GlobalManager>.Instance.Customer.NickName, "galnotor_type", PersistentSingleton<GlobalManager>.Instance.Customer.GalnotorType); }
	public void LoginAsGuest(Callback cb, int customerId, string deviceId) { Post(GalnotorConstant.REST_CUSTOMER, "LoginAsGuest", cb.Invoke, "customer_id", customerId, "device_id", deviceId); }
	/// <summary>
	/// HomePageManager.Start calls this with GetCustomerDataCallback, which builds the customer
	/// shown on the home page.
	/// </summary>
	public void GetCustomer(GetCustomerCallback cb, int customerId) { Post(GalnotorConstant.REST_CUSTOMER, "GetCustomer", cb.Invoke, "customer_id", customerId); }
	public void DeleteGuestAccount(Callback cb, int customerId) { Post(GalnotorConstant.REST_CUSTOMER, "DeleteGuestAccount", cb.Invoke, "customer_id", customerId); }
	public void SyncHp(Callback cb, int customerId, int hp) { Post(GalnotorConstant.REST_CUSTOMER, "SyncHp", cb.Invoke, "customer_id", customerId, "hp", hp); }
	#endregion

	#region Items, shop, gachapon, achievements
	public void GetAllItem(Callback cb) { Post(GalnotorConstant.REST_ITEM, "GetAllItem", cb.Invoke); }
	public void GetGachaponItems(Callback cb) { Post(GalnotorConstant.REST_ITEM, "GetGachaponItems", cb.Invoke); }
	public void HandleItem(Callback cb, int customerId, int ciId, int itemId, int action) { Post(GalnotorConstant.REST_ITEM, "HandleItem", cb.Invoke, "customer_id", customerId, "ci_id", ciId, "item_id", itemId, "action", action); }
	public void BuyGachaponTurn(Callback cb, int customerId) { Post(GalnotorConstant.REST_ITEM, "BuyGachaponTurn", cb.Invoke, "customer_id", customerId); }
	public void AddGachaponItem(Callback cb, int customerId, int itemId) { Post(GalnotorConstant.REST_ITEM, "AddGachaponItem", cb.Invoke, "customer_id", customerId, "item_id", itemId); }
	public void winMerchantGachaponItem(Callback cb, int customerId, int itemId, int outletId) { Post(GalnotorConstant.REST_ITEM, "winMerchantGachaponItem", cb.Invoke, "customer_id", customerId, "item_id", itemId, "outlet_id", outletId); }
	public void GetItemById(Callback cb, int itemId) { Post(GalnotorConstant.REST_ITEM, "GetItemById", cb.Invoke, "item_id", itemId); }
	public void EquipItem(Callback cb, int customerId, int itemId, int action) { Post(GalnotorConstant.REST_ITEM, "EquipItem", cb.Invoke, "customer_id", customerId, "item_id", itemId, "action", action); }
	public void BuyItemCapacity(Callback cb, int customerId, int quantity) { Post(GalnotorConstant.REST_ITEM, "BuyItemCapacity", cb.Invoke, "customer_id", customerId, "quantity", quantity); }
	public void HandleDeleteSellItem(Callback cb, int customerId, int ciId, int itemId, int mode) { Post(GalnotorConstant.REST_ITEM, "HandleDeleteSellItem", cb.Invoke, "customer_id", customerId, "ci_id", ciId, "item_id", itemId, "mode", mode); }
	/// <summary>
	/// Although this sits with the item calls, this and the purchase and achievement calls below
	/// post under the customer area.
	/// </summary>
	public void BuyFullLives(Callback cb, int customerId) { Post(GalnotorConstant.REST_CUSTOMER, "BuyFullLives", cb.Invoke, "customer_id", customerId); }
	public void BuyCredits(Callback cb, int customerId, int packageId) { Post(GalnotorConstant.REST_CUSTOMER, "BuyCredits", cb.Invoke, "customer_id", customerId, "package_id", packageId); }
	public void BuyJellies(Callback cb, int customerId, int packageId) { Post(GalnotorConstant.REST_CUSTOMER, "BuyJellies", cb.Invoke, "customer_id", customerId, "package_id", packageId); }
	public void ClaimReward(Callback cb, int customerId, int achievementId) { Post(GalnotorConstant.REST_CUSTOMER, "ClaimReward", cb.Invoke, "customer_id", customerId, "achievement_id", achievementId); }
	public void AddAchievement(Callback cb, int customerId, string key) { Post(GalnotorConstant.REST_CUSTOMER, "AddAchievement", cb.Invoke, "customer_id", customerId, "achievement_key", key); }
	#endregion

	#region Friends, leaderboards, scores
	public void RequestFriend(Callback cb, int customerId, int friendId, int action) { Post(GalnotorConstant.REST_CUSTOMER, "RequestFriend", cb.Invoke, "customer_id", customerId, "friend_id", friendId, "action", action); }
	public void GetAllFriendRequest(Callback cb, int customerId) { Post(GalnotorConstant.REST_CUSTOMER, "GetAllFriendRequest", cb.Invoke, "customer_id", customerId); }
	public void SearchFriends(Callback cb, string text) { Post(GalnotorConstant.REST_CUSTOMER, "SearchFriends", cb.Invoke, "text", text); }
	public void GetInfoPage(Callback cb, int customerId, int gameId) { Post(GalnotorConstant.REST_CUSTOMER, "GetInfoPage", cb.Invoke, "customer_id", customerId, "game_id", gameId); }
	/// <summary>
	/// The lambda captures gameId, so one handler can serve several leaderboard requests and tell
	/// which game each reply belongs to.
	/// </summary>
	public void GetHigh_GetLeaderboardWeekly(LeaderboardCallback cb, int gameId) { Post(GalnotorConstant.REST_CUSTOMER, "GetHigh_GetLeaderboardWeekly", (ok, json) => cb(ok, json, gameId), "game_id", gameId); }
	public void GetHigh_GetLeaderboardAlltime(LeaderboardCallback cb, int gameId) { Post(GalnotorConstant.REST_CUSTOMER, "GetHigh_GetLeaderboardAlltime", (ok, json) => cb(ok, json, gameId), "game_id", gameId); }
	/// <summary>
	/// A failed request reports a score of 0; on success the score is read from the data's "score"
	/// field.
	/// </summary>
	public void GetHigh_GetHighScore(HighScoreCallback cb, int customerId, int gameId, int type) { Post(GalnotorConstant.REST_CUSTOMER, "GetHigh_GetHighScore", (ok, json) => cb(ok ? json["score"].AsInt : 0), "customer_id", customerId, "game_id", gameId, "type", type); }
	public void GetHigh_SendHighScore(Callback cb, int customerId, int gameId, int score, int credits) { Post(GalnotorConstant.REST_CUSTOMER, "GetHigh_SendHighScore", cb.Invoke, "customer_id", customerId, "game_id", gameId, "score", score, "credits", credits); }
	#endregion

	#region Inbox, promo codes, prizes
	/// <summary>
	/// HomePageManager uses the same request both to count unread notifications and to fill the
	/// inbox page.
	/// </summary>
	public void GetCustomerNotifications(Callback cb, int customerId) { Post(GalnotorConstant.REST_CUSTOMER, "GetCustomerNotifications", cb.Invoke, "customer_id", customerId); }
	public void RedeemPromoCode(Callback cb, string deviceId, int customerId, string code) { Post(GalnotorConstant.REST_CUSTOMER, "RedeemPromoCode", cb.Invoke, "device_id", deviceId, "customer_id", customerId, "code", code); }
	public void ViewPromoCodeNotification(Callback cb, int customerId, int cnId) { Post(GalnotorConstant.REST_CUSTOMER, "ViewPromoCodeNotification", cb.Invoke, "customer_id", customerId, "cn_id", cnId); }
	public void DeletePromoCodeNotification(Callback cb, int customerId, int cnId) { Post(GalnotorConstant.REST_CUSTOMER, "DeletePromoCodeNotification", cb.Invoke, "customer_id", customerId, "cn_id", cnId); }
	public void HandleNotice(Callback cb, int customerId, int noticeId, int action) { Post(GalnotorConstant.REST_CUSTOMER, "HandleNotice", cb.Invoke, "customer_id", customerId, "notice_id", noticeId, "action", action); }
	public void claimPCItems(Callback cb, int customerId, int pcId) { Post(GalnotorConstant.REST_CUSTOMER, "claimPCItems", cb.Invoke, "customer_id", customerId, "pc_id", pcId); }
	public void claimPCDiscount(Callback cb, int customerId, int pcId) { Post(GalnotorConstant.REST_CUSTOMER, "claimPCDiscount", cb.Invoke, "customer_id", customerId, "pc_id", pcId); }
	public void claimMerchantGachaponItem(Callback cb, int customerId, int prizeId) { Post(GalnotorConstant.REST_CUSTOMER, "claimMerchantGachaponItem", cb.Invoke, "customer_id", customerId, "prize_id", prizeId); }
	public void HandleRealPrize(Callback cb, int customerId, int prizeId, int action) { Post(GalnotorConstant.REST_CUSTOMER, "HandleRealPrize", cb.Invoke, "customer_id", customerId, "prize_id", prizeId, "action", action); }
	public void GetRealPrizeAds(Callback cb, int customerId, int flag, int gameId) { Post(GalnotorConstant.REST_CUSTOMER, "GetRealPrizeAds", cb.Invoke, "customer_id", customerId, "flag", flag, "game_id", gameId); }
	#endregion

	#region Outlets, discounts, check-in, redemption
	/// <summary>
	/// The coordinates go through Post's invariant formatting, so 1.3521 is sent as "1.3521" on any
	/// locale.
	/// </summary>
	public void GetOutletsV2(Callback cb, int customerId, int page, float lat, float lon) { Post(GalnotorConstant.REST_OUTLET, "GetOutletsV2", cb.Invoke, "customer_id", customerId, "page", page, "lat", lat, "lon", lon); }
	public void GetRestaurant(Callback cb, int outletId) { Post(GalnotorConstant.REST_OUTLET, "GetRestaurant", cb.Invoke, "outlet_id", outletId); }
	public void GetDiscountsByOutlet(Callback cb, int outletId) { Post(GalnotorConstant.REST_DISCOUNT, "GetDiscountsByOutlet", cb.Invoke, "outlet_id", outletId); }
	/// <summary>
	/// Uses its own delegate type, but it is passed to Post through Invoke like the others.
	/// </summary>
	public void PinOutlet(PinOutletCallback cb, int customerId, int outletId, int action) { Post(GalnotorConstant.REST_OUTLET, "PinOutlet", cb.Invoke, "customer_id", customerId, "outlet_id", outletId, "action", action); }
	public void CheckOutletCode(Callback cb, int outletId, string code) { Post(GalnotorConstant.REST_OUTLET, "CheckOutletCode", cb.Invoke, "outlet_id", outletId, "code_no", code); }
	public void CheckIn(Callback cb, int outletId, int customerId) { Post(GalnotorConstant.REST_OUTLET, "CheckIn", cb.Invoke, "outlet_id", outletId, "customer_id", customerId); }
	/// <summary>
	/// No customer id parameter: the id is taken from CustomerId when the call runs.
	/// </summary>
	public void SubCredits(Callback cb, double credits) { Post(GalnotorConstant.REST_CUSTOMER, "SubCredits", cb.Invoke, "customer_id", CustomerId, "credits", credits); }
	public void MakeRedemtion(Callback cb, int discountId) { Post(GalnotorConstant.REST_DISCOUNT, "MakeRedemtion", cb.Invoke, "customer_id", CustomerId, "discount_id", discountId); }
	public void GetExpGainFromRedemption(Callback cb, int customerId) { Post(GalnotorConstant.REST_DISCOUNT, "GetExpGainFromRedemption", cb.Invoke, "customer_id", customerId); }
	/// <summary>
	/// This overload and the next post to the same path, told apart only by their fields: this one
	/// sends customer, prize, position and promo_discount.
	/// </summary>
	public void GetClosestOutlet(Callback cb, int customerId, int customerRealPrizeId, float lat, float lon, int promoDiscount) { Post(GalnotorConstant.REST_OUTLET, "GetClosestOutlet", cb.Invoke, "customer_id", customerId, "crp_id", customerRealPrizeId, "lat", lat, "lon", lon, "promo_discount", promoDiscount); }
	/// <summary>
	/// This one sends a merchant id and a position in place of the customer and prize fields.
	/// </summary>
	public void GetClosestOutlet(Callback cb, int merchantId, float lat, float lon) { Post(GalnotorConstant.REST_OUTLET, "GetClosestOutlet", cb.Invoke, "merchant_id", merchantId, "lat", lat, "lon", lon); }
	public void FilterOutletByOneCategory(Callback cb, List<int> ids, int kind) { Post(GalnotorConstant.REST_OUTLET, "FilterOutletByOneCategory", cb.Invoke, "ids", Ids(ids), "kind", kind); }
	/// <summary>
	/// Each list is joined on its own, so an empty list sends its field as an empty string rather
	/// than leaving it out.
	/// </summary>
	public void FilterOutlet(Callback cb, List<int> districts, List<int> cuisines, List<int> styles) { Post(GalnotorConstant.REST_OUTLET, "FilterOutlet", cb.Invoke, "district_ids", Ids(districts), "cuisine_ids", Ids(cuisines), "style_ids", Ids(styles)); }
	/// <summary>
	/// These three lookups send no fields, only the path.
	/// </summary>
	public void GetDistricts(Callback cb) { Post(GalnotorConstant.REST_OUTLET, "GetDistricts", cb.Invoke); }
	public void GetCuisines(Callback cb) { Post(GalnotorConstant.REST_OUTLET, "GetCuisines", cb.Invoke); }
	public void GetServiceStyles(Callback cb) { Post(GalnotorConstant.REST_OUTLET, "GetServiceStyles", cb.Invoke); }
	#endregion
}

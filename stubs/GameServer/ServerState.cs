// Stand-in of the game's server: the REST methods of api.example over in-memory state seeded from seed.json.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.Json.Nodes;

namespace GameServer
{
    /// <summary>The server's state (the seed's JSON tree, changed in place) and one method per REST call.
    /// Replies are {"result": bool, "data": ...}; failures carry error_code/error_des/error_message/message.</summary>
    public sealed class ServerState
    {
        public readonly JsonObject S;
        readonly Action<string, JsonNode> publish;
        Dictionary<string, string> f;

        public ServerState(JsonObject seed, Action<string, JsonNode> publish)
        {
            S = seed;
            this.publish = publish;
        }

        public JsonObject Call(string method, Dictionary<string, string> form)
        {
            lock (this)
            {
                f = form;
                try { return Dispatch(method); }
                catch (Exception e) { return Fail(98, "Server error: " + e.Message); }
            }
        }

        static readonly string[] CustomerMethods = ("LoginAsGuest GetCustomer DeleteGuestAccount SyncHp HandleItem BuyGachaponTurn AddGachaponItem "
            + "winMerchantGachaponItem EquipItem BuyItemCapacity HandleDeleteSellItem BuyFullLives BuyCredits BuyJellies ClaimReward AddAchievement "
            + "RequestFriend GetAllFriendRequest GetInfoPage GetHigh_GetHighScore GetHigh_SendHighScore GetCustomerNotifications ViewPromoCodeNotification "
            + "DeletePromoCodeNotification HandleNotice claimPCItems claimPCDiscount claimMerchantGachaponItem HandleRealPrize PinOutlet CheckIn SubCredits "
            + "MakeRedemtion").Split(' ');

        JsonObject Dispatch(string m)
        {
            JsonObject c = Has("customer_id") ? Cust(F("customer_id")) : null;
            switch (m)
            {
                case "GetAssetsBundleVersion": return Ok(new JsonObject { ["version_bundle"] = I(S["version_bundle"]) });
                case "CheckNickNameValid": return CheckNickName(Str("nickname"));
                case "Register": return Register();
                case "GetAllItem": return Ok(Arr(Objs("items").Select(i => ItemJson(i, null))));
                case "GetGachaponItems": return Ok(new JsonObject { ["data"] = Arr(Objs("items").Where(i => I(i["category"]) == 2).Select(i => ItemJson(i, null))) });
                case "GetItemById":
                    JsonObject item = Item(F("item_id"));
                    return item == null ? Fail(2, "Item not found.") : Ok(new JsonObject { ["item"] = ItemJson(item, null) });
                case "RedeemPromoCode": return RedeemPromoCode(c);
                case "GetHigh_GetLeaderboardWeekly": return Leaderboard(true);
                case "GetHigh_GetLeaderboardAlltime": return Leaderboard(false);
                case "SearchFriends": return SearchFriends(Str("text").Trim());
                case "GetRestaurant": return GetRestaurant(Outlet(F("outlet_id")));
                case "GetDiscountsByOutlet": return Ok(Arr(Objs("discounts").Where(d => I(d["outlet_id"]) == F("outlet_id")).Select(d => d.DeepClone())));
                case "GetClosestOutlet": return GetClosestOutlet(c);
                case "CheckOutletCode":
                    JsonObject coded = Outlet(F("outlet_id"));
                    return coded != null && Str(coded["code_no"]) == Str("code_no") ? Ok(new JsonObject()) : Fail(7, "Wrong code entered! Try again!");
                case "GetOutletsV2":
                    List<JsonObject> all = Cards(Objs("outlets")).OrderBy(o => D(o["distance"])).ToList();
                    return OutletPage(all.Skip(F("page") * 5).Take(5), F("page") * 5 + 5 >= all.Count);
                case "FilterOutletByOneCategory":
                    string[] keys = { "district_id", "cuisine_ids", "ss_ids" };
                    return OutletPage(Cards(Objs("outlets").Where(o => Matches(o, keys[Math.Clamp(F("kind"), 0, 2)], Ids("ids")))), true);
                case "FilterOutlet":
                    return OutletPage(Cards(Objs("outlets").Where(o => Matches(o, "district_id", Ids("district_ids")) && Matches(o, "cuisine_ids", Ids("cuisine_ids"))
                        && Matches(o, "ss_ids", Ids("style_ids")))), true);
                case "GetDistricts": return Ok(S["districts"].DeepClone());
                case "GetCuisines": return Ok(S["cuisines"].DeepClone());
                case "GetServiceStyles": return Ok(S["service_styles"].DeepClone());
                case "GetRealPrizeAds": return Ok(new JsonObject { ["rpa_image"] = Str(S["real_prize_ad"]) });
                case "GetExpGainFromRedemption": return Ok(new JsonObject { ["exp_redemption"] = Price("exp_redemption") });
            }
            if (c == null) return CustomerMethods.Contains(m) ? Fail(2, "Customer does not exist.") : Fail(99, "Unknown method " + m + ".");
            switch (m)
            {
                case "LoginAsGuest": return LoginAsGuest(c);
                case "GetCustomer": return Ok(CustomerJson(c));
                case "DeleteGuestAccount": return DeleteGuest(c);
                case "SyncHp":
                    c["hp"] = Math.Clamp(F("hp"), 0, I(c["max_hp"]));
                    return Ok(new JsonObject { ["hp"] = I(c["hp"]) });
                case "HandleItem": return BuyItem(c, Item(F("item_id")));
                case "BuyGachaponTurn": return BuyGachaponTurn(c);
                case "AddGachaponItem": return WinItem(c, Item(F("item_id")), false);
                case "winMerchantGachaponItem": return WinItem(c, Item(F("item_id")), true);
                case "EquipItem": return EquipItem(c, F("item_id"), F("action"));
                case "BuyItemCapacity": return BuyItemCapacity(c, Math.Max(1, F("quantity")));
                case "HandleDeleteSellItem": return DeleteSellItem(c);
                case "BuyFullLives": return BuyFullLives(c);
                case "BuyCredits": return BuyCredits(c, Pkg("credit_packages"));
                case "BuyJellies":
                    JsonObject jp = Pkg("jelly_packages");
                    if (jp == null) return Fail(1, "Unknown jelly package.");
                    Add(c, "jellies", I(jp["jellies"]));
                    return Ok(new JsonObject { ["jellies"] = I(c["jellies"]) });
                case "ClaimReward": return ClaimReward(c, F("achievement_id"));
                case "AddAchievement": return AddAchievement(c, Str("achievement_key"));
                case "RequestFriend": return RequestFriend(c, F("friend_id"), F("action"));
                case "GetAllFriendRequest":
                    return Ok(Arr(Objs("friend_requests").Where(r => I(r["friend_id"]) == Id(c) && I(r["status"]) == 0).Select(r => new JsonObject
                    {
                        ["fr_id"] = I(r["fr_id"]), ["friend_name"] = Str(Cust(I(r["customer_id"]))?["nickname"]), ["action_at"] = Str(r["action_at"]),
                        ["customer_id"] = I(r["customer_id"]), ["notify"] = I(r["notify"]),
                    })));
                case "GetInfoPage": return GetInfoPage(c, F("game_id"));
                case "GetHigh_GetHighScore":
                    JsonObject sc = Score(c, F("game_id"), false);
                    return Ok(new JsonObject { ["score"] = sc == null ? 0 : I(sc[F("type") == 2 ? "weekly" : "alltime"]) });
                case "GetHigh_SendHighScore": return SendHighScore(c);
                case "GetCustomerNotifications":
                    return Ok(Arr(Objs("notifications").Where(n => I(n["customer_id"]) == Id(c) && I(n["delete"]) == 0)
                        .OrderByDescending(n => Str(n["created_at"]), StringComparer.Ordinal).ThenByDescending(n => I(n["cn_id"])).Select(NotificationJson)));
                case "ViewPromoCodeNotification": return MarkNotification(c, F("cn_id"), "view", "cn_id");
                case "DeletePromoCodeNotification": return MarkNotification(c, F("cn_id"), "delete", "cn_id");
                case "HandleNotice": return MarkNotification(c, F("notice_id"), F("action") == 2 ? "delete" : "view", "notice_id");
                case "claimPCItems": return ClaimPrize(c, Notif(c, n => Str(n["type"]) == "pc_items" && I(n["data"]["pc_id"]) == F("pc_id")), 6);
                case "claimPCDiscount": return ClaimPrize(c, Notif(c, n => Str(n["type"]) == "pc_discount" && I(n["data"]["pc_id"]) == F("pc_id")), 0);
                case "claimMerchantGachaponItem": return ClaimPrize(c, Notif(c, n => I(n["cn_id"]) == F("prize_id")), 7);
                case "HandleRealPrize":
                    JsonObject rp = Notif(c, n => I(n["cn_id"]) == F("prize_id"));
                    if (rp == null) return Fail(2, "Prize not found.");
                    rp[F("action") == 2 ? "claim" : "delete"] = 1;
                    return Ok(new JsonObject { ["crp_id"] = I(rp["cn_id"]) });
                case "PinOutlet": return PinOutlet(c, Outlet(F("outlet_id")), F("action"));
                case "CheckIn": return CheckIn(c, Outlet(F("outlet_id")));
                case "SubCredits":
                    int cost = (int)Math.Ceiling(Dbl("credits"));
                    if (I(c["credits"]) < cost) return Fail(4, "You do not have enough credits!");
                    Add(c, "credits", -cost);
                    return Ok(new JsonObject { ["credits"] = I(c["credits"]) });
                case "MakeRedemtion": return MakeRedemption(c, Objs("discounts").FirstOrDefault(d => I(d["discount_id"]) == F("discount_id")));
            }
            return Fail(99, "Unknown method " + m + ".");
        }

        // ---- account ----

        JsonObject CheckNickName(string nick)
        {
            if (nick.Trim().Length == 0) return Fail(1, "Please enter a username.");
            if (Objs("customers").Any(x => string.Equals(Str(x["nickname"]), nick, StringComparison.OrdinalIgnoreCase)))
                return Fail(2, "This username has already been taken!");
            if (((JsonArray)S["flagged_words"]).Any(w => nick.ToLowerInvariant().Contains(Str(w))))
                return Fail(3, "Your name was flagged as inappropriate!");
            return Ok(new JsonObject { ["nickname"] = nick });
        }

        /// <summary>A new guest; nickname and galnotor_type are taken when sent, else "Guest{id}" and 0.</summary>
        JsonObject Register()
        {
            int id = Objs("customers").Select(x => I(x["customer_id"])).DefaultIfEmpty(0).Max() + 1;
            JsonObject c = new JsonObject
            {
                ["customer_id"] = id, ["device_id"] = Str("device_id"), ["nickname"] = Has("nickname") ? Str("nickname") : "Guest" + id,
                ["avatar"] = "null", ["is_guest"] = 1, ["galnotor_type"] = F("galnotor_type"), ["experience"] = 0, ["exp_week"] = 0,
                ["hp"] = 5, ["max_hp"] = 5, ["credits"] = Price("new_guest_credits"), ["jellies"] = Price("new_guest_jellies"),
                ["item_capacity"] = Price("new_guest_capacity"), ["gender"] = 0,
                ["items"] = new JsonArray(), ["album"] = new JsonArray(), ["friends"] = new JsonArray(), ["trophies"] = new JsonArray(), ["achievements"] = new JsonArray(),
            };
            foreach (string k in new[] { "first_name", "last_name", "full_name", "birthday", "mobile", "email", "facebook_id", "password" }) c[k] = "null";
            A("customers").Add(c);
            return Ok(new JsonObject { ["customer_id"] = id });
        }

        JsonObject LoginAsGuest(JsonObject c)
        {
            if (I(c["is_guest"]) != 1) return Fail(3, "This account is not a guest account.");
            if (Has("device_id")) c["device_id"] = Str("device_id");
            JsonObject o = Pick(c, "customer_id", "first_name", "last_name", "full_name", "birthday", "gender", "mobile", "email", "facebook_id", "is_guest");
            o["credit"] = I(c["credits"]);
            return Ok(o);
        }

        JsonObject DeleteGuest(JsonObject c)
        {
            if (I(c["is_guest"]) != 1) return Fail(3, "Only a guest account can be deleted.");
            int id = Id(c);
            A("customers").Remove(c);
            foreach (JsonObject r in Objs("friend_requests").Where(r => I(r["customer_id"]) == id || I(r["friend_id"]) == id).ToList()) A("friend_requests").Remove(r);
            foreach (JsonObject o in Objs("customers")) RemoveInt((JsonArray)o["friends"], id);
            return Ok(new JsonObject { ["customer_id"] = id });
        }

        JsonObject CustomerJson(JsonObject c)
        {
            JsonObject o = Pick(c, "customer_id", "first_name", "last_name", "full_name", "birthday", "gender", "mobile", "email", "facebook_id", "password",
                "avatar", "nickname", "is_guest", "galnotor_type", "experience", "exp_week", "hp", "max_hp", "credits", "jellies", "item_capacity");
            int level = Level(c);
            JsonArray levels = A("levels");
            o["credit"] = I(c["credits"]);
            o["level"] = level;
            o["current_level"] = new JsonObject { ["experience"] = I(levels[level - 1]) };
            o["next_level"] = new JsonObject { ["experience"] = I(levels[Math.Min(level, levels.Count - 1)]) };
            o["rank"] = Objs("customers").Count(x => I(x["experience"]) > I(c["experience"])) + 1;
            o["job"] = Job(level);
            o["items"] = Arr(Owned(c).Select(ci => ItemJson(Item(I(ci["item_id"])), ci)));
            o["album"] = Arr(((JsonArray)c["album"]).Select(id => Outlet(I(id))).Where(x => x != null).Select(x => Pick(x, "outlet_id", "outlet_name", "slogan", "image1")));
            o["list_friends"] = Arr(((JsonArray)c["friends"]).Select(id => Cust(I(id))).Where(x => x != null).OrderByDescending(x => I(x["exp_week"])).Select(x =>
            {
                JsonObject fr = Pick(x, "avatar", "customer_id", "nickname", "exp_week", "galnotor_type");
                fr["level"] = Level(x);
                fr["job"] = Job(Level(x));
                fr["current_items"] = CurrentItems(x);
                return fr;
            }));
            o["achievements"] = Arr(Objs("achievements").Select(a =>
            {
                JsonObject r = Pick(a, "achievement_id", "key", "name", "description", "credits", "jellies");
                r["state"] = AchState(c, I(a["achievement_id"]));
                r["percent"] = I(r["state"]) > 0 ? 100 : 0;
                return r;
            }));
            return o;
        }

        // ---- items ----

        JsonObject BuyItem(JsonObject c, JsonObject it)
        {
            if (it == null || I(it["category"]) != 0) return Fail(3, "This item is not for sale.");
            if (Owned(c).Any(o => I(o["item_id"]) == I(it["item_id"]))) return Fail(6, "You already own this item!");
            if (Level(c) < I(it["level_require"])) return Fail(7, "Your level is too low for this item.");
            if (Owned(c).Count() >= I(c["item_capacity"])) return Fail(5, "Out of Space!");
            int price = I(it["gs_price"]);
            string unit = I(it["gs_price_unit"]) == 1 ? "jellies" : "credits";
            if (I(c[unit]) < price) return unit == "jellies" ? Fail(41, "You do not have enough jellies!") : Fail(4, "You do not have enough credits!");
            Add(c, unit, -price);
            return Ok(new JsonObject { ["ci_id"] = AddItem(c, I(it["item_id"])), ["item_id"] = I(it["item_id"]), ["credits"] = I(c["credits"]), ["jellies"] = I(c["jellies"]) });
        }

        JsonObject BuyGachaponTurn(JsonObject c)
        {
            if (Owned(c).Count() >= I(c["item_capacity"])) return Fail(3, "Out of Space!");
            int price = Price("gachapon_turn_jellies");
            if (I(c["jellies"]) < price) return Fail(4, "You do not have enough jellies!");
            Add(c, "jellies", -price);
            return Ok(new JsonObject { ["jellies"] = I(c["jellies"]) });
        }

        /// <summary>Gachapon win (category 2) or, at an outlet, a merchant/gachapon win (category 1 or 2). An owned item is not added twice.</summary>
        JsonObject WinItem(JsonObject c, JsonObject it, bool merchant)
        {
            int cat = it == null ? -1 : I(it["category"]);
            if (cat != 2 && !(merchant && cat == 1)) return Fail(4, "NOT GACHAPON ITEM");
            int id = I(it["item_id"]);
            if (!Owned(c).Any(o => I(o["item_id"]) == id))
            {
                if (Owned(c).Count() >= I(c["item_capacity"])) return Fail(6, "Out of Space!");
                AddItem(c, id);
            }
            return Ok(new JsonObject { ["item_id"] = id });
        }

        /// <summary>action 1 equips (unequipping the other items of its item_type), 2 unequips.</summary>
        JsonObject EquipItem(JsonObject c, int itemId, int action)
        {
            JsonObject owned = Owned(c).FirstOrDefault(o => I(o["item_id"]) == itemId);
            if (owned == null) return Fail(2, "You do not own this item.");
            int type = I(Item(itemId)["item_type"]);
            if (action == 1)
                foreach (JsonObject o in Owned(c).Where(o => I(Item(I(o["item_id"]))["item_type"]) == type)) o["current_item"] = 0;
            owned["current_item"] = action == 1 ? 1 : 0;
            return Ok(new JsonObject { ["item_id"] = itemId, ["current_item"] = I(owned["current_item"]) });
        }

        JsonObject BuyItemCapacity(JsonObject c, int quantity)
        {
            int price = Price("slot_jellies") * quantity;
            if (I(c["jellies"]) < price) return Fail(4, "You do not have enough jellies!");
            Add(c, "jellies", -price);
            Add(c, "item_capacity", quantity);
            return Ok(new JsonObject { ["item_capacity"] = I(c["item_capacity"]), ["jellies"] = I(c["jellies"]) });
        }

        /// <summary>mode 1 sells for half the price in the item's unit (gs_price_unit 1 jellies, 2 credits); mode 2 deletes.</summary>
        JsonObject DeleteSellItem(JsonObject c)
        {
            JsonObject owned = Owned(c).FirstOrDefault(o => F("ci_id") > 0 && I(o["ci_id"]) == F("ci_id")) ?? Owned(c).FirstOrDefault(o => I(o["item_id"]) == F("item_id"));
            if (owned == null) return Fail(2, "You do not own this item.");
            JsonObject it = Item(I(owned["item_id"]));
            if (F("mode") == 1) Add(c, I(it["gs_price_unit"]) == 1 ? "jellies" : "credits", I(it["gs_price"]) / 2);
            ((JsonArray)c["items"]).Remove(owned);
            return Ok(new JsonObject { ["ci_id"] = I(owned["ci_id"]), ["item_id"] = I(owned["item_id"]), ["credits"] = I(c["credits"]), ["jellies"] = I(c["jellies"]) });
        }

        JsonObject BuyFullLives(JsonObject c)
        {
            if (I(c["hp"]) >= I(c["max_hp"])) return Fail(3, "You have the maximum amount of energy.");
            int price = Price("full_lives_jellies");
            if (I(c["jellies"]) < price) return Fail(4, "You have insufficient Jellies required to purchase this item!");
            Add(c, "jellies", -price);
            c["hp"] = I(c["max_hp"]);
            return Ok(new JsonObject { ["hp"] = I(c["hp"]), ["jellies"] = I(c["jellies"]) });
        }

        JsonObject BuyCredits(JsonObject c, JsonObject pkg)
        {
            if (pkg == null) return Fail(1, "Unknown credits package.");
            if (I(c["jellies"]) < I(pkg["jellies"])) return Fail(4, "You do not have enough jellies!");
            Add(c, "jellies", -I(pkg["jellies"]));
            Add(c, "credits", I(pkg["credits"]));
            return Ok(new JsonObject { ["credits"] = I(c["credits"]), ["jellies"] = I(c["jellies"]) });
        }

        // ---- achievements ----

        JsonObject ClaimReward(JsonObject c, int achievementId)
        {
            JsonObject a = Objs("achievements").FirstOrDefault(x => I(x["achievement_id"]) == achievementId);
            if (a == null) return Fail(1, "Achievement not found.");
            int state = AchState(c, achievementId);
            if (state == 0) return Fail(2, "This achievement is not completed yet.");
            if (state == 2) return Fail(3, "This reward was claimed already.");
            SetAchState(c, achievementId, 2);
            Add(c, "credits", I(a["credits"]));
            Add(c, "jellies", I(a["jellies"]));
            return Ok(new JsonObject { ["achievement_id"] = achievementId, ["credits"] = I(c["credits"]), ["jellies"] = I(c["jellies"]) });
        }

        JsonObject AddAchievement(JsonObject c, string key)
        {
            JsonObject a = Objs("achievements").FirstOrDefault(x => Str(x["key"]) == key);
            if (a == null) return Fail(1, "Achievement not found.");
            int id = I(a["achievement_id"]);
            if (AchState(c, id) == 0) SetAchState(c, id, 1);
            return Ok(new JsonObject { ["achievement_id"] = id, ["state"] = AchState(c, id) });
        }

        int AchState(JsonObject c, int id)
        {
            JsonObject s = Objs(c, "achievements").FirstOrDefault(x => I(x["achievement_id"]) == id);
            return s == null ? 0 : I(s["state"]);
        }

        void SetAchState(JsonObject c, int id, int state)
        {
            JsonObject s = Objs(c, "achievements").FirstOrDefault(x => I(x["achievement_id"]) == id);
            if (s == null) ((JsonArray)c["achievements"]).Add(new JsonObject { ["achievement_id"] = id, ["state"] = state });
            else s["state"] = state;
        }

        // ---- friends, leaderboards, scores ----

        /// <summary>1 request, 2 accept (friend_id = the requester), 4 delete a request (friend_id = fr_id), 5 mark viewed (friend_id = the requester).</summary>
        JsonObject RequestFriend(JsonObject c, int friendId, int action)
        {
            int me = Id(c);
            JsonObject Pending(int from, int to) => Objs("friend_requests").FirstOrDefault(r => I(r["customer_id"]) == from && I(r["friend_id"]) == to && I(r["status"]) == 0);
            JsonObject Echo() => new JsonObject { ["friend_id"] = friendId, ["data"] = new JsonObject { ["friend_id"] = friendId } };
            if (action == 1)
            {
                JsonObject other = Cust(friendId);
                if (other == null || friendId == me) return Fail(2, "Customer does not exist.");
                if (((JsonArray)c["friends"]).Any(x => I(x) == friendId)) return Fail(7, "You are friends already.");
                if (Pending(me, friendId) != null) return Fail(5, "Friend request was sent already.");
                if (Pending(friendId, me) != null)
                    return Fail(6, Str(other["nickname"]) + " has already attempted to add you as a friend!",
                        new JsonObject { ["data"] = new JsonObject { ["customer_id"] = friendId, ["nickname"] = Str(other["nickname"]) } });
                int frId = Objs("friend_requests").Select(r => I(r["fr_id"])).DefaultIfEmpty(0).Max() + 1;
                A("friend_requests").Add(new JsonObject { ["fr_id"] = frId, ["customer_id"] = me, ["friend_id"] = friendId, ["status"] = 0, ["notify"] = 0, ["action_at"] = Now() });
                publish("channel_request_friend", new JsonObject { ["type"] = "request_friend", ["data"] = new JsonObject { ["des_id"] = friendId, ["customer_id"] = me } });
                return Ok(new JsonObject { ["fr_id"] = frId, ["friend_id"] = friendId });
            }
            if (action == 2)
            {
                JsonObject r = Pending(friendId, me);
                if (r == null) return Fail(3, "There is no friend request to accept.");
                r["status"] = 1;
                r["action_at"] = Now();
                ((JsonArray)c["friends"]).Add(friendId);
                ((JsonArray)Cust(friendId)["friends"]).Add(me);
                publish("channel_accept_friend", new JsonObject { ["type"] = "accept_friend", ["data"] = new JsonObject { ["des_id"] = friendId, ["customer_id"] = me } });
                return Ok(Echo());
            }
            if (action == 4)
            {
                JsonObject r = Objs("friend_requests").FirstOrDefault(x => I(x["fr_id"]) == friendId && (I(x["friend_id"]) == me || I(x["customer_id"]) == me));
                if (r == null) return Fail(3, "Friend request not found.");
                A("friend_requests").Remove(r);
                return Ok(Echo());
            }
            if (action == 5)
            {
                JsonObject r = Pending(friendId, me);
                if (r != null) r["notify"] = 1;
                return Ok(Echo());
            }
            return Fail(99, "Unknown friend action.");
        }

        JsonObject SearchFriends(string text)
        {
            IEnumerable<JsonObject> found = text.Length == 0 ? Enumerable.Empty<JsonObject>()
                : Objs("customers").Where(x => Str(x["nickname"]).IndexOf(text, StringComparison.OrdinalIgnoreCase) >= 0);
            return Ok(new JsonObject { ["search_result"] = Arr(found.Select(x =>
            {
                JsonObject o = Pick(x, "avatar", "customer_id", "nickname");
                o["level"] = Level(x);
                o["job_id"] = I(Job(Level(x))["job_id"]);
                return o;
            })) });
        }

        JsonObject GetInfoPage(JsonObject c, int gameId)
        {
            JsonObject o = Pick(c, "customer_id", "nickname", "galnotor_type", "experience", "avatar");
            o["level"] = Level(c);
            o["job"] = Job(Level(c));
            if (gameId == -1 && c["trophy"] != null) o["lb_rank"] = new JsonObject { ["trophy"] = c["trophy"].DeepClone() };
            o["trophies"] = Arr(((JsonArray)c["trophies"]).Select(t => new JsonObject { ["trophy_id"] = I(t) }));
            o["current_items"] = Arr(Owned(c).Where(x => I(x["current_item"]) == 1).Select(x =>
                Pick(Item(I(x["item_id"])), "item_id", "item_type", "category", "rarity")));
            JsonObject last = Objs("checkins").Select(x => { JsonObject a = (JsonObject)x.DeepClone(); a["type"] = "checkin"; return a; })
                .Concat(Objs("redemptions").Select(x => { JsonObject a = (JsonObject)x.DeepClone(); a["type"] = "redemption"; return a; }))
                .Where(x => I(x["customer_id"]) == Id(c)).OrderBy(x => Str(x["time"]), StringComparer.Ordinal).LastOrDefault();
            if (last != null)
            {
                JsonObject action = new JsonObject { ["time"] = Str(last["time"]), ["type"] = Str(last["type"]) };
                JsonObject outlet = Outlet(I(last["outlet_id"]));
                if (outlet != null) action["outlet"] = Pick(outlet, "outlet_id", "image1", "outlet_name");
                JsonObject d = Objs("discounts").FirstOrDefault(x => last["discount_id"] != null && I(x["discount_id"]) == I(last["discount_id"]));
                if (d != null) action["discount"] = Pick(d, "image1", "title");
                o["latest_action"] = action;
            }
            return Ok(o);
        }

        JsonObject Leaderboard(bool weekly)
        {
            string key = weekly ? "weekly" : "alltime";
            IEnumerable<JsonObject> rows = Objs("scores").Where(s => I(s["game_id"]) == F("game_id") && I(s[key]) > 0 && Cust(I(s["customer_id"])) != null)
                .OrderByDescending(s => I(s[key])).Take(20);
            return Ok(new JsonObject
            {
                ["leader_board"] = Arr(rows.Select(s =>
                {
                    JsonObject x = Cust(I(s["customer_id"]));
                    JsonObject o = Pick(x, "customer_id", "avatar", "nickname", "galnotor_type");
                    o["prev"] = false;
                    o["level"] = Level(x);
                    o["score"] = I(s[key]);
                    o["job_id"] = I(Job(Level(x))["job_id"]);
                    o["current_items"] = CurrentItems(x);
                    return o;
                })),
                ["current_items"] = new JsonArray(),
            });
        }

        JsonObject Score(JsonObject c, int gameId, bool create)
        {
            JsonObject s = Objs("scores").FirstOrDefault(x => I(x["customer_id"]) == Id(c) && I(x["game_id"]) == gameId);
            if (s == null && create) A("scores").Add(s = new JsonObject { ["customer_id"] = Id(c), ["game_id"] = gameId, ["alltime"] = 0, ["weekly"] = 0 });
            return s;
        }

        /// <summary>Costs 1 HP; adds the credits earned and score/10 experience; keeps the best all-time and weekly scores.</summary>
        JsonObject SendHighScore(JsonObject c)
        {
            if (I(c["hp"]) <= 0) return Fail(4, "You have run out of energy.");
            int score = F("score"), credits = Math.Max(0, F("credits")), exp = score / 10;
            Add(c, "hp", -1);
            Add(c, "credits", credits);
            Add(c, "experience", exp);
            Add(c, "exp_week", exp);
            JsonObject s = Score(c, F("game_id"), true);
            s["alltime"] = Math.Max(I(s["alltime"]), score);
            s["weekly"] = Math.Max(I(s["weekly"]), score);
            return Ok(new JsonObject { ["score"] = score, ["credits"] = credits, ["experience"] = exp });
        }

        // ---- inbox, promo codes, prizes ----

        JsonObject RedeemPromoCode(JsonObject c)
        {
            string code = Str("code").Trim();
            if (code.Length == 0) return Fail(1, "Please enter a promo code.");
            if (c == null) return Fail(2, "Customer does not exist.");
            if (I(c["is_guest"]) == 1) return Fail(22, "Complete your profile to redeem promo codes.");
            JsonObject pc = Objs("promo_codes").FirstOrDefault(p => string.Equals(Str(p["code"]), code, StringComparison.OrdinalIgnoreCase));
            if (pc == null) return Fail(31, "Please enter a valid promo code.");
            if (string.CompareOrdinal(Str(pc["expired_at"]), Now()) < 0) return Fail(32, "This promo code has expired.");
            if (I(pc["status"]) != 1) return Fail(33, "This promo code is unavailable.");
            JsonArray used = (JsonArray)pc["used_by"];
            if (used.Any(x => I(x) == Id(c))) return Fail(4, "You can only redeem this promo code once.");
            if (pc["customer_ids"] is JsonArray only && !only.Any(x => I(x) == Id(c))) return Fail(42, "This promo code is not available for your account.");
            if (used.Count >= I(pc["max_uses"])) return Fail(6, "The maximum availability of this promo code has been reached.");
            used.Add(Id(c));

            string type = Str(pc["type"]);
            int cnId = Objs("notifications").Select(n => I(n["cn_id"])).DefaultIfEmpty(0).Max() + 1;
            JsonObject data = new JsonObject { ["content_exist"] = true, ["pc_id"] = I(pc["pc_id"]) };
            if (type == "pc_credits") { Add(c, "credits", I(pc["credits"])); data["credits"] = I(pc["credits"]); }
            if (type == "pc_jellies") { Add(c, "jellies", I(pc["jellies"])); data["jellies"] = I(pc["jellies"]); }
            if (type == "pc_items") { data["item_ids"] = pc["item_ids"].DeepClone(); data["merchant_name"] = Str(pc["merchant_name"]); }
            if (type == "pc_discount")
            {
                foreach (string k in new[] { "title", "description", "image", "merchant_name", "expired_date", "merchant_id" }) data[k] = pc[k]?.DeepClone();
                data["cp_id"] = cnId;
            }
            A("notifications").Add(new JsonObject
            {
                ["cn_id"] = cnId, ["customer_id"] = Id(c), ["created_at"] = Now(), ["type"] = type, ["delete"] = 0, ["content"] = Str(pc["content"]),
                ["view"] = 0, ["claim"] = type == "pc_credits" || type == "pc_jellies" ? 1 : 0, ["data"] = data,
            });
            return Ok(new JsonObject { ["cn_id"] = cnId, ["pc_id"] = I(pc["pc_id"]), ["type"] = type });
        }

        JsonObject NotificationJson(JsonObject n)
        {
            JsonObject o = (JsonObject)n.DeepClone();
            if (o["data"]?["item_ids"] is JsonArray ids)
                o["data"]["items"] = Arr(ids.Select(id => Item(I(id))).Where(x => x != null).Select(x =>
                {
                    JsonObject it = Pick(x, "item_des", "item_id", "item_name", "category", "rarity", "item_type");
                    it["merchant_name"] = Str(n["data"]["merchant_name"]);
                    return it;
                }));
            return o;
        }

        JsonObject Notif(JsonObject c, Func<JsonObject, bool> match)
        {
            return Objs("notifications").Where(n => I(n["customer_id"]) == Id(c) && I(n["delete"]) == 0 && match(n))
                .OrderBy(n => I(n["claim"])).FirstOrDefault();
        }

        JsonObject MarkNotification(JsonObject c, int cnId, string field, string replyKey)
        {
            JsonObject n = Notif(c, x => I(x["cn_id"]) == cnId);
            if (n == null) return Fail(2, "Notification not found.");
            n[field] = 1;
            return Ok(new JsonObject { [replyKey] = cnId });
        }

        /// <summary>Claims a prize notification: its data.item_ids (pc_items) or data.item_id (merchant gachapon) join the backpack;
        /// 5 when claimed already, spaceError when the backpack has no room.</summary>
        JsonObject ClaimPrize(JsonObject c, JsonObject n, int spaceError)
        {
            if (n == null) return Fail(2, "Prize not found.");
            if (I(n["claim"]) == 1) return Fail(5, "You have claimed this item");
            List<int> ids = n["data"]["item_ids"] is JsonArray arr ? arr.Select(I).ToList() : new List<int>();
            if (n["data"]["item_id"] != null) ids.Add(I(n["data"]["item_id"]));
            ids = ids.Where(id => Item(id) != null && !Owned(c).Any(o => I(o["item_id"]) == id)).Distinct().ToList();
            if (ids.Count > 0 && Owned(c).Count() + ids.Count > I(c["item_capacity"])) return Fail(spaceError, "Out of Space!");
            foreach (int id in ids) AddItem(c, id);
            n["claim"] = 1;
            n["view"] = 1;
            return Ok(new JsonObject { ["cn_id"] = I(n["cn_id"]) });
        }

        // ---- outlets, discounts, check-in, redemption ----

        JsonObject GetRestaurant(JsonObject o)
        {
            if (o == null) return Fail(2, "Outlet not found.");
            JsonObject r = Pick(o, "outlet_id", "merchant_id", "merchant_name", "outlet_name", "slogan", "address", "postal_code", "detail", "contact_num",
                "website_url", "facebook_url", "latitude", "longitude", "sh_additional", "image1", "image2", "image3");
            r["serving_hour"] = S["serving_hours"][Str(o["hours"])].DeepClone();
            r["cuisines"] = Arr(((JsonArray)o["cuisine_ids"]).Select(id => Objs("cuisines").First(x => I(x["cuisine_id"]) == I(id)).DeepClone()));
            r["service_styles"] = Arr(((JsonArray)o["ss_ids"]).Select(id => Objs("service_styles").First(x => I(x["ss_id"]) == I(id)).DeepClone()));
            r["prices"] = new JsonObject { ["op_des"] = Str(o["price"]) };
            r["districts"] = Objs("districts").First(x => I(x["district_id"]) == I(o["district_id"])).DeepClone();
            return Ok(r);
        }

        JsonObject PinOutlet(JsonObject c, JsonObject o, int action)
        {
            if (o == null) return Fail(2, "Outlet not found.");
            JsonArray album = (JsonArray)c["album"];
            RemoveInt(album, Id(o));
            if (action == 1) album.Add(Id(o));
            return Ok(new JsonObject { ["outlet_id"] = Id(o), ["action"] = action });
        }

        JsonObject CheckIn(JsonObject c, JsonObject o)
        {
            if (o == null) return Fail(2, "Outlet not found.");
            string today = Now().Substring(0, 10);
            if (Objs("checkins").Any(x => I(x["customer_id"]) == Id(c) && I(x["outlet_id"]) == Id(o) && Str(x["time"]).StartsWith(today)))
                return Fail(4, "You have checked into this restaurant today!");
            Add(c, "credits", Price("checkin_credits"));
            Add(c, "experience", Price("checkin_exp"));
            Add(c, "exp_week", Price("checkin_exp"));
            c["hp"] = I(c["max_hp"]);
            A("checkins").Add(new JsonObject { ["customer_id"] = Id(c), ["outlet_id"] = Id(o), ["time"] = Now() });
            return Ok(new JsonObject { ["credits_gained"] = Price("checkin_credits"), ["credits"] = I(c["credits"]) });
        }

        JsonObject MakeRedemption(JsonObject c, JsonObject d)
        {
            if (d == null) return Fail(2, "Deal not found.");
            if (I(d["status"]) != 1) return Fail(3, "This deal is not available.");
            string today = Now().Substring(0, 10);
            if (Objs("redemptions").Any(x => I(x["customer_id"]) == Id(c) && I(x["outlet_id"]) == I(d["outlet_id"]) && Str(x["time"]).StartsWith(today)))
                return Fail(4, "You can only redeem 1 deal from each outlet per day.");
            if (I(c["credits"]) < I(d["credits"])) return Fail(5, "You do not have the required amount of credits to unlock this deal.");
            int exp = Price("exp_redemption");
            Add(c, "credits", -I(d["credits"]));
            Add(c, "experience", exp);
            Add(c, "exp_week", exp);
            c["hp"] = I(c["max_hp"]);
            A("redemptions").Add(new JsonObject { ["customer_id"] = Id(c), ["outlet_id"] = I(d["outlet_id"]), ["discount_id"] = I(d["discount_id"]), ["time"] = Now() });
            return Ok(new JsonObject { ["exp_gained"] = exp, ["credits"] = I(c["credits"]) });
        }

        /// <summary>With merchant_id: {outlet:{...}} nearest of that merchant (0 = any). Otherwise (a prize): the nearest outlet of
        /// the prize's merchant (notification cn_id or data.cp_id = crp_id), at the top level.</summary>
        JsonObject GetClosestOutlet(JsonObject c)
        {
            int merchant = F("merchant_id");
            if (!Has("merchant_id") && c != null && F("crp_id") > 0)
            {
                JsonObject n = Notif(c, x => I(x["cn_id"]) == F("crp_id") || I(x["data"]?["cp_id"]) == F("crp_id"));
                merchant = n == null ? 0 : I(n["data"]?["merchant_id"]);
            }
            JsonObject best = Cards(Objs("outlets").Where(o => merchant == 0 || I(o["merchant_id"]) == merchant)).OrderBy(o => D(o["distance"])).FirstOrDefault();
            if (best == null) return Fail(2, "No outlet found.");
            JsonObject r = Pick(best, "outlet_id", "image1", "outlet_name", "latitude", "longitude", "distance");
            return Has("merchant_id") ? Ok(new JsonObject { ["outlet"] = r }) : Ok(r);
        }

        /// <summary>The outlet list entry: the outlet with its first active deal (if any) and its distance in km from lat/lon.</summary>
        IEnumerable<JsonObject> Cards(IEnumerable<JsonObject> outlets)
        {
            foreach (JsonObject o in outlets)
            {
                JsonObject d = Objs("discounts").FirstOrDefault(x => I(x["outlet_id"]) == Id(o) && I(x["status"]) == 1);
                JsonObject r = Pick(o, "outlet_id", "merchant_id", "outlet_name", "image1", "latitude", "longitude");
                r["is_feature"] = I(o["is_feature"]) == 1;
                r["type"] = Str(Objs("cuisines").FirstOrDefault(x => I(x["cuisine_id"]) == I(o["cuisine_ids"][0]))?["cuisine_des"]);
                r["district_name"] = Str(Objs("districts").FirstOrDefault(x => I(x["district_id"]) == I(o["district_id"]))?["district_name"]);
                r["has_discount"] = d != null;
                r["discount_id"] = d == null ? 0 : I(d["discount_id"]);
                r["title"] = d == null ? "" : Str(d["title"]);
                r["description"] = d == null ? Str(o["slogan"]) : Str(d["description"]);
                r["credits"] = d == null ? 0 : I(d["credits"]);
                r["type_full_des"] = d == null ? "" : Str(d["type_full_des"]);
                r["to_date"] = d == null ? "null" : Str(d["to_date"]);
                r["to_time"] = d == null ? "null" : Str(d["to_time"]);
                r["status"] = d == null ? 0 : 1;
                r["distance"] = Has("lat") || Has("lon") ? Math.Round(Km(Dbl("lat"), Dbl("lon"), D(o["latitude"]), D(o["longitude"])), 2) : 0;
                yield return r;
            }
        }

        static JsonObject OutletPage(IEnumerable<JsonObject> outlets, bool last)
        {
            return Ok(new JsonObject { ["outlets"] = Arr(outlets), ["is_last_page"] = last });
        }

        static bool Matches(JsonObject o, string key, List<int> ids)
        {
            if (ids.Count == 0) return true;
            return o[key] is JsonArray arr ? arr.Any(x => ids.Contains(I(x))) : ids.Contains(I(o[key]));
        }

        static double Km(double lat1, double lon1, double lat2, double lon2)
        {
            double r = Math.PI / 180, dLat = (lat2 - lat1) * r, dLon = (lon2 - lon1) * r;
            double a = Math.Sin(dLat / 2) * Math.Sin(dLat / 2) + Math.Cos(lat1 * r) * Math.Cos(lat2 * r) * Math.Sin(dLon / 2) * Math.Sin(dLon / 2);
            return 6371 * 2 * Math.Atan2(Math.Sqrt(a), Math.Sqrt(1 - a));
        }

        // ---- lookups ----

        JsonObject Cust(int id) { return Objs("customers").FirstOrDefault(x => I(x["customer_id"]) == id); }
        JsonObject Item(int id) { return Objs("items").FirstOrDefault(x => I(x["item_id"]) == id); }
        JsonObject Outlet(int id) { return Objs("outlets").FirstOrDefault(x => I(x["outlet_id"]) == id); }
        JsonObject Pkg(string list) { return Objs(list).FirstOrDefault(x => I(x["id"]) == F("package_id")); }
        int Price(string key) { return I(S["prices"][key]); }
        static int Id(JsonObject o) { return I(o["customer_id"] ?? o["outlet_id"]); }
        static IEnumerable<JsonObject> Owned(JsonObject c) { return Objs(c, "items"); }

        int Level(JsonObject c)
        {
            return Math.Max(1, A("levels").Count(l => I(l) <= I(c["experience"])));
        }

        JsonObject Job(int level)
        {
            JsonObject j = Objs("jobs").FirstOrDefault(x => level <= I(x["end_level"])) ?? Objs("jobs").Last();
            return Pick(j, "job_id", "job_des", "end_level");
        }

        JsonObject ItemJson(JsonObject it, JsonObject owned)
        {
            JsonObject o = (JsonObject)it.DeepClone();
            int cat = I(it["category"]), rarity = I(it["rarity"]);
            o["merchant_item"] = cat == 1 ? 1 : 0;
            o["category_str"] = cat == 0 ? "Item" : cat == 1 ? "Merch" : "Gachapon";
            o["rarity_str"] = rarity == 0 ? "Common" : rarity == 1 ? "Rare" : "Super Rare";
            o["effect_des"] = "";
            o["ci_id"] = owned == null ? 0 : I(owned["ci_id"]);
            o["current_item"] = owned == null ? 0 : I(owned["current_item"]);
            return o;
        }

        JsonArray CurrentItems(JsonObject c)
        {
            return Arr(Owned(c).Where(x => I(x["current_item"]) == 1).Select(x => Pick(Item(I(x["item_id"])), "item_id", "item_type")));
        }

        int AddItem(JsonObject c, int itemId)
        {
            int ciId = Objs("customers").SelectMany(x => Owned(x)).Select(x => I(x["ci_id"])).DefaultIfEmpty(0).Max() + 1;
            ((JsonArray)c["items"]).Add(new JsonObject { ["ci_id"] = ciId, ["item_id"] = itemId, ["current_item"] = 0 });
            return ciId;
        }

        // ---- JSON and form helpers ----

        JsonArray A(string key) { return (JsonArray)S[key]; }
        IEnumerable<JsonObject> Objs(string key) { return Objs(S, key); }
        static IEnumerable<JsonObject> Objs(JsonObject o, string key) { return ((JsonArray)o[key]).Select(x => x.AsObject()); }

        static JsonArray Arr(IEnumerable<JsonNode> nodes) { return new JsonArray(nodes.ToArray()); }

        static JsonObject Pick(JsonObject o, params string[] keys)
        {
            JsonObject r = new JsonObject();
            foreach (string k in keys) r[k] = o[k]?.DeepClone();
            return r;
        }

        static void Add(JsonObject o, string key, int amount) { o[key] = I(o[key]) + amount; }

        static void RemoveInt(JsonArray arr, int value)
        {
            foreach (JsonNode n in arr.Where(x => I(x) == value).ToList()) arr.Remove(n);
        }

        static double D(JsonNode n)
        {
            if (n == null) return 0;
            string s = n.ToJsonString().Trim('"');
            return s == "true" ? 1 : double.TryParse(s, NumberStyles.Float, CultureInfo.InvariantCulture, out double d) ? d : 0;
        }

        static int I(JsonNode n) { return (int)D(n); }
        static string Str(JsonNode n) { return n == null ? "" : n is JsonValue v && v.TryGetValue(out string s) ? s : n.ToJsonString(); }

        bool Has(string key) { return f.ContainsKey(key) && f[key].Length > 0; }
        string Str(string key) { return f.TryGetValue(key, out string v) ? v : ""; }
        int F(string key) { return (int)Dbl(key); }
        double Dbl(string key) { return double.TryParse(Str(key), NumberStyles.Float, CultureInfo.InvariantCulture, out double d) ? d : 0; }
        List<int> Ids(string key) { return Str(key).Split(',', StringSplitOptions.RemoveEmptyEntries).Select(s => int.TryParse(s.Trim(), out int i) ? i : -1).ToList(); }
        static string Now() { return DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture); }

        static JsonObject Ok(JsonNode data) { return new JsonObject { ["result"] = true, ["data"] = data }; }

        static JsonObject Fail(int code, string des, JsonObject extra = null)
        {
            JsonObject data = new JsonObject
            {
                ["error_code"] = code, ["error_des"] = des, ["error_message"] = des,
                ["message"] = new JsonObject { ["error_code"] = code, ["error_des"] = des },
            };
            if (extra != null) foreach (KeyValuePair<string, JsonNode> kv in extra.ToList()) data[kv.Key] = kv.Value?.DeepClone();
            return new JsonObject { ["result"] = false, ["data"] = data };
        }
    }
}

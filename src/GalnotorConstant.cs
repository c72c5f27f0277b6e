/*
 * Holds the game's fixed values as public compile-time constants on one class, with no methods and
 * no state. The values fall into groups that the inline headings mark: PubNub keys and channel
 * names, player-facing texts (many of them string.Format templates with numbered placeholders and
 * Unity rich-text color tags), key names for saved settings, scene and object names, integer item
 * ids, numeric tuning values, REST path fragments, and the field names of the server's data
 * protocol. Each constant is implicitly static, so code reads it through the type name. C# copies
 * a const value into every compiled use site, so an edit here takes effect wherever that code is
 * rebuilt.
 */
using UnityEngine;

/// <summary>
/// A plain instantiable class rather than a static one. Because every field is const, an instance
/// carries nothing, and C# rejects reading a const through an instance reference. Use
/// GalnotorConstant.NAME.
/// </summary>
public class GalnotorConstant
{
    /// <summary>
    /// Does nothing. With no instance fields to set, creating an object gives no access to any
    /// value that the type name does not already give.
    /// </summary>
    public GalnotorConstant()
    {

    }

    /// <summary>
    /// These are the PubNub publish and subscribe keys. In PubNub a client needs the publish key to
    /// send messages and the subscribe key to receive them. As consts, both keys are compiled into
    /// every build that references them.
    /// </summary>
    public const string PUBNUB_PUBLISH_KEY = "YOUR_PUBNUB_PUBLISH_KEY";
    public const string PUBNUB_SUBSCRIBE_KEY = "YOUR_PUBNUB_SUBSCRIBE_KEY";

    /// <summary>
    /// These are channel type tags for the two friend events. The text is exact, so any party that
    /// writes or checks these tags must use the same strings. Editing one value here does not
    /// change what an already-built peer expects.
    /// </summary>
    public const string PUBNUB_CHANNEL_TYPE_REQUEST = "request_friend";
    public const string PUBNUB_CHANNEL_TYPE_ACCEPT = "accept_friend";
    /// <summary>
    /// One-argument template. For example, string.Format(NOTI_FRIEND_REQUEST, "Player1") yields
    /// "You've received a friend request from Player1!".
    /// </summary>
    public const string NOTI_FRIEND_REQUEST = "You've received a friend request from {0}!";
    /// <summary>
    /// This is a key name, not display text. Its value matches the constant's name in PascalCase.
    /// </summary>
    public const string REMAIN_NOTICE_NUMBER = "RemainNoticeNumber";
    /// <summary>
    /// Two-argument template. {0} comes before the line break, and {1} goes inside a Unity
    /// rich-text color tag. With ("Voucher", 3) it renders "Voucher", then a new line with "3 days
    /// left to redeem" in the tag color. Passing only one argument makes string.Format throw a
    /// FormatException, because {1} has no value.
    /// </summary>
    public const string NOTI_REAL_PRIZE_DAY_LEFT = "{0} \n<color=#FF4830FF>{1} days left to redeem</color>";
    /// <summary>
    /// Same layout as NOTI_REAL_PRIZE_DAY_LEFT but with a fixed status word and only {0}. Tags show
    /// as literal text if the receiving text component has rich text turned off.
    /// </summary>
    public const string NOTI_REAL_PRIZE_EXPIRED = "{0} \n<color=#FF4830FF>Expired</color>";
    public const string NOTI_REAL_PRIZE_REDEEMED = "{0} \n<color=#FF4830FF>Redeemed</color>";
    /// <summary>
    /// The escaped quotes put the item name inside visible double quotes. For example, {0} = "Hat"
    /// produces You have received: / "Hat" / Claim now!, on three lines.
    /// </summary>
    public const string NOTI_ITEM_CLAIM = "You have received: \n\"{0}\" \n<color=#FF4830FF>Claim now!</color>";
    /// <summary>
    /// Same template as NOTI_ITEM_CLAIM; only the colored status word differs.
    /// </summary>
    public const string NOTI_ITEM_REDEEMED = "You have received: \n\"{0}\" \n<color=#FF4830FF>Redeemed</color>";
    /// <summary>
    /// One-argument template. The whole promo text goes after the fixed prefix.
    /// </summary>
    public const string NOTI_PROMO_CODE = "Congratulations! {0}";


    /// <summary>
    /// This is a float literal, 15, with the f suffix. Code that compares it against a double
    /// distance widens it to double first.
    /// </summary>
    public const float NOMPAGE_KM_RESTRICT = 15f;
    /// <summary>
    /// A single hyphen character, kept as a named constant.
    /// </summary>
    public const string NOMPAGE_DASH = "-";



    /// <summary>
    /// The \n splits this message into two display lines.
    /// </summary>
    public const string GALNOTOR_HP_RECEIVE = "You are now able to receive food. \nJust be a good Galnotor!";

    //lobby
    public const float DISTANCE_FOR_CHECKIN = 0.8f;
    /// <summary>
    /// Declared as float even though the name reads as a count. Integer code needs an explicit cast
    /// to use it.
    /// </summary>
    public const float LEADERBOARD_NUMBER = 20f;

    /// <summary>
    /// Integer 30. No unit is attached to it here.
    /// </summary>
    public const int GALNOTOR_HP_LOST_SPEED = 30;
    /// <summary>
    /// The trailing space after the colon is deliberate. Plain concatenation such as LEVEL_REQUIRE
    /// + 5 gives "Level Required: 5" rather than a run-on.
    /// </summary>
    public const string LEVEL_REQUIRE = "Level Required: ";
    /// <summary>
    /// {0} sits inside the color tag, so only the substituted rank is colored. For example, "Gold"
    /// appears yellow within the sentence.
    /// </summary>
    public const string RANK_UP_CONGRATS = "Awesome! You have attained the <color=#F9E10BFF>{0}</color> rank!";
    /// <summary>
    /// For example, string.Format(ITEM_OWNED, 2, 5) gives "Owned 2/5". The slash is literal text,
    /// not a computed ratio.
    /// </summary>
    public const string ITEM_OWNED = "Owned {0}/{1}";
    /// <summary>
    /// A fixed label with no placeholders.
    /// </summary>
    public const string NO_ITEM_EQUIPPED = "No Item Equipped";
    /// <summary>
    /// Three color spans: a white quote, the orange {0}, and a white closing quote. For example,
    /// "Sword" renders "Sword" with white quote marks and an orange word.
    /// </summary>
    public const string GACHAPON_ITEM_NAME = "<color=white>\"</color><color=orange>{0}</color><color=white>\"</color>";

    /// <summary>
    /// This is a key name, while the next constants hold display text.
    /// </summary>
    public const string NOTICE_FIRST_TIME_GREETINGS = "FirstTimeGreetings";
    /// <summary>
    /// One-argument greeting. For example, "Player1" gives "Greetings Player1!".
    /// </summary>
    public const string NOTICE_TITLE_GREETING = "Greetings {0}!";
    /// <summary>
    /// {0} appears twice. string.Format puts the same first argument in both places, so one call
    /// with the player's name fills the opening and the closing line. Every \n is a line break, and
    /// \n\n leaves a blank line between paragraphs.
    /// </summary>
    public const string NOTICE_BODY_FIRST_TIME = "You are one of the first pioneers of the world we have discovered! \n\n There might be some rips in the fabric of space and time now and then. But fear not, as we politely as you to hold on to your butt - we are working around the clock to provide a refined and thrilling experience for our users! Should you encounter any glitches or bugs, do let our extermination team via Help Page! \n\nWe. Will. Squash. All. The. Bugs. With crossed fingers, a rabbit's foot and a four leafed clover, we hope you'll enjoy your time here. \n\nStay with us till we launch and we might just have something special in-game for you ;) \n\nNow go forth {0}, discover the taste of victory!";
    /// <summary>
    /// A fixed title with no placeholder.
    /// </summary>
    public const string NOTICE_TITLE_NEWS = "News Board";
    /// <summary>
    /// A fixed title with no placeholder.
    /// </summary>
    public const string NOTICE_TITLE_MESSAGE = "Message";

    //Verification 
    public const float RESEND_CODE_LIMIT_TIME = 600f;


    //PlayerPrefs , Constant purpose
    public const string FIRST_START = "FirstStart";
    /// <summary>
    /// Saved-setting key strings, per the heading above. If a key has already been used to store a
    /// value, renaming it leaves that value under the old name, and reads with the new key return
    /// the storage default.
    /// </summary>
    public const string BACK_BUTTON = "BackButton";
    /// <summary>
    /// Another key string. It must stay distinct from the other key strings so that two settings do
    /// not overwrite each other.
    /// </summary>
    public const string CREATE_BUTTON = "CreateButton";
    /// <summary>
    /// A key string whose value matches the constant's name in PascalCase.
    /// </summary>
    public const string READ_TUTORIAL_BEFORE = "ReadTutorialBefore";

    //ScenesName
    public const string SCENE_LOGIN = "Login";
    /// <summary>
    /// Scene names. A load by name finds a scene only when this text equals the scene's name in the
    /// build, so renaming a scene asset needs the matching edit here.
    /// </summary>
    public const string SCENE_TUTORIAL = "Tutorial";
    /// <summary>
    /// A scene name string, under the same matching rule as the other scene names.
    /// </summary>
    public const string SCENE_SELECT = "Select";
    /// <summary>
    /// A scene name string, under the same matching rule as the other scene names.
    /// </summary>
    public const string SCENE_HOMEPAGE = "HomePage";
    /// <summary>
    /// A scene name string, under the same matching rule as the other scene names.
    /// </summary>
    public const string SCENE_EXPLORER = "Explorer";
    /// <summary>
    /// A scene name string, under the same matching rule as the other scene names.
    /// </summary>
    public const string SCENE_SHOP = "Shop";
    /// <summary>
    /// A scene name string, under the same matching rule as the other scene names.
    /// </summary>
    public const string SCENE_NOMPAGE = "NomPage";

    //GameName
    public const string SCENE_GAME_GETHIGH = "GetHigh";
    /// <summary>
    /// This follows the scene-name matching rule too. Keep the mixed capitalization exactly as
    /// given.
    /// </summary>
    public const string SCENE_GAME_GALBERIO = "GalbeRio";

    /// <summary>
    /// Integer 5. Being int, any arithmetic with it stays in integers unless a float operand is
    /// involved.
    /// </summary>
    public const int MAX_HP = 5;
    /// <summary>
    /// This is a key name string, not a time value. The stored value's format is not set here.
    /// </summary>
    public const string TIME_HP_RECHARGE = "TimeHpRecharge";

    //Item id
  
    //Gethigh
    public const int ITEM_ZEUS_LIGHTING_ID = 18;

    //Monsterurry
    public const int ITEM_BATMAN_TOP_ID = 50;
    /// <summary>
    /// Integer item ids. The six values (50, 52, 65, 63, 73, 67) are all different, so each
    /// constant picks out a distinct id. Ids are not in declaration order.
    /// </summary>
    public const int ITEM_SUPERMAN_TOP_ID = 52;
    /// <summary>
    /// An integer id, distinct from the other ids in this group.
    /// </summary>
    public const int ITEM_DEADPOOL_ACC_ID = 65;
    /// <summary>
    /// An integer id, distinct from the other ids in this group.
    /// </summary>
    public const int ITEM_FLASH_ACC_ID = 63;
    /// <summary>
    /// An integer id, distinct from the other ids in this group.
    /// </summary>
    public const int ITEM_ROBIN_ACC_ID = 73;
    /// <summary>
    /// An integer id, distinct from the other ids in this group.
    /// </summary>
    public const int ITEM_SPIDER_ACC_ID = 67;

    //Nompage
    public const string HAS_FAVORITED_AN_OUTLET = "HasFavoritedAnOutlet";
    /// <summary>
    /// Three integer part sizes: 5 for the first, 5 for the second, and 10 for each continuing
    /// part. One first part, one second and one continuing part add up to 20.
    /// </summary>
    public const int OUTLET_LOADER_FIRST_PART_AMOUNT = 5;
    /// <summary>
    /// Equal to the first part size, 5.
    /// </summary>
    public const int OUTLET_LOADER_SECOND_PART_AMOUNT = 5;
    /// <summary>
    /// Twice the first part size, 10.
    /// </summary>
    public const int OUTLET_LOADER_CONTINUE_PART_AMOUNT = 10;
    /// <summary>
    /// Plain int values, one per page-and-field pair. No unit is written with them, so the names
    /// are the only label.
    /// </summary>
    public const int NOMPAGE_OUTLET_NAME = 20;
    /// <summary>
    /// Integer 15.
    /// </summary>
    public const int NOMPAGE_OUTLET_TYPE = 15;
    /// <summary>
    /// Integer 55. The constant's name is used as it stands.
    /// </summary>
    public const int NOMPAGE_OUTLET_DESSCRIPTION = 55;
    /// <summary>
    /// Integer 100.
    /// </summary>
    public const int RESPAGE_OUTLET_DESCRIPTION = 100;
    /// <summary>
    /// Integer 40.
    /// </summary>
    public const int RESPAGE_DISCOUNT_DESCRIPTION = 40;
    /// <summary>
    /// Integer 100, the same value as RESPAGE_OUTLET_DESCRIPTION but a separate constant. Changing
    /// one does not change the other.
    /// </summary>
    public const int RESPAGE_DISCOUNT_TYPE = 100;
    /// <summary>
    /// Integer 20, equal to NOMPAGE_OUTLET_NAME but independent of it.
    /// </summary>
    public const int RESPAGE_DISCOUNT_NAME = 20;
    /// <summary>
    /// Integer 65. The constant's name is used as it stands.
    /// </summary>
    public const int REDEMTION_DISCOUNT_TYPE = 65;
    /// <summary>
    /// Integer 45.
    /// </summary>
    public const int REDEMTION_DISCOUNT_DESCRIPTION = 45;
    //Restaurantpage
    public const int RESPAGE_WEBSITE_LENGTH = 35;

    //GalnotorTime
    public const float GALNOTOR_TIME_TO_BE_BORED = 15f;
    /// <summary>
    /// Float 30, the largest value in this timing group. The group's values are 15, 30, 7, 10, 4,
    /// 3, 2 and 1.
    /// </summary>
    public const float GALNOTOR_TIME_TO_START_WALK = 30f;
    /// <summary>
    /// Float 7.
    /// </summary>
    public const float GALNOTOR_TIME_TO_AWE = 7f;
    /// <summary>
    /// Float 10.
    /// </summary>
    public const float GALNOTOR_TIME_TO_HUNGRY1 = 10f;
    /// <summary>
    /// Float 4.
    /// </summary>
    public const float GALNOTOR_TIME_TO_BE_IDLE = 4f;
    /// <summary>
    /// Float 3.
    /// </summary>
    public const float GALNOTOR_TIME_DELAY_AFTER_TAP = 3f;
    /// <summary>
    /// Float 2.
    /// </summary>
    public const float GALNOTOR_TIME_ANNOYED_AFTER_AWE = 2f;
    /// <summary>
    /// Float 1, the smallest value in this timing group.
    /// </summary>
    public const float GALNOTOR_TIME_HOLD = 1f;


    /// <summary>
    /// Four key names that share the GalnotorMakeRedemption prefix. They differ only in the suffix,
    /// so each names its own stored value.
    /// </summary>
    public const string GALNOTOR_MAKE_REDEMPTION_TIME = "GalnotorMakeRedemptionTime";
    /// <summary>
    /// A key name with the Outlet suffix.
    /// </summary>
    public const string GALNOTOR_MAKE_REDEMPTION_OUTLET = "GalnotorMakeRedemptionOutlet";
    /// <summary>
    /// A key name with the DiscountId suffix.
    /// </summary>
    public const string GALNOTOR_MAKE_REDEMPTION_DISCOUNT_ID = "GalnotorMakeRedemptionDiscountId";
    /// <summary>
    /// A key name with the ExpGain suffix.
    /// </summary>
    public const string GALNOTOR_MAKE_REDEMPTION_EXP_GAIN = "GalnotorMakeRedemptionExpGain";

    //PanelName
    public const string SOUND_BTN = "Btn";
    /// <summary>
    /// Object and panel name strings. A lookup by name matches only when the object carries exactly
    /// this text.
    /// </summary>
    public const string FADER_PANEL = "FaderPanel";
    /// <summary>
    /// An object name string.
    /// </summary>
    public const string CANVAS = "Canvas";
    /// <summary>
    /// An object name string.
    /// </summary>
    public const string CANVAS_INBOX = "CanvasInbox";

    /// <summary>
    /// An object name string.
    /// </summary>
    public const string CANVAS_PROFILE = "CanvasProfilePage";

    //Resturantpage
    public const string CANVAS_MAP = "CanvasMap";
    /// <summary>
    /// An object name string. Its value differs from the constant name: it ends in SearchpageMore.
    /// </summary>
    public const string CANVAS_SEARCH = "CanvasSearchpageMore";

    /// <summary>
    /// An object name string.
    /// </summary>
    public const string LOADING_CIRCLE = "LoadingCircle";
    /// <summary>
    /// A short name string, Top.
    /// </summary>
    public const string GALNOTOR_TOP = "Top";
    /// <summary>
    /// A name string, RightHand.
    /// </summary>
    public const string GALNOTOR_RIGHT_HAND = "RightHand";
    /// <summary>
    /// A name string, Behind.
    /// </summary>
    public const string GALNOTOR_BEHIND = "Behind";

    /// <summary>
    /// This is three separate period characters, not the single ellipsis character. Code that
    /// measures or trims by length counts it as 3 characters.
    /// </summary>
    public const string THREE_DOTS = "...";

    //Mapclick
    public const string SWITCH_TO_NEARBY_MODE = "Switch to Nearby Mode";
    /// <summary>
    /// The pair of labels for the two modes. The text differs between them: Nearby Mode versus back
    /// to Normal.
    /// </summary>
    public const string SWITCH_TO_NORMAL_MODE = "Switch back to Normal";

    //Help page
    public const string GALNOTOR_EMAIL = "support@mail.example";
    /// <summary>
    /// Fixed subject text with no placeholder.
    /// </summary>
    public const string GALNOTOR_EMAIL_SUBJECT = "Galnotor feedback";

    //Terminology
    public const string NULL = "null";
    /// <summary>
    /// Terminology words, kept capitalized for display.
    /// </summary>
    public const string YOU = "You";
    /// <summary>
    /// The capitalized word Credits.
    /// </summary>
    public const string CREDITS = "Credits";
    /// <summary>
    /// The capitalized word Jellies.
    /// </summary>
    public const string JELLIES = "Jellies";

    //Tutorial
    public const string ACHIEVEMENT_COMPLETED_TUTORIAL = "Ach_CompletedTutorial";
    /// <summary>
    /// Achievement id strings with the Ach_ prefix. Each one is distinct.
    /// </summary>
    public const string ACHIEVEMENT_PLAY_MINI_GAME = "Ach_MiniGame";
    /// <summary>
    /// An achievement id string with the Ach_ prefix.
    /// </summary>
    public const string ACHIEVEMENT_VISIT_SHOP = "Ach_VisitShop";
    /// <summary>
    /// An achievement id string with the Ach_ prefix.
    /// </summary>
    public const string ACHIEVEMENT_MAKE_NOM = "Ach_MakeNom";

    /// <summary>
    /// Tutorial step key strings, all starting with Tutorial. Each one is distinct.
    /// </summary>
    public const string TUTORIAL_CLICK_NOM_BUTTON = "TutorialClickNomButton";
    /// <summary>
    /// A tutorial key string.
    /// </summary>
    public const string TUTORIAL_CLICK_EXPLORER_BUTTON = "TutorialClickExplorerButton";
    /// <summary>
    /// A tutorial key string.
    /// </summary>
    public const string TUTORIAL_ENTER_NOM_PAGE = "TutorialEnterNomPage";
    /// <summary>
    /// A tutorial key string.
    /// </summary>
    public const string TUTORIAL_TAP_RESTAURANT_CARD = "TutorialTapRestaurantCard";
    /// <summary>
    /// A tutorial key string.
    /// </summary>
    public const string TUTORIAL_TAP_CHECK_IN = "TutorialTapCheckIn";
    /// <summary>
    /// A tutorial key string.
    /// </summary>
    public const string TUTORIAL_ENTER_EXPLORER_PAGE = "TutorialEnterExplorerPage";
    /// <summary>
    /// A tutorial key string.
    /// </summary>
    public const string TUTORIAL_ENTER_GETHIGH = "TutorialEnterGetHigh";
    /// <summary>
    /// A tutorial key string. Its capitalization matches SCENE_GAME_GALBERIO.
    /// </summary>
    public const string TUTORIAL_ENTER_GALBERIO = "TutorialEnterGalbeRio";
    /// <summary>
    /// Display text, unlike the tutorial keys above it. It contains no placeholders.
    /// </summary>
    public const string TUTORIAL_CHECK_IN_DONE = "And... You're done! You can keep the experience! It's a token of appreciation for listening to me ramble on and on! See you soon!~";


    //MiniGame

    //GetHigh
    public const string GETHIGH_HIGH_SCORE = "GetHigh_HighScore";


    /// <summary>
    /// Fixed text with no placeholder. The 0 is part of the wording, not a format slot.
    /// </summary>
    public const string GETHIGH_SCORE_0 = "You only can send a score that is more than 0. You can do better!";

    /// <summary>
    /// Achievement ids with the Ach_GH_ prefix. Each of the ten is distinct.
    /// </summary>
    public const string ACHIEVEMENT_GH_SCORE_POINT = "Ach_GH_ScorePoint";
    /// <summary>
    /// An achievement id string.
    /// </summary>
    public const string ACHIEVEMENT_GH_COLLECT_COIN_IN_1_RUN = "Ach_GH_CollectCoinIn1Run";
    /// <summary>
    /// An achievement id string.
    /// </summary>
    public const string ACHIEVEMENT_GH_NEAR_MISS_IN_1_RUN = "Ach_GH_NearMissIn1Run";
    /// <summary>
    /// An achievement id string.
    /// </summary>
    public const string ACHIEVEMENT_GH_SCORE_WITHOUT_POWERUP = "Ach_GH_ScoreWithoutPowerUp";
    /// <summary>
    /// An achievement id string.
    /// </summary>
    public const string ACHIEVEMENT_GH_USE_APPLE_BOOSTER_IN_1_RUN = "Ach_GH_UseAppleBoosterIn1Run";
    /// <summary>
    /// An achievement id string. It differs from the one above only by the word Only.
    /// </summary>
    public const string ACHIEVEMENT_GH_ONLY_USE_APPLE_BOOSTER_IN_1_RUN = "Ach_GH_OnlyUseAppleBoosterIn1Run";
    /// <summary>
    /// An achievement id string.
    /// </summary>
    public const string ACHIEVEMENT_GH_USE_COLA_BOOSTER_IN_1_RUN = "Ach_GH_UseColaBoosterIn1Run";
    /// <summary>
    /// An achievement id string. It differs from the one above only by the word Only.
    /// </summary>
    public const string ACHIEVEMENT_GH_ONLY_USE_COLA_BOOSTER_IN_1_RUN = "Ach_GH_OnlyUseColaBoosterIn1Run";
    /// <summary>
    /// An achievement id string.
    /// </summary>
    public const string ACHIEVEMENT_GH_COLLECT_COIN_LIFETIME = "Ach_GH_CollectCoinLifetime";
    /// <summary>
    /// An achievement id string.
    /// </summary>
    public const string ACHIEVEMENT_GH_SCORE_LIFETIME = "Ach_GH_ScoreLifetime";

    /// <summary>
    /// Lowercase unit words.
    /// </summary>
    public const string GETHIGH_POINTS = "points";
    /// <summary>
    /// The lowercase word coins.
    /// </summary>
    public const string GETHIGH_COINS = "coins";
    /// <summary>
    /// The lowercase word misses.
    /// </summary>
    public const string GETHIGH_MISSES = "misses";
    /// <summary>
    /// The lowercase word times.
    /// </summary>
    public const string GETHIGH_TIMES = "times";

    /// <summary>
    /// Keep the exact casing: ScoreLifetime has a lowercase t, while CoinLifeTime below has a
    /// capital T. Ordinal string comparison treats the two forms as different text.
    /// </summary>
    public const string GETHIGH_SCORE_LIFETIME = "ScoreLifetime";
    /// <summary>
    /// Note the capital T in LifeTime.
    /// </summary>
    public const string GETHIGH_COIN_LIFETIME = "CoinLifeTime";


    /// <summary>
    /// Effect name strings.
    /// </summary>
    public const string ICE_EFFECT = "IceEffect";
    /// <summary>
    /// An effect name string.
    /// </summary>
    public const string STAR_UP_EFFECT = "StarUpEffect";

    /// <summary>
    /// A key string.
    /// </summary>
    public const string GH_FIRST_TIME_SEND_SCORE = "FirstTimeSendScore";


    //user login
    public const string LOGIN_TYPE = "LoginType";
    /// <summary>
    /// Login key strings. LOGIN_CUSTOMER_ID is camelCase customerID, which differs from the
    /// snake_case customer_id in PR_CUSTOMER_ID, so the two are not interchangeable.
    /// </summary>
    public const string LOGIN_CUSTOMER_ID = "customerID";
    /// <summary>
    /// A login key string.
    /// </summary>
    public const string LOGIN_EMAIL = "Email";
    /// <summary>
    /// Same text as PASSWORD further down, but a separate constant.
    /// </summary>
    public const string LOGIN_PASSWORD = "Password";
    /// <summary>
    /// A login key string.
    /// </summary>
    public const string LOGIN_MOBILE_NUMBER = "MobileNumber";
    /// <summary>
    /// isGuest is camelCase and differs from PR_CUSTOMER_IS_GUEST, is_guest.
    /// </summary>
    public const string LOGIN_IS_GUEST = "isGuest";

    //Logout  => go to login
    public const string SIGNUP_FROM_NOM_CLICK = "fromNomClick";
    /// <summary>
    /// Source-tag strings, all in the form from...Click.
    /// </summary>
    public const string SIGNUP_FROM_LEADERBOARD = "fromLeaderBoardClick";
    /// <summary>
    /// A source-tag string.
    /// </summary>
    public const string SIGNUP_FROM_GALBERIO = "fromGalbeRioClick";
    /// <summary>
    /// A source-tag string.
    /// </summary>
    public const string SIGNUP_FROM_INBOX = "fromInboxClick";

    //login type
    public const string LOGIN_TYPE_NONE = "None";
    /// <summary>
    /// Login type values. LOGIN_TYPE_LOGINV2 holds the text NormalUser, which differs from its
    /// name. Go by the value.
    /// </summary>
    public const string LOGIN_TYPE_GUEST = "Guest";
    /// <summary>
    /// The value is NormalUser.
    /// </summary>
    public const string LOGIN_TYPE_LOGINV2 = "NormalUser";
    /// <summary>
    /// A login type value.
    /// </summary>
    public const string LOGIN_TYPE_GALNOTOR = "Galnotor";
    /// <summary>
    /// A login type value.
    /// </summary>
    public const string LOGIN_TYPE_FACEBOOK = "Facebook";
    /// <summary>
    /// Facebook login key strings.
    /// </summary>
    public const string LOGIN_FACEBOOK_ACCESS_TOKEN = "AccessToken";
    /// <summary>
    /// A Facebook login key string.
    /// </summary>
    public const string LOGIN_FACEBOOK_EXPIRED_DAY = "ExpiredDay";
    /// <summary>
    /// A Facebook login key string.
    /// </summary>
    public const string LOGIN_FACEBOOK_EMAIL = "FacebookEmail";
    /// <summary>
    /// A Facebook login key string.
    /// </summary>
    public const string LOGIN_FACEBOOK_ID = "FacebookId";


    //Server
    public const string SERVER_URL = "https://api.example/";
    /// <summary>
    /// REST path fragments. The first four end in a slash, so a segment appended after them is
    /// separated by it. REST_DISTRICT, REST_CUISINE and REST_SERVICE_STYPE have no trailing slash,
    /// so text appended to those joins directly.
    /// </summary>
    public const string REST_CUSTOMER = "RestCustomer/";
    /// <summary>
    /// Ends in a slash.
    /// </summary>
    public const string REST_DISCOUNT = "RestDiscount/";
    /// <summary>
    /// Ends in a slash.
    /// </summary>
    public const string REST_OUTLET = "RestOutlet/";
    /// <summary>
    /// Ends in a slash.
    /// </summary>
    public const string REST_ITEM = "RestItem/";
    /// <summary>
    /// No trailing slash.
    /// </summary>
    public const string REST_DISTRICT = "RestDistrict";
    /// <summary>
    /// No trailing slash.
    /// </summary>
    public const string REST_CUISINE = "RestCuisine";
    /// <summary>
    /// The value is RestServiceStyle. The constant name is used as it stands.
    /// </summary>
    public const string REST_SERVICE_STYPE = "RestServiceStyle";

    // PROTOCOL "ITEM
    public const string PR_END_LEVEL = "end_level";
    /// <summary>
    /// Protocol field names for items, in snake_case. A key must equal the server's field text
    /// exactly to match.
    /// </summary>
    public const string PR_CURRENT_ITEMS = "current_items";
    /// <summary>
    /// The singular form, distinct from current_items.
    /// </summary>
    public const string PR_CURRENT_ITEM = "current_item";
    /// <summary>
    /// A protocol field name.
    /// </summary>
    public const string PR_ITEM_ID = "item_id";
    /// <summary>
    /// A protocol field name.
    /// </summary>
    public const string PR_ITEM_TYPE = "item_type";
    /// <summary>
    /// A protocol field name.
    /// </summary>
    public const string PR_ITEM_NAME = "item_name";
    public const string PR_ITEM_DES = "item_des";//desciption
    public const string PR_ITEM_EFFECT_DES = "effect_des";//equip and un-quip item , describe stats about such character
    public const string PR_ITEM_PRICE = "gs_price";//gameshop_price
    public const string PR_ITEM_PRICE_UNIT = "gs_price_unit";//gameshop currency type
    public const string PR_ITEM_IN_GAMESHOP = "in_gs";//boolean in gameshop
    public const string PR_ITEM_LEVEL_REQUIRE = "level_require";
    public const string PR_ITEM_CATEGORY = "category";//item category
    public const string PR_ITEM_RARITY = "rarity";
    /// <summary>
    /// Same text as PR_NOTI_MERCHANT_ITEM.
    /// </summary>
    public const string PR_ITEM_MERCHANT_ITEM = "merchant_item";
    public const string PR_ITEM_CATEGORY_STR = "category_str";//item category  =>babyish etc
    public const string PR_ITEM_RARITY_STR = "rarity_str";//rarity string => iron

    public const string PR_ITEM_CUSTOMER_ITEM_ID = "ci_id";//(costumer_item key)



    // PROTOCOL "CUSTOMER"
    public const string PR_CUSTOMER_AVATAR = "avatar";
    /// <summary>
    /// Customer protocol fields. level and current_level are different keys.
    /// </summary>
    public const string PR_CUSTOMER_ID = "customer_id";
    /// <summary>
    /// The text is level, not current_level.
    /// </summary>
    public const string PR_CUSTOMER_LEVEL = "level";
    public const string PR_CUSTOMER_JOB = "job";
    public const string PR_CUSTOMER_JOB_ID = "job_id";
    public const string PR_CUSTOMER_JOB_DES = "job_des";
    /// <summary>
    /// A protocol field name.
    /// </summary>
    public const string PR_CUSTOMER_EXP_WEEK = "exp_week";
    public const string PR_CUSTOMER_GALNOTOR_TYPE = "galnotor_type";
    public const string PR_CUSTOMER_NICKNAME = "nickname";//nickname;
    public const string PR_CUSTOMER_FULL_NAME = "full_name";
    public const string PR_CUSTOMER_PASSWORD = "password";
    /// <summary>
    /// A protocol field name.
    /// </summary>
    public const string PR_CUSTOMER_SCORE = "score";//leaderboard score
    public const string PR_CUSTOMER_SUM_SCORE = "sum_score";
    public const string PR_CUSTOMER_EXPERIENCE = "experience";
    public const string PR_CUSTOMER_CURRENT_LEVEL = "current_level";
    public const string PR_CUSTOMER_NEXT_LEVEL = "next_level";
    /// <summary>
    /// A protocol field name.
    /// </summary>
    public const string PR_CUSTOMER_MAX_HP = "max_hp";
    public const string PR_CUSTOMER_HP = "hp";
    /// <summary>
    /// The plural credits. PR_CUSTOMER_CREDIT below is the singular credit, a different key.
    /// </summary>
    public const string PR_CUSTOMER_CREDITS = "credits";
    public const string PR_CUSTOMER_JELLIES = "jellies";
    public const string PR_CUSTOMER_ALBUM = "album";
    public const string PR_CUSTOMER_LIST_FRIENDS = "list_friends";
    public const string PR_CUSTOMER_RANK = "rank";
    public const string PR_CUSTOMER_ITEMS = "items";
    /// <summary>
    /// A protocol field name.
    /// </summary>
    public const string PR_CUSTOMER_ITEM_CAPACITY = "item_capacity";
    /// <summary>
    /// Snake_case is_guest, not LOGIN_IS_GUEST's isGuest.
    /// </summary>
    public const string PR_CUSTOMER_IS_GUEST = "is_guest";
    public const string PR_CUSTOMER_PREV = "prev";

    /// <summary>
    /// Short field names with no separator: istatus and dstatus.
    /// </summary>
    public const string PR_CUSTOMER_PROMO_I_STATUS = "istatus";
    public const string PR_CUSTOMER_PROMO_D_STATUS = "dstatus";
    public const string PR_CUSTOMER_FIRST_NAME = "first_name";
    public const string PR_CUSTOMER_LAST_NAME = "last_name";
    public const string PR_CUSTOMER_EMAIL = "email";
    public const string PR_CUSTOMER_MOBILE = "mobile";
    public const string PR_CUSTOMER_BIRTHDAY = "birthday";
    public const string PR_CUSTOMER_GENDER = "gender";
    public const string PR_CUSTOMER_FACEBOOK_ID = "facebook_id";
    /// <summary>
    /// The singular credit, distinct from credits above.
    /// </summary>
    public const string PR_CUSTOMER_CREDIT = "credit";



    /// <summary>
    /// Leaderboard field names.
    /// </summary>
    public const string PR_LEADERBOARD = "leader_board";
    /// <summary>
    /// The field name lb_rank.
    /// </summary>
    public const string PR_LEADERBOARD_RANK = "lb_rank";


    // PROTOCOL "TROPHIES"
    public const string PR_TROPHIES = "trophies";
    /// <summary>
    /// Trophy field names.
    /// </summary>
    public const string PR_TROPHY_ID = "trophy_id";
    /// <summary>
    /// A trophy field name.
    /// </summary>
    public const string PR_TROPHY = "trophy";
    /// <summary>
    /// A trophy field name.
    /// </summary>
    public const string PR_TROPHY_DES = "trophy_des";

    // PROTOCOL "achievement"
    public const string PR_ACHIEVEMENTS = "achievements";
    /// <summary>
    /// Achievement field names, mostly with the achievement_ prefix.
    /// </summary>
    public const string PR_ACHIEVEMENT_ID = "achievement_id";
    public const string PR_ACHIEVEMENT_TITLE = "achievement_title";
    public const string PR_ACHIEVEMENT_DES = "achievement_des";
    public const string PR_ACHIEVEMENT_CREDITS = "achievement_credits";
    public const string PR_ACHIEVEMENT_JELLIES = "achievement_jellies";
    /// <summary>
    /// This field is plural, achievements_status, unlike its achievement_ siblings.
    /// </summary>
    public const string PR_ACHIEVEMENT_STATUS = "achievements_status";
    /// <summary>
    /// The field name claim_status.
    /// </summary>
    public const string PR_ACHIEVEMENT_CLAIM_STATUS = "claim_status";

    // PROTOCOL "FRIEND"
    public const string PR_FR_ID = "fr_id";
    /// <summary>
    /// The field name action_at.
    /// </summary>
    public const string PR_FRIEND_ACTION_AT = "action_at";

    // PROTOCOL "NOTIFICATION"
    public const string PR_NOTI_TYPE = "type";
    //item
    public const string PR_NOTI_PC_CREDITS = "pc_credits";
    /// <summary>
    /// Notification protocol fields. Several values repeat: title and description appear again in
    /// the D_ constants and in PR_TITLE and PR_DESCRIPTION. Constants with equal text are
    /// interchangeable in a lookup, but changing one value leaves the others as they are.
    /// </summary>
    public const string PR_NOTI_CN_ID = "cn_id";
    public const string PR_NOTI_CONTENT = "content";//item
    public const string PR_NOTI_CONTENT_EXIST = "content_exist";//item
    /// <summary>
    /// created_at here versus create_at on the next line. These are two different keys.
    /// </summary>
    public const string PR_NOTI_CREATED_AT = "created_at";//item
    /// <summary>
    /// The value is create_at.
    /// </summary>
    public const string PR_NOTI_CREATE_AT = "create_at";
    /// <summary>
    /// The value is view. PR_NOTI_VIEWED below is viewed.
    /// </summary>
    public const string PR_NOTI_VIEW = "view";//item
    public const string PR_NOTI_PC_ID = "pc_id";
    /// <summary>
    /// The value is delete. PR_NOTI_DELETED below is deleted.
    /// </summary>
    public const string PR_NOTI_DELETE = "delete";//item
    public const string PR_NOTI_PC_JELLIES = "pc_jellies";
    public const string PR_NOTI_PC_DISCOUNT = "pc_discount";
    /// <summary>
    /// A notification field name.
    /// </summary>
    public const string PR_NOTI_EXPIRED_DATE = "expired_date";
    /// <summary>
    /// The value is image. PR_NOTI_D_IMAGE is dimage.
    /// </summary>
    public const string PR_NOTI_IMAGE = "image";
    public const string PR_NOTI_MERCHANT_NAME = "merchant_name";
    public const string PR_NOTI_CLAIM = "claim";
    public const string PR_NOTI_MERCHANT_ID = "merchant_id";
    /// <summary>
    /// Same text as PR_NOTI_D_TITLE and PR_TITLE.
    /// </summary>
    public const string PR_NOTI_TITLE = "title";
    /// <summary>
    /// Same text as PR_NOTI_D_DESCRIPTION and PR_DESCRIPTION.
    /// </summary>
    public const string PR_NOTI_DESCRIPTION = "description";//item
    public const string PR_NOTI_CP_ID = "cp_id";
    public const string PR_NOTI_PC_ITEMS = "pc_items";
    /// <summary>
    /// Same text as PR_ITEM_MERCHANT_ITEM.
    /// </summary>
    public const string PR_NOTI_MERCHANT_ITEM = "merchant_item";
    public const string PR_NOTI_ITEM = "item";
    public const string PR_NOTI_RP_DISCOUNT = "rp_discount";//REAL PRIZE
    public const string PR_NOTI_RP_ID = "rp_id";
    /// <summary>
    /// Same value, title, as PR_NOTI_TITLE.
    /// </summary>
    public const string PR_NOTI_D_TITLE = "title";
    /// <summary>
    /// Same value, description, as PR_NOTI_DESCRIPTION.
    /// </summary>
    public const string PR_NOTI_D_DESCRIPTION = "description";
    /// <summary>
    /// The value is dimage.
    /// </summary>
    public const string PR_NOTI_D_IMAGE = "dimage";
    /// <summary>
    /// The value is dexpiration, which differs from expiration and expired.
    /// </summary>
    public const string PR_NOTI_D_EXPIRATION = "dexpiration";
    public const string PR_NOTI_CRP_ID = "crp_id";


    /// <summary>
    /// The value is notices_status.
    /// </summary>
    public const string PR_NOTI_NOTICE_STATUS = "notices_status";
    public const string PR_NOTI_NOTICE_ID = "notice_id";
    /// <summary>
    /// A notification field name.
    /// </summary>
    public const string PR_NOTI_VIEWED = "viewed";
    /// <summary>
    /// A notification field name.
    /// </summary>
    public const string PR_NOTI_DELETED = "deleted";
    public const string PR_NOTI_RPA_IMAGE = "rpa_image";
    public const string PR_NOTI_RPA_ID = "rpa_id";
    public const string PR_NOTI_REAL_PRIZES = "real_prizes";
    /// <summary>
    /// The value is expired. The field names expired, expiration and expired_date are all distinct.
    /// </summary>
    public const string PR_NOTI_EXPIRED = "expired";
    /// <summary>
    /// The value is expiration.
    /// </summary>
    public const string PR_NOTI_EXPIRATION = "expiration";
    public const string PR_NOTI_ACHIEVED_AT = "achieved_at";//VOUCHER
    /// <summary>
    /// A notification field name.
    /// </summary>
    public const string PR_NOTI_LEVEL_UP = "level_up";
    public const string PR_NOTI_REWARD_CREDITS = "reward_credits";
    public const string PR_NOTI_REWARD_JELLIES = "reward_jellies";
    public const string PR_NOTI_LU_ID = "lu_id";
    public const string PR_NOTI_JOB_UP = "job_up";
    /// <summary>
    /// A notification field name.
    /// </summary>
    public const string PR_NOTI_UNLOCKED_ITEMS = "unlocked_items";
    public const string PR_NOTI_CT_ID = "ct_id";//CASH VOUCHER
    public const string PR_NOTI_REWARD_CR = "reward_cr";
    /// <summary>
    /// The value is welcome_msg.
    /// </summary>
    public const string PR_NOTI_WELCOME_MESSAGE = "welcome_msg";
    /// <summary>
    /// Same text as PR_MESSAGE.
    /// </summary>
    public const string PR_NOTI_MESSAGE = "message";
    public const string PR_NOTI_HEADER = "header";
    public const string PR_NOTI_CM_ID = "cm_id";
    /// <summary>
    /// A notification field name.
    /// </summary>
    public const string PR_NOTIFY = "notify";
    /// <summary>
    /// A notification field name.
    /// </summary>
    public const string PR_DATA = "data";


    // PROTOCOL "REPLACE"
    public const string PR_ERROR_CODE = "error_code";
    /// <summary>
    /// General field names. PR_TYPE equals PR_NOTI_TYPE, and PR_STATUS equals PR_OUTLET_STATUS.
    /// </summary>
    public const string PR_ERROR_DES = "error_des";
    /// <summary>
    /// Same text as PR_NOTI_MESSAGE.
    /// </summary>
    public const string PR_MESSAGE = "message";
    public const string PR_DURATION = "duration";
    /// <summary>
    /// Same text as PR_NOTI_TYPE.
    /// </summary>
    public const string PR_TYPE = "type";
    public const string PR_CHECKIN = "checkin";
    public const string PR_TITLE = "title";
    public const string PR_DESCRIPTION = "description";
    /// <summary>
    /// The plural images, separate from the numbered fields below.
    /// </summary>
    public const string PR_IMAGES = "images";
    /// <summary>
    /// A numbered image field name.
    /// </summary>
    public const string PR_IMAGE1 = "image1";
    /// <summary>
    /// A numbered image field name.
    /// </summary>
    public const string PR_IMAGE2 = "image2";
    /// <summary>
    /// A numbered image field name.
    /// </summary>
    public const string PR_IMAGE3 = "image3";
    public const string PR_LATEST_ACTION = "latest_action";
    public const string PR_TIME = "time";
    /// <summary>
    /// Same text as PR_OUTLET_STATUS.
    /// </summary>
    public const string PR_STATUS = "status";
    /// <summary>
    /// A field name.
    /// </summary>
    public const string PR_SEARCH_RESULT = "search_result";
    /// <summary>
    /// A field name.
    /// </summary>
    public const string PR_FRIEND_ID = "friend_id";

    /// <summary>
    /// Outlet field names.
    /// </summary>
    public const string PR_OUTLET = "outlet";
    /// <summary>
    /// An outlet field name.
    /// </summary>
    public const string PR_OUTLET_ID = "outlet_id";
    /// <summary>
    /// An outlet field name.
    /// </summary>
    public const string PR_DISCOUNT_ID = "discount_id";
    /// <summary>
    /// The plural cuisines. Its description field below is the singular cuisine_des.
    /// </summary>
    public const string PR_CUISINES = "cuisines";
    /// <summary>
    /// The value is cuisine_des.
    /// </summary>
    public const string PR_CUISINES_DES = "cuisine_des";

    /// <summary>
    /// A field name.
    /// </summary>
    public const string PR_STRING_STATUS = "string_status";

    /// <summary>
    /// Capitalized status values rather than field names: Active, UnActive and Full.
    /// </summary>
    public const string PR_OUTLET_ACTIVE = "Active";
    /// <summary>
    /// The value is UnActive.
    /// </summary>
    public const string PR_OUTLET_UNACTIVE = "UnActive";
    /// <summary>
    /// The value is Full.
    /// </summary>
    public const string PR_OUTLET_FULL = "Full";

    /// <summary>
    /// Outlet coordinate field names.
    /// </summary>
    public const string PR_OUTLET_LATITUDE = "latitude";
    /// <summary>
    /// Outlet coordinate field names.
    /// </summary>
    public const string PR_OUTLET_LONGITUDE = "longitude";

    /// <summary>
    /// The field names discounts and discount are different keys.
    /// </summary>
    public const string PR_DISCOUNTS = "discounts";
    /// <summary>
    /// The singular discount.
    /// </summary>
    public const string PR_DISCOUNT = "discount";
    /// <summary>
    /// The value is discounts_status.
    /// </summary>
    public const string PR_DISCOUNTS_STATUS = "discounts_status";
    /// <summary>
    /// Same text as PR_STATUS.
    /// </summary>
    public const string PR_OUTLET_STATUS = "status";
    /// <summary>
    /// The value is discounts_data.
    /// </summary>
    public const string PR_DISCOUNTS_DATA = "discounts_data";
    /// <summary>
    /// A discount field name.
    /// </summary>
    public const string PR_DISCOUNT_TO_DATE = "to_date";
    /// <summary>
    /// A discount field name.
    /// </summary>
    public const string PR_DISCOUNT_TO_TIME = "to_time";

    /// <summary>
    /// Outlet detail field names.
    /// </summary>
    public const string PR_OUTLET_SLOGAN = "slogan";
    /// <summary>
    /// The value is outlet_name.
    /// </summary>
    public const string PR_OUTLET_NAME = "outlet_name";
    /// <summary>
    /// An outlet field name.
    /// </summary>
    public const string PR_OUTLET_OPEN = "open";
    /// <summary>
    /// An outlet field name.
    /// </summary>
    public const string PR_REDEMPTION = "redemption";
    /// <summary>
    /// An outlet field name.
    /// </summary>
    public const string PR_OUTLET_ADDRESS = "address";
    /// <summary>
    /// An outlet field name.
    /// </summary>
    public const string PR_OUTLET_POSTAL_CODE = "postal_code";
    /// <summary>
    /// An outlet field name.
    /// </summary>
    public const string PR_OUTLET_SERVING_HOUR = "serving_hour";
    /// <summary>
    /// An outlet field name.
    /// </summary>
    public const string PR_OUTLET_DAY = "day";
    /// <summary>
    /// The plural durations.
    /// </summary>
    public const string PR_OUTLET_DURATIONS = "durations";
    /// <summary>
    /// An outlet field name.
    /// </summary>
    public const string PR_OUTLET_FROM = "from";
    /// <summary>
    /// An outlet field name.
    /// </summary>
    public const string PR_OUTLET_TO = "to";
    /// <summary>
    /// The value is sh_additional.
    /// </summary>
    public const string PR_OUTLET_SH_ADDITIONAL = "sh_additional";
    /// <summary>
    /// An outlet field name.
    /// </summary>
    public const string PR_OUTLET_DETAIL = "detail";
    /// <summary>
    /// An outlet field name.
    /// </summary>
    public const string PR_OUTLET_PRICES = "prices";
    /// <summary>
    /// An outlet field name.
    /// </summary>
    public const string PR_OUTLET_CONTACT_NUM = "contact_num";
    /// <summary>
    /// An outlet field name.
    /// </summary>
    public const string PR_OUTLET_WEBSITE_URL = "website_url";
    /// <summary>
    /// An outlet field name.
    /// </summary>
    public const string PR_OUTLET_FACEBOOK_URL = "facebook_url";
    /// <summary>
    /// An outlet field name.
    /// </summary>
    public const string PR_OUTLET_CODE_NO = "code_no";
    /// <summary>
    /// The value is type_full_des.
    /// </summary>
    public const string PR_DISCOUNT_TYPE_FULL_DES = "type_full_des";
    /// <summary>
    /// The value is default_tc.
    /// </summary>
    public const string PR_DISCOUNT_DEFAULT_TC = "default_tc";
    /// <summary>
    /// The value is special_tc.
    /// </summary>
    public const string PR_DISCOUNT_SPECIAL_TC = "special_tc";
    /// <summary>
    /// A field name.
    /// </summary>
    public const string PR_SERVICE_STYLES = "service_styles";


    /// <summary>
    /// The value is ss_des.
    /// </summary>
    public const string PR_SERVICE_STYLES_DES = "ss_des";
    /// <summary>
    /// The field name districts.
    /// </summary>
    public const string PR_DISTRICTS = "districts";
    /// <summary>
    /// The field name district_name.
    /// </summary>
    public const string PR_DISTRICT_NAME = "district_name";

    // Ok Button enum
    public const string FEEDBACK_ERROR = "Error";
    /// <summary>
    /// Button and title texts.
    /// </summary>
    public const string FEEDBACK_SUCCESSFUL = "Succesful";
    /// <summary>
    /// Keep both this and the constant above; they are different texts.
    /// </summary>
    public const string FEEDBACK_SUCCESS = "Success!";
    /// <summary>
    /// A button or title text.
    /// </summary>
    public const string FEEDBACK_OK = "OK";
    /// <summary>
    /// A button or title text.
    /// </summary>
    public const string FEEDBACK_NOTICE = "Notice";
    /// <summary>
    /// A button or title text.
    /// </summary>
    public const string FEEDBACK_ALRIGHT = "Alright";
    /// <summary>
    /// A button or title text.
    /// </summary>
    public const string FEEDBACK_GOT_IT = "Got it!";

    /// <summary>
    /// A button or title text.
    /// </summary>
    public const string FEEDBACK_UH_OH = "Uh oh...";
    /// <summary>
    /// A button or title text.
    /// </summary>
    public const string FEEDBACK_STH_WRONG = "Something went wrong";
    /// <summary>
    /// A button or title text.
    /// </summary>
    public const string FEEDBACK_CONNECTED = "Connected!";

    /// <summary>
    /// A button or title text.
    /// </summary>
    public const string FEEDBACK_RETRY = "Retry";
    /// <summary>
    /// A button or title text.
    /// </summary>
    public const string FEEDBACK_CANCEL = "Cancel";
    /// <summary>
    /// Same text as FEEDBACK_TURN_ON_LOCATION_CANCEL, but independent of it.
    /// </summary>
    public const string FEEDBACK_NO_THANKS = "No Thanks";
    /// <summary>
    /// Same text as FEEDBACK_TURN_ON_LOCATION_OK.
    /// </summary>
    public const string FEEDBACK_GO_TO_SETTING = "Go to Settings";
    /// <summary>
    /// Same text as FEEDBACK_LOGOUT_OK.
    /// </summary>
    public const string FEEDBACK_YES = "Yes";
    /// <summary>
    /// Same text as FEEDBACK_LOGOUT_CANCEL.
    /// </summary>
    public const string FEEDBACK_NO = "No";

    /// <summary>
    /// A feedback text.
    /// </summary>
    public const string FEEDBACK_REGISTER_SUCCESSFUL = "Registration successful!";

    /// <summary>
    /// A feedback text.
    /// </summary>
    public const string FEEDBACK_FAVOURITES = "Favourites";
    /// <summary>
    /// A feedback text.
    /// </summary>
    public const string FEEDBACK_I_WILL_CAREFUL = "I'll be careful!";
    /// <summary>
    /// A feedback text.
    /// </summary>
    public const string FEEDBACK_OOPS = "Oops!";
    /// <summary>
    /// A feedback text.
    /// </summary>
    public const string FEEDBACK_HMM = "Hmm...";
    /// <summary>
    /// Same text as FEEDBACK_NO_INTERNET_TITLE.
    /// </summary>
    public const string FEEDBACK_YIKES = "Yikes!";
    /// <summary>
    /// A feedback text.
    /// </summary>
    public const string FEEDBACK_LATER = "Later";

    //Promo Code
    public const string FEEDBACK_MISSING_ARG = "Please enter a promo code!";
    /// <summary>
    /// Promo code messages, all with no placeholders.
    /// </summary>
    public const string FEEDBACK_CUSTOMER_DOES_NOT_EXIST = "Customer does not exist";
    /// <summary>
    /// A promo code message.
    /// </summary>
    public const string FEEDBACK_REDEEM_PROMO_CODE_ALR = "You have redeemed this promotion code";
    /// <summary>
    /// A promo code message.
    /// </summary>
    public const string FEEDBACK_CLAIM_ITEM_ALR = "You have claimed this item";
    /// <summary>
    /// A promo code message.
    /// </summary>
    public const string FEEDBACK_PC_INVALID = "Please enter a valid promo code!";
    /// <summary>
    /// A promo code message.
    /// </summary>
    public const string FEEDBACK_PC_EXPIRED = "Promo code has expired";
    /// <summary>
    /// A promo code message.
    /// </summary>
    public const string FEEDBACK_PC_ALREADY_REDEEMED = "You can only redeem a promo code once";
    /// <summary>
    /// A promo code message.
    /// </summary>
    public const string FEEDBACK_PC_MAX = "Sorry, the maximum availability of this promo has been reached";
    /// <summary>
    /// A promo code message.
    /// </summary>
    public const string FEEDBACK_PC_PAUSED = "Sorry, this promo is unavailable. Please try again later.";

    /// <summary>
    /// A promo code message.
    /// </summary>
    public const string FEEDBACK_PC_TIME_OUTSIDE = "Sorry! The current promocode is not available for your account.";

    /// <summary>
    /// A title for guest account creation.
    /// </summary>
    public const string FEEDBACK_GUEST_FAIL = "Fail to create Guest account";
    /// <summary>
    /// The detail text paired with the guest title above.
    /// </summary>
    public const string FEEDBACK_GUEST_FAIL_INFO = "You already have an guest account!";

    /// <summary>
    /// A title for profile updates.
    /// </summary>
    public const string FEEDBACK_ALREADY_UPDATED = "Already Updated!";
    /// <summary>
    /// The detail text paired with the title above.
    /// </summary>
    public const string FEEDBACK_ALREADY_UPDATED_INFO = "You have already updated your profile!";

    /// <summary>
    /// Check-in result messages.
    /// </summary>
    public const string FEEDBACK_CHECKIN_CONTENT_ERROR = "You are too far away from the outlet. Check your location and try again.";//msg
    /// <summary>
    /// A check-in result message.
    /// </summary>
    public const string FEEDBACK_CHECKIN_CONTENT_SUCCESS = "Check in successfully";

    /// <summary>
    /// A Facebook connection message.
    /// </summary>
    public const string FEEDBACK_FACEBOOK_CAN_NOT_CONNECT = "Failed to connect! Try again!";
    /// <summary>
    /// A message about a missing linked Facebook account.
    /// </summary>
    public const string FEEDBACK_FACEBOOK_INVALID_ACCOUNT = "You need to create an account first. You do not have any facebook linked account";
    /// <summary>
    /// Ends with a trailing space.
    /// </summary>
    public const string FEEDBACK_REGISTER1_EMAIL_EXIST = "Your email address has already been registered previously. Sign in or register a different email address. ";//msg
    /// <summary>
    /// Ends with a trailing space.
    /// </summary>
    public const string FEEDBACK_EMAIL_INVALID = "Your email address is invalid. Please entered the correct email address. ";
    /// <summary>
    /// A registration message.
    /// </summary>
    public const string FEEDBACK_REGISTER1_PHONE_NUMBER_EXIST = "Your phone number has already been registered previously. Sign in or register a different phone number.";//msg
    /// <summary>
    /// A password reset message.
    /// </summary>
    public const string FEEDBACK_PASSWORD_RESET_SUCCESS = "An email has been sent! Please check your email inbox.";
    /// <summary>
    /// A password reset message.
    /// </summary>
    public const string FEEDBACK_PASSWORD_RESET_FAIL = "Password reset not successful. Please try again.";
    /// <summary>
    /// Its text is about an invalid email or password, which differs from the constant's name. Go
    /// by the text.
    /// </summary>
    public const string FEEDBACK_LOGIN_PHONE_NUMBER_EXIST = "You seemed to have entered an invalid Email/Password";//msg
    /// <summary>
    /// A verification message.
    /// </summary>
    public const string FEEDBACK_REGISTER1_SENT_PINCODE = "Verification code sent!";//msg
    /// <summary>
    /// The minimum length appears only in this message text.
    /// </summary>
    public const string FEEDBACK_REGISTER1_PASSWORD_SHORT = "Oh no, your password needs to have minimum of 5 characters. Try again!";//msg
    /// <summary>
    /// A registration message.
    /// </summary>
    public const string FEEDBACK_REGISTER_EMPTY = "Oops! Looks like you've missed out some of the information. Please check again.";
    /// <summary>
    /// A registration message.
    /// </summary>
    public const string FEEDBACK_EMAIL_EMPTY = "Please enter your email address.";
    /// <summary>
    /// A profile message.
    /// </summary>
    public const string FEEDBACK_NICKNAME_NOCHANGE = "Looks like you have not made any changes.";

    /// <summary>
    /// Same text as LOGIN_PASSWORD.
    /// </summary>
    public const string PASSWORD = "Password";
    /// <summary>
    /// A registration message.
    /// </summary>
    public const string FEEDBACK_REGISTER_EMAIL_WRONG_FORMAT = "Your email is invalid. Try again!";//msg
    /// <summary>
    /// The title shown with the email format message above.
    /// </summary>
    public const string FEEDBACK_REGISTER_EMAIL_WRONG_FORMAT_TITLE = "Fiddlesticks!";
    /// <summary>
    /// A registration message.
    /// </summary>
    public const string FEEDBACK_REGISTER_PASSWORD_NOT_MATCH = "Password not match";//msg
    /// <summary>
    /// A registration message.
    /// </summary>
    public const string FEEDBACK_REGISTER_COMPLETED = "Adventure awaits you!";//msg
    /// <summary>
    /// A verification message.
    /// </summary>
    public const string FEEDBACK_VERIFICATION_WRONG_CODE = "Invalid verification code. Try again!";//msg
    /// <summary>
    /// A button label.
    /// </summary>
    public const string FEEDBACK_VERIFICATION_WRONG_CODE_OK = "Resend Code";
    /// <summary>
    /// A button label.
    /// </summary>
    public const string FEEDBACK_REGISTER_COMPLETED_OK = "Let's go!";
    /// <summary>
    /// A date of birth message.
    /// </summary>
    public const string FEEDBACK_REGISTER2_DOB_FUTURE = "You must be from the future, try to blend in! Input a valid DOB.";//msg
    /// <summary>
    /// A date of birth message.
    /// </summary>
    public const string FEEDBACK_REGISTER2_DOB_FORMAT = "Your Date Of Birth is invalid. Try again!";
    /// <summary>
    /// A confirmation question.
    /// </summary>
    public const string FEEDBACK_RESET_TUTORIAL = "Do you wish to reset all the tutorials?";
    /// <summary>
    /// The result text for the reset.
    /// </summary>
    public const string FEEDBACK_RESET_TUTORIAL_SUCCESS = "Reset Successful!";

    //Select Galnotor
    public const string FEEDBACK_SELECT_GALNOTOR_NICKNAME_EXIST_TITLE = "Drats!";
    /// <summary>
    /// Name selection messages.
    /// </summary>
    public const string FEEDBACK_SELECT_GALNOTOR_NICKNAME_EXIST = "This username has already been taken!";//msg
    /// <summary>
    /// A name selection message.
    /// </summary>
    public const string FEEDBACK_SELECT_GALNOTOR_NICKNAME_EMPTY = "Galnotor's name is empty";//msg
    /// <summary>
    /// The 5-13 range exists only inside this text and the next one. No constant here holds those
    /// bounds, so changing the range means editing both texts.
    /// </summary>
    public const string FEEDBACK_SELECT_GALNOTOR_NICKNAME_TOO_LONG = "Your username is too long! Your username can only be 5-13 characters long.";//msg
    /// <summary>
    /// Shares the range wording with the constant above.
    /// </summary>
    public const string FEEDBACK_SELECT_GALNOTOR_NICKNAME_TOO_SHORT = "Your username is too short! Your username can only be 5-13 characters long.";//msg
    /// <summary>
    /// A name selection message.
    /// </summary>
    public const string FEEDBACK_SELECT_GALNOTOR_NICKNAME_VULGARITY = "Your name was flagged as inappropriate! Please select another name!";//msg

    /// <summary>
    /// A field label.
    /// </summary>
    public const string FEEDBACK_EMAIL_CONFIRM_NOT_MATCH = "Retype Email";//msg

    /// <summary>
    /// The minimum length appears only in this message text.
    /// </summary>
    public const string FEEDBACK_PASSWORD_TOO_SHORT = "Your password is too short! Your password should be at least 6 characters long.";//msg
    /// <summary>
    /// For example, "Blob" gives "Do you want Blob as your companion?".
    /// </summary>
    public const string FEEDBACK_SELECT_CHOOSE_GALNOTOR_NAME = "Do you want {0} as your companion?";//msg

    //Location
    public const string FEEDBACK_TURN_ON_LOCATION = "Galnotor needs access to your location. Please turn on Location Services in your device settings."; //msg
    /// <summary>
    /// The button labels for the location prompt.
    /// </summary>
    public const string FEEDBACK_TURN_ON_LOCATION_OK = "Go to Settings";
    /// <summary>
    /// The button labels for the location prompt.
    /// </summary>
    public const string FEEDBACK_TURN_ON_LOCATION_CANCEL = "No Thanks";

    //Redemption
    public const string FEEDBACK_REDEMPTION_TITLE = "Whooops!";
    /// <summary>
    /// Redemption messages, all with no placeholders.
    /// </summary>
    public const string FEEDBACK_REDEMPTION_IS_REDEEMING = "Please wait for the redemption timer to end before attempting to unlock another deal";//msg
    /// <summary>
    /// A redemption message.
    /// </summary>
    public const string FEEDBACK_REDEMPTION_NOT_ENOUGH_CREDITS = "You do not have the required amount of credits to unlock this deal. Play games and send your scores to earn credits!";//msg
    /// <summary>
    /// The once-per-outlet-per-day wording is message text only.
    /// </summary>
    public const string FEEDBACK_REDEMPTION_MORE_THAN_ONE_TIME = "You can only redeem 1 deal from each outlet per day.";//msg
    /// <summary>
    /// A redemption message.
    /// </summary>
    public const string FEEDBACK_REDEMPTION_WRONG_CODE = "Wrong code entered! Try again!";//msg


    /// <summary>
    /// Check-in texts.
    /// </summary>
    public const string FEEDBACK_CHECK_IN_BEFORE = "You have checked into this restaurant today!";
    /// <summary>
    /// A check-in text.
    /// </summary>
    public const string FEEDBACK_CHECK_IN_TITLE = "Check-in";
    /// <summary>
    /// A check-in text.
    /// </summary>
    public const string FEEDBACK_CHECK_IN_CONTENT = "Feed your Galnotor and claim your rewards!";

    //Search
    public const string FEEDBACK_SEARCH_NO_RESTAURANT_TITLE = "Beep Boop!";
    /// <summary>
    /// The message paired with the Beep Boop! title.
    /// </summary>
    public const string FEEDBACK_SEARCH_NO_RESTAURANT = "No results found. We are working our best to bring in as many merchants as possible to you!";//msg

    /// <summary>
    /// Logout title and message. The FEEEDBACK prefix is the constant's spelling as it stands, so
    /// references must use it exactly.
    /// </summary>
    public const string FEEEDBACK_LOGOUT_TITLE = "Don't Go! ):";
    /// <summary>
    /// Uses the FEEEDBACK prefix too.
    /// </summary>
    public const string FEEEDBACK_LOGOUT = "Oh man, are you sure you want to log out?";//msg
    /// <summary>
    /// A logout button label.
    /// </summary>
    public const string FEEDBACK_LOGOUT_OK = "Yes";
    /// <summary>
    /// A logout button label.
    /// </summary>
    public const string FEEDBACK_LOGOUT_CANCEL = "No";

    /// <summary>
    /// A login message.
    /// </summary>
    public const string FEEDBACK_LOGIN_CANNOT = "Cannot login!";
    /// <summary>
    /// {0} takes whatever duration text the caller passes. For example, "5 minutes" gives "You have
    /// to wait 5 minutes before...".
    /// </summary>
    public const string FEEDBACK_LOGIN_RESEND_LIMIT = "You have to wait {0} before you can re-send the code again";
    /// <summary>
    /// A fixed confirmation.
    /// </summary>
    public const string FEEDBACK_SYNC_CONTACT = "Synced!";

    //Save favorites
    public const string FEEDBACK_SAVE_AS_FAVORITE = "By clicking this you have saved the outlet into your favourites!";
    /// <summary>
    /// A favourites message.
    /// </summary>
    public const string FEEDBACK_REMOVE_FAVORITE = "Removed from your favourites.";


    //shop
    public const string FEEDBACK_NOT_ENOUGH_CREDITS = "You do not have enough credits!";
    /// <summary>
    /// A shop message.
    /// </summary>
    public const string FEEDBACK_NOT_ENOUGH_JELLIES = "You do not have enough jellies!";

    //Account
    public const string FEEDBACK_UPDATE_INFO_SUCCESS = "Congratulation! You are officially part of the Galnotor Family now!";
    /// <summary>
    /// Account update messages.
    /// </summary>
    public const string FEEDBACK_UPDATE_PROFILE_SUCCESS = "Profile has been updated!";
    /// <summary>
    /// An account update message.
    /// </summary>
    public const string FEEDBACK_UPDATE_INFO_FAIL = "Fail to update information";

    //Network
    public const string FEEDBACK_NO_INTERNET_TITLE = "Yikes!";
    /// <summary>
    /// The message paired with the Yikes! title.
    /// </summary>
    public const string FEEDBACK_NO_INTERNET = "You are not connected to any network! Galnotor requires a connection to continue.";//msg

    // For Location Error
    public const string FEEDBACK_NO_LOCATION_SERVICE_TITLE = "Psst!";
    /// <summary>
    /// The message paired with the Psst! title.
    /// </summary>
    public const string FEEDBACK_NO_LOCATION_SERVICE = "Galnotor needs access to your location. Please turn on your location services in your device settings."; //msg

    //Sell word
    public const string FEEDBACK_SELL_ITEM = "Sell {0} for {1} {2}";

    //DELETE WORD
    public const string FEEDBACK_DELETE_ITEM = "Do you want to delete this item?";


    //Restuarant page
    public const string FEEDBACK_SHOP_NOT_ENOUGH_CREDITS = "You dont have enough credits...";
    /// <summary>
    /// Shop messages.
    /// </summary>
    public const string FEEDBACK_SHOP_NOT_ENOUGH_JELLIES = "You dont have enough Jellies...";
    /// <summary>
    /// A shop message.
    /// </summary>
    public const string FEEDBACK_SHOP_ALR_IN_INVENTORY = "Item is already in your inventory";
    /// <summary>
    /// The title paired with the capacity message below.
    /// </summary>
    public const string FEEDBACK_SHOP_CAPACITY_FULL_TITLE = "Out of Space!";
    /// <summary>
    /// A shop message.
    /// </summary>
    public const string FEEDBACK_SHOP_CAPACITY_FULL = "Your backpack has run out of space! Delete an item or increase its space to be able to buy more avatars.";

    //Link facebook
    public const string FEEDBACK_LINK_TO_FACEBOOK = "Once you have linked your account, it can not be unlinked. Do you wish to proceed?";
    /// <summary>
    /// Facebook link messages.
    /// </summary>
    public const string FEEDBACK_LINK_TO_FACEBOOK_ALR = "You are already connected via Facebook.";
    /// <summary>
    /// A Facebook link message.
    /// </summary>
    public const string FEEDBACK_LINK_TO_FACEBOOK_ALR_2 = "This Facebook account has been registered before.";

    //buy lives      
    public const string FEEDBACK_SHOP_BUY_LIVES_SUCCESSFUL_TITLE = "Recharged!";
    /// <summary>
    /// Energy purchase messages.
    /// </summary>
    public const string FEEDBACK_SHOP_BUY_LIVES_SUCCESSFUL = "Your Galnotor is recharged and fighting fit!";
    /// <summary>
    /// An energy purchase message.
    /// </summary>
    public const string FEEDBACK_SHOP_BUY_LIVES_FAIL = "You have insufficient Jellies required to purchase this item!";
    /// <summary>
    /// The title paired with the message below.
    /// </summary>
    public const string FEEDBACK_SHOP_BUY_LIVES_WHEN_FULL_TITLE = "Caffeine Overdose!";
    /// <summary>
    /// An energy purchase message.
    /// </summary>
    public const string FEEDBACK_SHOP_BUY_LIVES_WHEN_FULL = "You have the maximum amount of energy.";

    //BuyJelly                      
    public const string FEEDBACK_SHOP_BUY_JELLY_SUCCESSFUL = "You got  ";
    /// <summary>
    /// A purchase failure message.
    /// </summary>
    public const string FEEDBACK_SHOP_BUY_JELLY_FAIL = "The purchase is unsuccessful, please try again!";

    //BUY CREDITS
    public const string FEEDBACK_SHOP_BUY_CREDITS_SUCCESSFUL_TITLE = "It's raining money!";
    /// <summary>
    /// A purchase title.
    /// </summary>
    public const string FEEDBACK_SHOP_BUY_JELLIES_SUCCESSFUL_TITLE = "Jellies Everywhere!";//msg
    /// <summary>
    /// For example, 250 gives "You now have 250 credits!".
    /// </summary>
    public const string FEEDBACK_SHOP_BUY_CREDITS_SUCCESSFUL = "You now have {0} credits!";//msg
    /// <summary>
    /// One-argument template, same form as the credits line above.
    /// </summary>
    public const string FEEDBACK_SHOP_BUY_JELLIES_SUCCESSFUL = "You now have {0} jellies!";

    /// <summary>
    /// A confirmation title.
    /// </summary>
    public const string FEEDBACK_SHOP_BUY_CREDITS_CONFIRM_TITLE = "Confirm Purchase";
    /// <summary>
    /// For example, string.Format(FEEDBACK_SHOP_BUY_CREDITS_CONFIRM, 100, 10) gives "Purchase 100
    /// credits for 10 jellies?".
    /// </summary>
    public const string FEEDBACK_SHOP_BUY_CREDITS_CONFIRM = "Purchase {0} credits for {1} jellies?";
    /// <summary>
    /// {1} has no unit word, and a space comes before the question mark. For example, (50, "1.99")
    /// gives "Purchase 50 Jellies for 1.99 ?".
    /// </summary>
    public const string FEEDBACK_SHOP_BUY_JELLIES_CONFIRM = "Purchase {0} Jellies for {1} ?";
    /// <summary>
    /// A fixed text.
    /// </summary>
    public const string FEEDBACK_SHOP_BUY_CREDITS_FAIL = "Fail";

    //ADD A FRIEND
    public const string FEEDBACK_ADD_FRIEND_SUCCESSFUL_TITLE = "Request Sent!";
    /// <summary>
    /// Friend request messages.
    /// </summary>
    public const string FEEDBACK_ADD_FRIEND_SUCCESSFUL = "Your friend request has been sent!";
    /// <summary>
    /// A friend request title.
    /// </summary>
    public const string FEEDBACK_ADD_FRIEND_FAIL_TITLE = "You're too Friendly!";
    /// <summary>
    /// A friend request message.
    /// </summary>
    public const string FEEDBACK_ADD_FRIEND_FAIL = "You cannot add a friend twice!";
    /// <summary>
    /// A friend request message.
    /// </summary>
    public const string FEEDBACK_ADD_FRIEND_FAIL_SENT = "Friend request was sent already.";
    /// <summary>
    /// {0} is the other player's name. For example, "Player2" gives "Player2 has already attempted
    /// to add you...".
    /// </summary>
    public const string FEEDBACK_ADD_FRIEND_FAIL_OTHER_REQUESTED = "{0} has already attempted to add you as a friend! Accept their friend request?";//msg
    /// <summary>
    /// A friend request message.
    /// </summary>
    public const string FEEDBACK_ADD_FRIEND_FAIL_SELF = "You cannot add yourself :)";

    // SEARCH_NO_FRIEND
    public const string FEEDBACK_SEARCH_NO_FRIEND_TITLE = "Imaginary Friend?";
    /// <summary>
    /// Friend search messages.
    /// </summary>
    public const string FEEDBACK_SEARCH_NO_FRIEND = "Oops, no one of that username can be found!";//msg
    /// <summary>
    /// A button label.
    /// </summary>
    public const string FEEDBACK_SEARCH_NO_FRIEND_BTN = "He's real, I swear!";

    //ACCESS WEBSITE
    public const string FEEDBACK_GO_TO_WEBSITE = "You are about to access an external webpage on your device's browser. Galnotor will not be responsible for any external risks you encounter on these pages.";
    /// <summary>
    /// A fixed label.
    /// </summary>
    public const string FEEDBACK_GO_TO_FACEBOOK = "Facebook";

    //Respage
    public const string FEEDBACK_CALL_RES_NUMBER = "Call this restaurant?";

    //Filter Page
    public const string FEEDBACK_FILTER_NOCHOOSE_TITLE = "Beep Boop!";
    /// <summary>
    /// The message paired with the Beep Boop! title.
    /// </summary>
    public const string FEEDBACK_FILTER_NOCHOOSE = "Please select at least one filter!";

    //Nom page no profile
    public const string FEEDBACK_NOM_TITLE = "Complete Your Profile";
    /// <summary>
    /// Profile prompt texts.
    /// </summary>
    public const string FEEDBACK_NOM_NO_ACCESS = "Complete your profile now to enjoy food deals and discounts!";
    /// <summary>
    /// A button label.
    /// </summary>
    public const string FEEDBACK_REGISTER = "My Profile";


    //Edit profile
    public const string FEEDBACK_DELETE_ACCOUNT_TITLE = "Warning!";
    /// <summary>
    /// Account deletion warning text.
    /// </summary>
    public const string FEEDBACK_DELETE_ACCOUNT = "You have yet to complete your profile. All your data will be erased.";
    /// <summary>
    /// A button label.
    /// </summary>
    public const string FEEDBACK_LOGOUT_LOGOUT = "Logout";

    //login with exist
    public const string IS_LOGIN_EXISTING = "LoginWithExisting";
    /// <summary>
    /// Password mismatch messages.
    /// </summary>
    public const string FEEDBACK_INVALID_PASSWORD = "Password do not match";
    /// <summary>
    /// A password mismatch message.
    /// </summary>
    public const string FEEDBACK_INVALID_PASSWORD_INFO = "Oops! Your password do not seem to match.";//msg
    //gachapon
    public const string IS_REDEEM_FREE_GACHAPON = "RedeemFreeGachapon";

    //Minigame refill
    public const string FEEDBACK_MINIGAME_REFILL_HEADER = "Refill?";
    /// <summary>
    /// The 10 Jelly cost is literal text inside this message. No constant here holds that number.
    /// </summary>
    public const string FEEDBACK_MINIGAME_REFILL_DES = "Oops! It looks like you have run out of energy to send your score. Use 10 Jelly to refill your energy?";
    /// <summary>
    /// A button label.
    /// </summary>
    public const string FEEDBACK_MINIGAME_REFILL_RESTORE = "Restore";


    //Reloader
    public const string FEEDBACK_LOADER_NEW_VERSION_TITLE = "New version";
    /// <summary>
    /// Update notice texts.
    /// </summary>
    public const string FEEDBACK_LOADER_NEW_VERSION_DES = "New version has been uploaded!";
    /// <summary>
    /// A button label.
    /// </summary>
    public const string FEEDBACK_LOADER_NEW_VERSION_UPDATE = "Update!";
}

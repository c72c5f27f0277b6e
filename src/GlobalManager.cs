/*
 * Holds app-wide state that survives scene loads: the customer, outlet and discount lists, search
 * filters, leaderboards and page and mode flags as plain properties. Update runs a once-per-second
 * countdown that adds one HP every 1800 seconds while below MaxHp and sends it through
 * JsonManager. CalculateGainHp applies the same rate to the offline duration passed in by
 * SetTimeOnlineCallback. LoadLevel can show a shared fader panel before loading; the show and hide
 * methods reparent that one cached panel onto a known canvas and tween it. Outlets are split into
 * three buckets and recombined into Discounts in bucket order.
 */
using UnityEngine;
using System.Collections;
using System.IO;
using System;
using UnityEngine.SceneManagement;
using System.Collections.Generic;
using System.Net;
using UnityEngine.UI;
using TMPro;
using DG.Tweening;



public class GlobalManager : PersistentSingleton<GlobalManager>
{
	string nextSceneName;
	public string NextSceneName { get { return nextSceneName; } set { nextSceneName = value; } }
	bool hasAnimation;
	public bool HasAnimation { get { return hasAnimation; } set { hasAnimation = value; } }
	string currentMapId;
	public string CurrentMapId { get { return currentMapId; } set { currentMapId = value; } }
	int currentResId;
	public int CurrentResId { get { return currentResId; } set { currentResId = value; } }

	CustomerModel customer;
	public CustomerModel Customer { get { return customer; } set { customer = value; } }
	
	List<DiscountModel> outlets;
	public List<DiscountModel> Outlets { get { return outlets; } set { outlets = value; } }
	List<DiscountModel> discounts;
	public List<DiscountModel> Discounts { get { return discounts; } set { discounts = value; } }
	List<DiscountModel> discountsInNearByMode;
	public List<DiscountModel> DiscountsInNearByMode { get { return discountsInNearByMode; } set { discountsInNearByMode = value; } }


	List<DiscountModel> outletWithoutDiscount;
	public List<DiscountModel> OutletWithoutDiscount { get { return outletWithoutDiscount; } set { outletWithoutDiscount = value; } }
	List<DiscountModel> outletWithDiscount;
	public List<DiscountModel> OutletWithDiscount { get { return outletWithDiscount; } set { outletWithDiscount = value; } }
	List<DiscountModel> outletTooFar;
	public List<DiscountModel> OutletTooFar { get { return outletTooFar; } set { outletTooFar = value; } }

	List<SearchItemModel> districts;
	public List<SearchItemModel> Districts { get { return districts; } set { districts = value; } }
	List<SearchItemModel> cuisines;
	public List<SearchItemModel> Cuisines { get { return cuisines; } set { cuisines = value; } }
	List<SearchItemModel> styles;
	public List<SearchItemModel> Styles { get { return styles; } set { styles = value; } }
	List<FriendModel> leaderboards;
	public List<FriendModel> Leaderboards { get { return leaderboards; } set { leaderboards = value; } }
	List<SearchFriendModel> searchFriends;
	public List<SearchFriendModel> SearchFriends { get { return searchFriends; } set { searchFriends = value; } }

	List<AchievementModel> achievements;
	public List<AchievementModel> Achievements { get { return achievements; } set { achievements = value; } }

	TimeSpan timeLeftTillSunday;
	public TimeSpan TimeLeftTillSunday { get { return timeLeftTillSunday; } set { timeLeftTillSunday = value; } }
	int currentFeatureOutlet;
	public int CurrentFeatureOutlet { get { return currentFeatureOutlet; } set { currentFeatureOutlet = value; } }
	int outletPageIndex;
	public int OutletPageIndex { get { return outletPageIndex; } set { outletPageIndex = value; } }
	bool hasRequestedAllOulets;
	public bool HasRequestedAllOulets { get { return hasRequestedAllOulets; } set { hasRequestedAllOulets = value; } }
	bool isNearByModeOn;
	public bool IsNearByModeOn { get { return isNearByModeOn; } set { isNearByModeOn = value; } }
	int downloadedDiscountIndex;
	public int DownloadedDiscountIndex { get { return downloadedDiscountIndex; } set { downloadedDiscountIndex = value; } }
	bool hasFilterBefore;
	public bool HasFilterBefore { get { return hasFilterBefore; } set { hasFilterBefore = value; } }

	string previousPage;
	public string PreviousPage { get { return previousPage; } set { previousPage = value; } }
	string previousPage2;
	public string PreviousPage2 { get { return previousPage2; } set { previousPage2 = value; } }

	float gh_CoinCollect;
	public float GH_CoinCollect { get { return gh_CoinCollect; } set { gh_CoinCollect = value; } }

	float timeRechargeHP;
	/// <summary>
	/// Seconds until the next HP point; Update lowers it by one each tick and resets it to 1800.
	/// </summary>
	public float TimeRechargeHP { get { return timeRechargeHP; } set { timeRechargeHP = value; } }
	bool hadTimeRecharge;
	public bool HadTimeRecharge { get { return hadTimeRecharge; } set { hadTimeRecharge = value; } }
	bool sycnHpFlag;
	public bool SycnHpFlag { get { return sycnHpFlag; } set { sycnHpFlag = value; } }
	bool testingSelectPage;
	public bool TestingSelectPage { get { return testingSelectPage; } set { testingSelectPage = value; } }
	bool testingRegisterProcess;
	public bool TestingRegisterProcess { get { return testingRegisterProcess; } set { testingRegisterProcess = value; } }

	double lastMakeRedemptionTime;
	public double LastMakeRedemptionTime { get { return lastMakeRedemptionTime; } set { lastMakeRedemptionTime = value; } }
	ResPageDiscountModel currentDiscount;
	public ResPageDiscountModel CurrentDiscount{ get { return currentDiscount; } set { currentDiscount = value; } }

	bool hasSyncCustomer;
	public bool HasSyncCustomer { get { return hasSyncCustomer; } set { hasSyncCustomer = value; } }

	public List<FriendModel> WeeklyTopPlayers{ get; set;}
	public List<FriendModel> AlltimeTopPlayers{ get; set;}

	public int Rank{ get; set;}
	public bool IsPrevWeek { get; set; }

	public float HighScoreAllTime{ get; set;}
	public float HighScoreWeekly{ get; set;}

	/// <summary>
	/// Found by tag on first show and cached for every later show and hide.
	/// </summary>
	Image imgFader;
	AsyncOperation async;

	/// <summary>
	/// Keeps the object across scene loads and gives each list property an empty list, so callers
	/// can add without null checks.
	/// </summary>
	public override void Awake()
	{
		base.Awake();
		DontDestroyOnLoad(gameObject);
		currentResId = -1;
		DontDestroyOnLoad(transform.gameObject);
		customer = new CustomerModel();
		outlets = new List<DiscountModel>();
		discounts = new List<DiscountModel>();
		discountsInNearByMode = new List<DiscountModel>();
		outletWithDiscount = new List<DiscountModel>();
		outletWithoutDiscount = new List<DiscountModel>();
		outletTooFar = new List<DiscountModel>();
		districts = new List<SearchItemModel>();
		cuisines = new List<SearchItemModel>();
		styles = new List<SearchItemModel>();
		leaderboards = new List<FriendModel>();
		searchFriends = new List<SearchFriendModel>();
		achievements = new List<AchievementModel>();
		previousPage = string.Empty;
		previousPage2 = string.Empty;
		nextSceneName = string.Empty;
		WeeklyTopPlayers = new List<FriendModel>();
		AlltimeTopPlayers = new List<FriendModel>();
	}

	// Use this for initialization
	void Start ()
	{
	}
	
	// Update is called once per frame
	void Update ()
	{
		// HP recharge only runs while Customer.Id is zero or more.
		if(Customer.Id < 0)
		{
			return;
		}
		// timeCountPerSecond starts at 0, so the first valid frame ticks at once; a frame longer
		// than a second still gives only one tick.
		timeCountPerSecond -= Time.deltaTime;
		if(timeCountPerSecond <= 0) 
		{
			timeCountPerSecond = 1;
			TimeRechargeHP--;
			if(TimeRechargeHP <= 0)
			{
				// The timer restarts at 1800 seconds even at full HP, when nothing is added or
				// sent.
				TimeRechargeHP = 30 * 60;
				if(Customer.Hp < Customer.MaxHp)
				{
					Customer.Hp++;
					JsonManager.Instance.SyncHp(SyncHpCallback, Customer.Id, Customer.Hp);
				}
				
			}
		}
	}
	
	public void SyncHpCallback(bool success, SimpleJSON.JObject json)
	{
		if(success)
		{
		}
	}

	/// <summary>
	/// Credits HP for offline seconds at one point per 1800, clamps to MaxHp and sets the countdown
	/// to the remainder. Example: timeDelta 4000 gives 2 points and TimeRechargeHP = 1800 - 400 =
	/// 1400.
	/// </summary>
	public void CalculateGainHp(double timeDelta)
	{
		// The cast applies before the division, so this is integer division; 3599 seconds yields 1
		// point.
		int hp = (int)timeDelta / (30 * 60);
		if(Customer.Hp < Customer.MaxHp)
		{
			Customer.Hp += hp;
		}
		
		// When HP reaches MaxHp the countdown keeps its old value.
		if(Customer.Hp >= Customer.MaxHp)
		{
			Customer.Hp = Customer.MaxHp;
		}
		else
		{
			TimeRechargeHP = (float)(30 * 60 - timeDelta % (30 * 60));
			if(TimeRechargeHP<0)
			{
				if(Customer.Hp < Customer.MaxHp)
				{
					Customer.Hp++;
				}
				TimeRechargeHP = Mathf.Abs(TimeRechargeHP);
			}
		}
		// The HP is sent on every call, even when no point was added.
		JsonManager.Instance.SyncHp(SyncHpCallback, Customer.Id, Customer.Hp);
	}

	#region Loading Animation
	public void LoadLevel(string name)
	{
		StartCoroutine(LoadLevelHelper(name, true));
	}
	
	public void LoadLevelWithoutAnimation(string name)
	{
		StartCoroutine(LoadLevelHelper(name, false));
	}
	
	/// <summary>
	/// The unload finishes before the fader shows or the load starts.
	/// </summary>
	public IEnumerator LoadLevelHelper(string name, bool haveAnimation)
	{
		yield return Resources.UnloadUnusedAssets();
		if(haveAnimation)
		{
			ShowLoadingAnimation();
			StartCoroutine(WaitLoadingAnimation(name));
		}
		else
		{
			AsyncOperation async = SceneManager.LoadSceneAsync(name);
			StartCoroutine(loadLevelAsync(async));
			
		}
	}
	
	/// <summary>
	/// The one-second wait outlasts the 0.2 second fade-in, so the overlay is fully shown before
	/// loading.
	/// </summary>
	IEnumerator WaitLoadingAnimation(string name)
	{
		yield return new WaitForSeconds(1f);
		AsyncOperation async = SceneManager.LoadSceneAsync(name);
		StartCoroutine(loadLevelAsync(async));
	}
	
	/// <summary>
	/// Only waits for completion; LoadSceneAsync switches scenes on its own once done.
	/// </summary>
	IEnumerator loadLevelAsync(AsyncOperation async) 
	{      
		while ( ! async.isDone ) {
			yield return null;
		}
	}

	public void FastLoadingAnimation()
	{
		// Needs an object tagged FaderPanel; otherwise this throws. No tween: the fader is set
		// straight to 80% black. A fader hidden earlier is inactive, which the tag search skips.
		if(imgFader == null)
		{
			imgFader = GameObject.FindGameObjectWithTag("FaderPanel").GetComponent<Image>();
		}
		imgFader.gameObject.SetActive(true);
		// A fade-out still running from HideLoadingAnimation would deactivate the fader at its end.
		imgFader.DOKill();
		if(GameObject.Find("Canvas") != null)
		{
			imgFader.transform.SetParent(GameObject.Find("Canvas").transform);
		}
		else if(GameObject.Find("CanvasInbox") != null)
		{
			imgFader.transform.SetParent(GameObject.Find("CanvasInbox").transform);
		}
		
		RectTransform rectTransform = imgFader.GetComponent<RectTransform>();
		rectTransform.localScale = new Vector3(1,1,1);
		rectTransform.offsetMin = new Vector2(0,0);
		rectTransform.offsetMax = new Vector2(0,0);
		rectTransform.localPosition = new Vector3(0,0,0);
		imgFader.color = new Color(0,0,0,0.8f);
	}
	
	/// <summary>
	/// Reparents the fader onto the first canvas found in the order Canvas, CanvasInbox,
	/// CanvasProfilePage, CanvasMap, CanvasSearchpageMore, stretches it, and fades it to 0.8 alpha
	/// with its LoadingCircle child. Needs an object tagged FaderPanel on first call, and a
	/// CanvasGroup and LoadingCircle child on it.
	/// </summary>
	public void ShowLoadingAnimation()
	{
		if(imgFader == null)
		{
			imgFader = GameObject.FindGameObjectWithTag("FaderPanel").GetComponent<Image>();
		}
		imgFader.gameObject.SetActive(true);
		// Stops a running fade-out whose completion would deactivate the panel just shown.
		imgFader.DOKill();
		
		// With none of these canvases present the panel keeps its current parent.
		if(GameObject.Find("Canvas") != null)
		{
			imgFader.transform.SetParent(GameObject.Find("Canvas").transform);
		}
		else if(GameObject.Find("CanvasInbox") != null)
		{
			imgFader.transform.SetParent(GameObject.Find("CanvasInbox").transform);
		}
		else if(GameObject.Find("CanvasProfilePage") != null)
		{
			imgFader.transform.SetParent(GameObject.Find("CanvasProfilePage").transform);
		}
		else if(GameObject.Find("CanvasMap") != null)
		{
			imgFader.transform.SetParent(GameObject.Find("CanvasMap").transform);
		}
		else if(GameObject.Find("CanvasSearchpageMore") != null)
		{
			imgFader.transform.SetParent(GameObject.Find("CanvasSearchpageMore").transform);
		}
		
		// Blocks clicks on the UI beneath until a hide method turns this off.
		imgFader.GetComponent<CanvasGroup>().blocksRaycasts = true;
		
		// SetParent keeps the world transform, so local scale and position are reset to fit the
		// new canvas.
		RectTransform rectTransform = imgFader.GetComponent<RectTransform>();
		rectTransform.localScale = new Vector3(1,1,1);
		rectTransform.offsetMin = new Vector2(0,0);
		rectTransform.offsetMax = new Vector2(0,0);
		rectTransform.localPosition = new Vector3(0,0,0);

		imgFader.DOFade(0.8f, 0.2f);
		imgFader.transform.FindChild("LoadingCircle").GetComponent<Image>().DOFade(1f,0.2f);
	}

	/// <summary>
	/// Same overlay with a 0.5 second fade, but it only looks for Canvas and CanvasInbox.
	/// </summary>
	public void ShowLoadingAnimationWithPercent()
	{
		if(imgFader == null)
		{
			imgFader = GameObject.FindGameObjectWithTag("FaderPanel").GetComponent<Image>();
		}
		imgFader.gameObject.SetActive(true);
		imgFader.DOKill();
		
		if(GameObject.Find("Canvas") != null)
		{
			imgFader.transform.SetParent(GameObject.Find("Canvas").transform);
		}
		else if(GameObject.Find("CanvasInbox") != null)
		{
			imgFader.transform.SetParent(GameObject.Find("CanvasInbox").transform);
		}
		
		imgFader.GetComponent<CanvasGroup>().blocksRaycasts = true;
		
		RectTransform rectTransform = imgFader.GetComponent<RectTransform>();
		rectTransform.localScale = new Vector3(1,1,1);
		rectTransform.offsetMin = new Vector2(0,0);
		rectTransform.offsetMax = new Vector2(0,0);
		rectTransform.localPosition = new Vector3(0,0,0);
		
		imgFader.DOFade(0.8f, 0.5f);
		imgFader.transform.FindChild("LoadingCircle").GetComponent<Image>().DOFade(1f,0.2f);
		imgFader.transform.FindChild("LoadingCircle").GetComponent<Image>().DOFade(1f,0.2f);
	}
	
	/// <summary>
	/// Does nothing if the fader was never shown or is inactive; otherwise it fades out over 0.2
	/// seconds and DeactiveFader1 deactivates it at the end.
	/// </summary>
	public void HideLoadingAnimation()
	{
		if(imgFader == null)
		{
			return;
		}
		if(imgFader.gameObject.activeInHierarchy) 
		{
			imgFader.DOFade(0f, 0.2f).OnComplete(DeactiveFader1);
			imgFader.transform.FindChild("LoadingCircle").GetComponent<Image>().DOFade(0f,0.2f);
			// Clicks pass through at once, before the fade ends.
			imgFader.GetComponent<CanvasGroup>().blocksRaycasts = false;
		}
	}

	public void OnHideLoadingAnimationCompleted()
	{

	}

	/// <summary>
	/// No tween: an active panel stays active but turns transparent and click-through.
	/// </summary>
	public void HideLoadingAnimationImmediately()
	{
		if(imgFader == null)
		{
			return;
		}
		if(imgFader.gameObject.activeInHierarchy)
		{
			imgFader.color = new Color32(0, 0, 0, 0);
			imgFader.transform.FindChild("LoadingCircle").GetComponent<Image>().color = new Color32(255, 255, 255, 0);
			imgFader.GetComponent<CanvasGroup>().blocksRaycasts = false;
		}
		else
		{
			imgFader.gameObject.SetActive(false);
		}
	}
	
	void DeactiveFader1()
	{
		imgFader.gameObject.SetActive(false);
	}
	
	IEnumerator DeactiveFader()
	{
		yield return new WaitForSeconds(1f);
		imgFader.gameObject.SetActive(false);
	}
	#endregion
	
	#region Discount Of Outlet
	/// <summary>
	/// Rebuilds Discounts from the three buckets, each replaced by UIUtility.SortDiscounts's
	/// result, in the order with discount, without, too far; items in no bucket are dropped.
	/// </summary>
	public void SortOutletsNormal()
	{
		discounts.Clear();
		outletWithDiscount = PersistentSingleton<UIUtility>.Instance.SortDiscounts(outletWithDiscount);
		outletWithoutDiscount = PersistentSingleton<UIUtility>.Instance.SortDiscounts(outletWithoutDiscount);
		outletTooFar = PersistentSingleton<UIUtility>.Instance.SortDiscounts(outletTooFar);

		for(int i = 0; i < outletWithDiscount.Count; i++)
		{
			discounts.Add(outletWithDiscount[i]);
		}	
		
		for(int i = 0; i < outletWithoutDiscount.Count; i++)
		{
			discounts.Add(outletWithoutDiscount[i]);
		}
		
		for(int i = 0; i < outletTooFar.Count; i++)
		{
			discounts.Add(outletTooFar[i]);
		}
	}

	/// <summary>
	/// Example: Distance 1.5 with HasDiscount goes to OutletWithDiscount, 1.2 without it to
	/// OutletWithoutDiscount, 1.6 to OutletTooFar whatever the flag.
	/// </summary>
	public void DivideOutlets()
	{
		outletWithDiscount.Clear();
		outletWithoutDiscount.Clear();
		outletTooFar.Clear();
		for(int i = 0; i < discounts.Count; i++)
		{
			if(discounts[i].Distance <= 1.5f)
			{
				if(discounts[i].HasDiscount)
				{
					outletWithDiscount.Add(discounts[i]);
				}
				else
				{
					outletWithoutDiscount.Add(discounts[i]);
				}
			}
			else
			{
				outletTooFar.Add(discounts[i]);
			}
		}
		// Must follow the loop, since SortOutletsNormal clears the Discounts list it reads.
		SortOutletsNormal();
	}
	
	/// <summary>
	/// Appends without clearing or skipping repeats, so calls accumulate.
	/// </summary>
	public void SaveAllOutlets(List<DiscountModel> outlets)
	{
		Resources.UnloadUnusedAssets();
		this.outlets.AddRange(outlets);
	}
	
	/// <summary>
	/// Replaces Discounts with the given items in their order, without bucketing.
	/// </summary>
	public void SaveAllDiscount(List<DiscountModel> outlets)
	{	
		discounts.Clear();
		Resources.UnloadUnusedAssets();
		for(int i=0; i < outlets.Count; i++)
		{
			discounts.Add(outlets[i]);
		}
	}

	/// <summary>
	/// Parameters shadow the bucket fields: bare names are the passed lists, this. names the stored
	/// ones. Discounts ends in the same bucket order as SortOutletsNormal builds.
	/// </summary>
	public void SaveAllDiscount(List<DiscountModel> outletWithDiscount, List<DiscountModel> outletWithoutDiscount, List<DiscountModel> outletTooFar)
	{
		discounts.Clear();
		this.outletWithDiscount.Clear();
		this.outletWithoutDiscount.Clear();
		this.outletTooFar.Clear();
		Resources.UnloadUnusedAssets();
		outletWithDiscount = PersistentSingleton<UIUtility>.Instance.SortDiscounts(outletWithDiscount);
		outletWithoutDiscount = PersistentSingleton<UIUtility>.Instance.SortDiscounts(outletWithoutDiscount);
		outletTooFar = PersistentSingleton<UIUtility>.Instance.SortDiscounts(outletTooFar);
		
		for(int i=0; i < outletWithDiscount.Count; i++)
		{
			this.outletWithDiscount.Add(outletWithDiscount[i]);
			discounts.Add(outletWithDiscount[i]);
		}
		
		for(int i=0; i < outletWithoutDiscount.Count; i++)
		{
			this.outletWithoutDiscount.Add(outletWithoutDiscount[i]);
			discounts.Add(outletWithoutDiscount[i]);
		}
		
		for(int i=0; i < outletTooFar.Count; i++)
		{
			this.outletTooFar.Add(outletTooFar[i]);
			discounts.Add(outletTooFar[i]);
		}
	}
	#endregion
	
	/// <summary>
	/// Returns the first item in Discounts with that OutletId, or null.
	/// </summary>
	public DiscountModel CheckDuplicate(int id)
	{
		for(int i = 0; i < discounts.Count; i ++)
		{
			if(discounts[i].OutletId == id)
			{
				return discounts[i];
			}
		}
		return null;
	}
	
	
	#region District
	/// <summary>
	/// Replaces Districts with one item per entry, from district_id as an int and district_name.
	/// </summary>
	public void SaveAllDistricts(SimpleJSON.JArray districts)
	{
		this.districts.Clear();
		for(int i=0; i < districts.Count; i++)
		{
			SearchItemModel district = new SearchItemModel();
			district.SetData(districts[i]["district_id"].AsInt, districts[i]["district_name"]);
			this.districts.Add(district);
		}
	}
	#endregion
	
	#region Cuisine
	/// <summary>
	/// Same pattern, from cuisine_id and cuisine_des.
	/// </summary>
	public void SaveAllCuisines(SimpleJSON.JArray cuisines)
	{
		this.cuisines.Clear();
		for(int i=0; i < cuisines.Count; i++)
		{
			SearchItemModel cuisine = new SearchItemModel();
			cuisine.SetData(cuisines[i]["cuisine_id"].AsInt, cuisines[i]["cuisine_des"]);
			this.cuisines.Add(cuisine);
		}
	}
	#endregion
	
	#region Style
	/// <summary>
	/// Same pattern, from ss_id and ss_des.
	/// </summary>
	public void SaveAllStyles(SimpleJSON.JArray styles)
	{
		this.styles.Clear();
		for(int i=0; i < styles.Count; i++)
		{
			SearchItemModel style = new SearchItemModel();
			style.SetData(styles[i]["ss_id"].AsInt, styles[i]["ss_des"]);
			this.styles.Add(style);
		}
	}
	#endregion
	
	#region Check Internet Connection
	/// <summary>
	/// Blocks the calling thread until a response or an exception; any exception returns an empty
	/// string.
	/// </summary>
	public string GetHtmlFromUri(string resource)
	{
		string html = string.Empty;
		HttpWebRequest req = (HttpWebRequest)WebRequest.Create(resource);
		try{
			using (HttpWebResponse resp = (HttpWebResponse)req.GetResponse()){
				bool is_success = (int)resp.StatusCode < 299 && (int)resp.StatusCode >= 200;
				if (is_success)
				{
					using (StreamReader sr = new StreamReader(resp.GetResponseStream()))
					{
						// All 80 slots are appended, with '\0' filling unread ones, so a 200 to
						// 298 status never gives an empty result.
						char[] buffer = new char[80];
						sr.ReadBlock(buffer, 0, buffer.Length);
						foreach(char ch in buffer)
						{
							html += ch;
						}
						sr.Dispose();
					}
				}
				resp.Close();
			}
		}
		catch
		{
			return string.Empty;
		}
		req.Abort();
		return html;
	}
	
	/// <summary>
	/// Blocking; true only when the first 80 characters fetched contain the expected marker text,
	/// so any other page counts as offline.
	/// </summary>
	public bool CheckInternetConnection()
	{
		string html = GetHtmlFromUri("http://google.com");
		if(html == string.Empty)
		{
			return false;
		}
		else
		{
			if(!html.Contains("schema.org/WebPage"))
			{
				return false;
			}
			else
			{
				return true;
			}
		}
	}
	#endregion
	
	#region LeaderBoard
	/// <summary>
	/// In-place exchange sort, ascending by Number. Example: 3,1,2 becomes 1,3,2 at i=0, then 1,2,3
	/// at i=1. Lists with fewer than two items are left as they are.
	/// </summary>
	public void SortLeaderBoard()
	{
		for(int i = 0; i < leaderboards.Count - 1; i++)
		{
			for(int j = i; j < leaderboards.Count; j++)
			{
				if(leaderboards[j].Number < leaderboards[i].Number)
				{
					FriendModel friend = leaderboards[j];
					leaderboards[j] = leaderboards[i];
					leaderboards[i] = friend;
				}
			}
		}
	}
	#endregion
	
	#region SearchFriend
	/// <summary>
	/// Same sort, ascending by Id.
	/// </summary>
	public void SortSearchFriend()
	{
		for(int i = 0; i < searchFriends.Count - 1; i++)
		{
			for(int j = i; j < searchFriends.Count; j++)
			{
				if(searchFriends[j].Id < searchFriends[i].Id)
				{
					SearchFriendModel friend = searchFriends[j];
					searchFriends[j] = searchFriends[i];
					searchFriends[i] = friend;
				}
			}
		}
	}
	#endregion
	
	#region Achievement
	/// <summary>
	/// Same sort, ascending by Id.
	/// </summary>
	public void SortAchievement()
	{
		for(int i = 0; i < achievements.Count - 1; i++)
		{
			for(int j = i; j < achievements.Count; j++)
			{
				if(achievements[j].Id < achievements[i].Id)
				{
					AchievementModel achievement = achievements[j];
					achievements[j] = achievements[i];
					achievements[i] = achievement;
				}
			}
		}
	}
	#endregion
	
	/// <summary>
	/// On success, credits HP for the response's duration in seconds and shows the new HP in the
	/// text tagged TxtTimeRecharge, which must exist in the scene.
	/// </summary>
	public void SetTimeOnlineCallback(bool success, SimpleJSON.JObject json)
	{
		if(success)
		{
			double duration = json["duration"].AsDouble;
			PersistentSingleton<GlobalManager>.Instance.CalculateGainHp(duration);
			

			TextMeshProUGUI txtTimeRecharge = GameObject.FindGameObjectWithTag("TxtTimeRecharge").GetComponent<TextMeshProUGUI>();
			if(txtTimeRecharge != null)
			{
				txtTimeRecharge.text = PersistentSingleton<GlobalManager>.Instance.Customer.Hp.ToString();
			}
		}
	}

	/// <summary>
	/// Time left in Update's current one-second tick; starts at 0.
	/// </summary>
	float timeCountPerSecond;
	public bool IsUserWantBuyJellyAndCredits;

	GameObject canvasMain;
	GameObject canvasInbox;
}

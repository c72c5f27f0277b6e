/*
 * Shows one achievement row and lets the player claim its reward. SetValue fills the row and keeps
 * the achievement id. The claim button sends that id with the current customer id to the server. A
 * successful reply switches the row to its claimed look and asks for fresh customer data through
 * the scene's HomePageManager.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using SimpleJSON;

public class ObjAchievement : MonoBehaviour
{
    public TextMeshProUGUI txtName;
    public TextMeshProUGUI txtDes;
    public TextMeshProUGUI txtPercent;
    public Button btnClaim;
    public Image imgCompleted;
    public Image imgReward1;
    public Image imgReward2;
    public TextMeshProUGUI txtReward1;
    public TextMeshProUGUI txtReward2;

    private int achievementId;
    private HomePageManager homePageManager;

    public void SetValue(AchievementModel model)
    {
        // Stored before drawing so BtnClaimClick can send it later; the string overload on its own
        // leaves the previous id in place.
        achievementId = model.Id;
        SetValue(model.Name, model.Description, model.Percent, model.State, model.RewardCredits, model.RewardJellies);
    }
    /// <summary>
    /// state: 0=incomplete (default), 1=complete, 2=claimed
    /// </summary>
    /// <param name="name"></param>
    /// <param name="des"></param>
    /// <param name="percent"></param>
    /// <param name="state"></param>
    public void SetValue(string name, string des, int percent, int state, double credits, float jellies)
    {
        txtName.text = name;
        txtDes.text = des;
        txtPercent.text = percent.ToString();
        // Only state 1 shows the claim button and only state 2 shows the completed mark; any other
        // value leaves both as they were.
        switch (state)
        {
            case 0:
                btnClaim.gameObject.SetActive(false);
                imgCompleted.gameObject.SetActive(false);
                break;
            case 1:
                btnClaim.gameObject.SetActive(true);
                imgCompleted.gameObject.SetActive(false);
                break;
            case 2:
                btnClaim.gameObject.SetActive(false);
                imgCompleted.gameObject.SetActive(true);
                break;
            default:
                break;
        }

        // A reward of zero or less leaves its text unchanged.
        if(credits > 0)
        {
            txtReward1.text = credits.ToString();
        }

        if(jellies > 0)
        {
            txtReward2.text = jellies.ToString();
        }
    }
    public void BtnClaimClick()
    {
        PersistentSingleton<SoundController>.Instance.PlaySound("Btn");
        PersistentSingleton<JsonManager>.Instance.ClaimReward(ClaimRewardCallback, PersistentSingleton<GlobalManager>.Instance.Customer.Id, achievementId);
    }

    public void ClaimRewardCallback(bool success, JObject json)
    {
        if (success)
        {
            PersistentSingleton<SoundController>.Instance.PlaySound("ClaimReward");
            btnClaim.gameObject.SetActive(false);
            imgCompleted.gameObject.SetActive(true);
            // A failed reply changes nothing. On success the HomePageManager is found by tag, so
            // the object carrying it must have that tag or the lookup throws.
            PersistentSingleton<JsonManager>.Instance.GetCustomer(GameObject.FindGameObjectWithTag("HomePageManager").GetComponent<HomePageManager>().GetCustomerDataCallback, PersistentSingleton<GlobalManager>.Instance.Customer.Id);
        }
    }
}

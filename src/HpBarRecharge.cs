/*
 * Each frame, shows the customer's HP, a recharge countdown and a fill bar, all read from
 * GlobalManager.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class HpBarRecharge : MonoBehaviour
{
    public TextMeshProUGUI txtCount;
    public TextMeshProUGUI txtHp;
    public Image imgHpBar;
    private float timeCountPerSecond;

    void Update()
    {
        // At or above MaxHp the countdown reads Full and the bar is drawn completely filled.
        if (PersistentSingleton<GlobalManager>.Instance.Customer.Hp >= PersistentSingleton<GlobalManager>.Instance.Customer.MaxHp)
        {

            txtCount.text = "Full";
            txtHp.text = PersistentSingleton<GlobalManager>.Instance.Customer.Hp.ToString();
            imgHpBar.fillAmount = 1;
        }
        else
        {
                
            // The fields refresh once the counter reaches zero. Fill is 1 minus
            // TimeRechargeHP/1800, so a value of 450 gives 1 - 0.25 = 0.75.
            if ((timeCountPerSecond -= Time.deltaTime) <= 0)
            {

            
                txtCount.text = PersistentSingleton<UIUtility>.Instance.ConverTimeInSecond(PersistentSingleton<GlobalManager>.Instance.TimeRechargeHP);
                txtHp.text = PersistentSingleton<GlobalManager>.Instance.Customer.Hp.ToString();
                imgHpBar.fillAmount = (1 - (PersistentSingleton<GlobalManager>.Instance.TimeRechargeHP / 1800f));
            }
        }
    }

}

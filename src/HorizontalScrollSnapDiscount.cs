/*
 * Scroll snap that, on each page change, shows the discount at that page's index in
 * ResPageManager's list, sets the More button, and stores that discount as the global current
 * discount.
 */
using UnityEngine;
using UnityEngine.UI.Extensions;

using UnityEngine.UI;

public class HorizontalScrollSnapDiscount : HorizontalScrollSnap
{
    public Text txtName;
    public Text txtDescription;
    public ResPageManager resPageManager;

    protected override void ChangeNameInfo(int currentScreen)
    {
        if (txtName == null)
            return;

        // currentScreen indexes DiscountModels directly, so the number of pages must not exceed the
        // list length.
        txtName.text = resPageManager.DiscountModels[currentScreen].ShortName;

        // Shows the full Description when IsMoreDescription2 is true and ShortDescription
        // otherwise, then a coroutine refits the main content height to the new text.
        txtDescription.text = resPageManager.IsMoreDescription2 ? resPageManager.DiscountModels[currentScreen].Description : resPageManager.DiscountModels[currentScreen].ShortDescription;
        StartCoroutine(resPageManager.FixMainContentHeight());

        if(!resPageManager.IsMoreDescription2) {
            // More is hidden only when Description is under 40 characters and Name is under 20;
            // for example, lengths 30 and 25 keep it shown.
            if(resPageManager.DiscountModels[currentScreen].Description.Length < 40 && resPageManager.DiscountModels[currentScreen].Name.Length < 20) {
                resPageManager.btnMore2.SetActive(false);
            }
            else {
                resPageManager.btnMore2.SetActive(true);
            }
        }

        PersistentSingleton<GlobalManager>.Instance.CurrentDiscount = resPageManager.DiscountModels[currentScreen];

    }
}

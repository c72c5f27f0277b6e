using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The profile page: shows the customer's nickname, name, birthday, mobile, email and avatar. Values the server
/// keeps as the text "null" (a guest's) show empty.
/// </summary>
public class SettingProfileManager : MonoBehaviour
{
    public Text txtNickName;
    public Text txtFullName;
    public Text txtBirthday;
    public Text txtMobile;
    public Text txtEmail;
    public Image imgAvatar;

    public void SetInfo()
    {
        CustomerModel customer = PersistentSingleton<GlobalManager>.Instance.Customer;
        txtNickName.text = Show(customer.NickName);
        txtFullName.text = Show(customer.FullName);
        txtBirthday.text = Show(customer.Birthday);
        txtMobile.text = Show(customer.Mobile);
        txtEmail.text = Show(customer.Email);
        // The avatar is kept when no sprite is set, so the last shown image stays in place.
        if (customer.Avatar != null)
        {
            imgAvatar.sprite = customer.Avatar;
        }
    }

    string Show(string value)
    {
        return value == null || value.Equals("null") ? string.Empty : value;
    }
}

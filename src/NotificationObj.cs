/*
 * Fills one pooled notification row from a NotificationModel. The model's Type picks the avatar
 * sprite, which buttons show and the first button's label. The View and Claim flags, the setRead
 * field and, for types 4 to 6, the prize Status decide whether the read or unread background is
 * active. SetValue(model, number) stores the model and forwards to the five-argument SetValue,
 * which resets the row to unread, configures it per type and ends by sizing the avatar to its
 * sprite.
 */
using SimpleJSON;
using System;
using UnityEngine;
using UnityEngine.UI;

public class NotificationObj : MonoBehaviour
{
    private const string STR_VIEW = "View";
    private const string STR_CLAIM = "Claim";
    private const string STR_ACCEPT = "Accept";
    private const string STR_REDEEM = "Redeem";
    private const string STR_REDEEMED = "Redeemed";
    private const string STR_DELETE = "Okay";
    private const string STR_EXPIRED = "Expired";
    public Text txtDescription;
    public Image imgBackground;
    public Image imgAvatar;
    public Image imgButton1;
    public Image imgButton2;
    public Image imgDelete;
    public TMPro.TextMeshProUGUI txtDelete;
    public TMPro.TextMeshProUGUI txtButton1;
    public TMPro.TextMeshProUGUI txtButton2;
    public RectTransform bgReadBox;
    public RectTransform bgUnreadBox;
    public Color[] colorBgs;
    public Sprite[] sprNotis;
    public Sprite[] sprBtns;
    /// <summary>
    /// Inspector flag read by changeStatus: only the exact value 1 shows the row as read, any other
    /// value shows it unread.
    /// </summary>
    public int setRead;
    /// <summary>
    /// Set before the five-argument SetValue runs, because types 4 to 6 read it back and cast it to
    /// RealPrizeModel.
    /// </summary>
    public NotificationModel NotiModel { get; set; }


    public void SetValue(JObject json)
    {
        
    }
    /// <summary>
    /// Entry point used by the scroll list; the model is stored first so the prize cases below can
    /// reach it.
    /// </summary>
    public void SetValue(NotificationModel model, int number)
    {
        NotiModel = model;
        SetValue(model.Type, model.Content, number,model.View,model.Claim);

    }
    /// <summary>
    /// Each of these two methods turns one background on and the other off, so exactly one of them
    /// is visible afterwards.
    /// </summary>
    public void readNotification()
    {
        bgUnreadBox.gameObject.SetActive(false);
        bgReadBox.gameObject.SetActive(true);
    }
    public void unreadNotification()
    {
        bgUnreadBox.gameObject.SetActive(true);
        bgReadBox.gameObject.SetActive(false);
    }
    /// <summary>
    /// When called directly rather than through SetValue(model, number), NotiModel must already
    /// hold a RealPrizeModel for types 4 to 6, or the cast throws InvalidCastException.
    /// </summary>
    public void SetValue(int _type, string _description, int _number, int view,int claim)
    {
        txtDescription.text = _description;
        // Rows are reused from a pool, so the read state left by the previous item is cleared
        // before the type-specific steps.
        unreadNotification();

        // Each case sets button visibility explicitly for the same pooling reason. An unknown type
        // reaches default and keeps whatever buttons, sprite and labels the row last had.
        switch (_type)
        {
            case 0:
                imgButton1.gameObject.SetActive(true);
                txtButton1.gameObject.SetActive(true);
                imgButton2.gameObject.SetActive(true);
                txtButton2.gameObject.SetActive(true);
                imgDelete.gameObject.SetActive(false);
                txtDelete.gameObject.SetActive(false);
                imgAvatar.sprite = sprNotis[0];
                imgButton1.sprite = sprBtns[0];
                txtButton1.text = STR_VIEW;
                imgAvatar.GetComponent<RectTransform>().sizeDelta = new Vector2(300f, 300f);
                // changeStatus runs before the view check, so view == 1 forces the read look
                // whatever setRead holds; otherwise setRead decides.
                changeStatus();
                if (view==1)
                {
                    readNotification();
                }

                break;
            case 1:
                imgAvatar.sprite = sprNotis[0];
                imgButton1.sprite = sprBtns[0];
                txtButton1.text = STR_VIEW;
                imgButton1.gameObject.SetActive(true);
                txtButton1.gameObject.SetActive(true);
                imgButton2.gameObject.SetActive(true);
                txtButton2.gameObject.SetActive(true);
                imgDelete.gameObject.SetActive(false);
                txtDelete.gameObject.SetActive(false);
                imgAvatar.GetComponent<RectTransform>().sizeDelta = new Vector2(250f, 250f);
                

                changeStatus();

                if (view==1)
                {
                    readNotification();
                }

                break;
            // Differs from the view cases in using the second avatar sprite and the Accept label.
            case 2:
                imgAvatar.sprite = sprNotis[1];
                imgButton1.sprite = sprBtns[0];
                
                txtButton1.text = STR_ACCEPT;
                imgButton1.gameObject.SetActive(true);
                txtButton1.gameObject.SetActive(true);
                imgButton2.gameObject.SetActive(true);
                txtButton2.gameObject.SetActive(true);
                imgDelete.gameObject.SetActive(false);
                txtDelete.gameObject.SetActive(false);
                imgAvatar.GetComponent<RectTransform>().sizeDelta = new Vector2(250f, 250f);
                changeStatus();
                if (view==1)
                {
                    readNotification();
                }

                break;
            // Hides both action buttons and shows only the delete button labelled Okay.
            case 3:
                imgAvatar.sprite = sprNotis[2];
                imgButton1.gameObject.SetActive(false);
                txtButton1.gameObject.SetActive(false);
                imgButton2.gameObject.SetActive(false);
                txtButton2.gameObject.SetActive(false);
                imgDelete.gameObject.SetActive(true);
                txtDelete.gameObject.SetActive(true);
                txtDelete.text = STR_DELETE;
                imgAvatar.GetComponent<RectTransform>().sizeDelta = new Vector2(250f, 250f);
                changeStatus();
                if (view==1)
                {
                    readNotification();
                }

                break;
            case 4:
                imgButton1.gameObject.SetActive(true);
                txtButton1.gameObject.SetActive(true);
                imgButton2.gameObject.SetActive(true);
                txtButton2.gameObject.SetActive(true);
                imgDelete.gameObject.SetActive(false);
                txtDelete.gameObject.SetActive(false);
                imgAvatar.sprite = sprNotis[3];
                imgButton1.sprite = sprBtns[0];
                // Throws InvalidCastException if the stored model is a plain NotificationModel, so
                // types 4 to 6 need prize models.
                RealPrizeModel prizeModel = (RealPrizeModel)NotiModel;
                // Status 0 shows View, 1 shows Redeemed and 2 shows Expired. Any other value
                // leaves txtButton1 with its previous text.
                if (prizeModel.Status == 0)
                {
                    txtButton1.text = STR_VIEW;
                }
                else if (prizeModel.Status == 1)
                {
                    txtButton1.text = STR_REDEEMED;
                    readNotification();
                }
                else if (prizeModel.Status == 2)
                {
                    txtButton1.text = STR_EXPIRED;
                    readNotification();
                }

                imgAvatar.GetComponent<RectTransform>().sizeDelta = new Vector2(250f, 250f);

                if (prizeModel.View==1)
                {
                    readNotification();
                }
                // This call comes after the status and View checks, so it can undo their read
                // look. Example: Status 1, setRead 0, view 0, claim 0 gives Redeemed, then read,
                // then unread here, and the row ends unread.
                changeStatus();
                // Unlike types 0 to 3, a claim of 1 also marks the row read; this is the last step
                // that can set it. These two lines do the same as readNotification.
                if (view==1||claim==1)
                {
                    bgUnreadBox.gameObject.SetActive(false);
                    bgReadBox.gameObject.SetActive(true);
                }
                break;
            case 5:
                imgButton1.gameObject.SetActive(true);
                txtButton1.gameObject.SetActive(true);
                imgButton2.gameObject.SetActive(true);
                txtButton2.gameObject.SetActive(true);
                imgDelete.gameObject.SetActive(false);
                txtDelete.gameObject.SetActive(false);
                imgAvatar.sprite = sprNotis[3];
                imgButton1.sprite = sprBtns[0];
                // Same prize handling as type 4; the explicit button visibility means a pooled row
                // that was last a delete-only row still shows its buttons.
                prizeModel = (RealPrizeModel)NotiModel;
                if (prizeModel.Status == 0)
                {
                    txtButton1.text = STR_VIEW;
                }
                else if (prizeModel.Status == 1)
                {
                    txtButton1.text = STR_REDEEMED;
                    readNotification();
                }
                else if (prizeModel.Status == 2)
                {
                    txtButton1.text = STR_EXPIRED;
                    readNotification();
                }

                imgAvatar.GetComponent<RectTransform>().sizeDelta = new Vector2(250f, 250f);

                if (prizeModel.View == 1)
                {
                    readNotification();
                }
                changeStatus();
                if (view==1||claim==1)
                {
                    readNotification();
                }
                break;

            // Identical in steps to type 5, including the prize cast and the status labels.
            case 6:
                imgButton1.gameObject.SetActive(true);
                txtButton1.gameObject.SetActive(true);
                imgButton2.gameObject.SetActive(true);
                txtButton2.gameObject.SetActive(true);
                imgDelete.gameObject.SetActive(false);
                txtDelete.gameObject.SetActive(false);
                imgAvatar.sprite = sprNotis[3];
                imgButton1.sprite = sprBtns[0];
                prizeModel = (RealPrizeModel)NotiModel;
                if (prizeModel.Status == 0)
                {
                    txtButton1.text = STR_VIEW;
                }
                else if (prizeModel.Status == 1)
                {
                    txtButton1.text = STR_REDEEMED;
                    readNotification();
                }
                else if (prizeModel.Status == 2)
                {
                    txtButton1.text = STR_EXPIRED;
                    readNotification();
                }

                imgAvatar.GetComponent<RectTransform>().sizeDelta = new Vector2(250f, 250f);

                if (prizeModel.View == 1)
                {
                    readNotification();
                }
                changeStatus();
                if (view==1||claim==1)
                {
                    readNotification();
                }
                break;
            default:
                break;
        }

        // Runs for every type, including default, resizing the avatar Image to the pixel size of
        // whichever sprite it now holds.
        imgAvatar.SetNativeSize();
    }
    public void changeStatus()
    {
        if (setRead==1)
        {
            readNotification();
        }
        else
        {
            unreadNotification();
        }
    }
}

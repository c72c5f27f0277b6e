/*
 * A map-select button: clicking it while unlocked stores mapId on the global manager and loads the
 * gameplay scene. SetLock swaps the button sprite and blocks clicks, and SetStar shows earned
 * stars.
 */
using UnityEngine;
using UnityEngine.UI;

public class BtnMap : MonoBehaviour
{
    public string mapId;
    private bool isLocked;

    public GameObject[] yellowStars;
    public Sprite sprLock;
    public Sprite sprUnlock;

    // Use this for initialization
    void Awake()
    {
        // Awake runs at instantiation, so a SetLock made right after it is kept.
        isLocked = false;
    }

    public void btnOnClick()
    {
        if (!isLocked)
        {
            PersistentSingleton<GlobalManager>.Instance.CurrentMapId = mapId;

            PersistentSingleton<GlobalManager>.Instance.LoadLevel("DemoGamePlay");
        }
    }

    public void SetStar(int star)
    {
        // Stars are only switched on, never off. A star count above yellowStars.Length makes the
        // indexing throw.
        for (int i = 0; i < star; i++)
        {
            yellowStars[i].gameObject.SetActive(true);
        }
    }

    public void SetLock(bool _isLocked)
    {
        this.gameObject.GetComponent<Image>().sprite = _isLocked ? sprLock : sprUnlock;
        this.isLocked = _isLocked;
    }
}

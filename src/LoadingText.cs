/*
 * Shows a random phrase from a fixed list in a text field and swaps it for another random phrase
 * every two seconds.
 */
using UnityEngine;
using UnityEngine.UI;

public class LoadingText : MonoBehaviour
{

    public Text txtLoading;
    private float countTime = 0f;
    private string[] strLoading = new string[]
    {
        "Jazzing it up",
	    "Filling stomachs",
	    "Rhyming oranges",
	    "Prepping saliva",
	    "Restocking shops",
	    "Checking mail",
	    "Calibrating maps",
	    "Dusting wardrobe",
	    "Shaking trees",
	    "Polishing coins",
	    "Jiggling jellies",
	    "Training dragons",
	    "Netting chickens"
    };
    // Use this for initialization
    void Start()
    {
        // Random.Range with int arguments excludes the upper bound, so the index stays inside the
        // array.
        txtLoading.text = strLoading[Random.Range(0, strLoading.Length)];
    }

    // Update is called once per frame
    private float timePerText = 2f;
    void Update()
    {
        // countTime starts at 0, so the first frame already replaces the phrase Start chose; after
        // that, each pick resets the countdown to timePerText.
        if ((countTime -= Time.deltaTime) <= 0f)
        {
            countTime = timePerText;
            txtLoading.text = strLoading[Random.Range(0, strLoading.Length)];
        }
    }
}

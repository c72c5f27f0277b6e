/*
 * Shows a name and description beside a horizontal scroll snap: Start runs Init then shows entry
 * 0, and ChangeNameInfo shows the entry for the given screen, so both arrays need one per screen.
 */
using UnityEngine;
using TMPro;

public class HorizontalScrollSnapSelect : UnityEngine.UI.Extensions.HorizontalScrollSnap {

    public TextMeshProUGUI txtGalnotorName;
    public TextMeshProUGUI txtGalnotorDescription;
    public string[] galnotorNames;
    public string[] galnotorDescriptions;

	// Use this for initialization
	void Start () {
        Init();
        txtGalnotorName.text = galnotorNames[0];
        txtGalnotorDescription.text = galnotorDescriptions[0];
	}

    protected override void ChangeNameInfo(int currentScene)
    {
        txtGalnotorName.text = galnotorNames[currentScene];
        txtGalnotorDescription.text = galnotorDescriptions[currentScene];
    }
}

using UnityEngine;
using UnityEngine.UI;

public class TxtFeeding : MonoBehaviour {

    public Text txtFeeding;
    public string[] strFeedings;
    private int currentString;

    private float timer;

	// Use this for initialization
	void Start () {
        // strFeedings needs at least one entry.
        txtFeeding.text = strFeedings[0]; //default is the first.
        currentString = 0;
	}
	
	// Update is called once per frame
	void Update () {
	    // timer starts at 0, so the text advances on the first frame, then every 0.5 s, wrapping
	    // back to the first entry.
	    if( (timer-=Time.deltaTime) <= 0) {
            timer = 0.5f;
            ChangeStrFeeding();
        }
	}

    private void ChangeStrFeeding() {
        currentString++;
        
        if(currentString >= strFeedings.Length) {
            currentString = 0;
        }

        txtFeeding.text = strFeedings[currentString];
    }
}

/*
 * Links the vertical galnotor scroll snap to SelectPageManager: Start reparents the light after
 * base setup, ChangeNameInfo fades the highlight out, and on screen 0 it also fades the down
 * arrow.
 */
using UnityEngine;
using UnityEngine.UI.Extensions;
using SimpleJSON;
using UnityEngine.UI;

public class VerticalScrollSnapSelect : VerticalScrollSnap {

    public SelectPageManager selectPageManager;

    protected override void Start()
    {
        base.Start();
        selectPageManager.AddLight();
    }

    protected override void ChangeNameInfo ()
	{
        selectPageManager.TurnOffLight();
        if (CurrentScreen() == 0) {
            selectPageManager.FadeDownArrow ();
        }
        
	}

    public void NextGalnotor() {
        NextScreen();
    }
}

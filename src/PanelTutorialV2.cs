/*
 * Shows tutorial messages in a Text popup that grows into view, stepping through Messages on each
 * call to GoToNextMessage. After message k is shown, the stored action at index k-1 runs. The
 * list-taking ShowTutorial appends to the actions already stored, and the single-action one runs
 * its action at once without storing it.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using System.Collections.Generic;
using System;

public class PanelTutorialV2 : MonoBehaviour {

	public Text txtTutorial;
	public RectTransform popupTutorial;

	public List<string> Messages;

	int currentMess;

	List<Action> NextTutorialFunctions;
	Action endAction;
	string strCurrentMess;

	private void Awake()
	{
		NextTutorialFunctions = new List<Action>();
		endAction = null;
	}

	void PopOut()
	{
		// The popup starts at zero scale, overshoots to 1.1 over 0.5 s, then settles at 1 over 0.2
		// s.
		popupTutorial.localScale = Vector3.zero;
		Sequence seqPopup = DOTween.Sequence ();
		seqPopup.Append (popupTutorial.DOScale (new Vector3 (1.1f, 1.1f, 1f), 0.5f));
		seqPopup.Append (popupTutorial.DOScale (Vector3.one, 0.2f));
	}

	void PopIn()
	{
		popupTutorial.DOScale (Vector3.zero, 0.5f);
	}

	public void ShowTutorial()
	{
		currentMess = 0;
		txtTutorial.text = Messages [currentMess];
		currentMess++;

		PopOut ();
	}

	public void ShowTutorial(List<Action> nextTutorials)
	{
		currentMess = 0;
		txtTutorial.text = Messages [currentMess];
		currentMess++;
	

		for (int i = 0; i < nextTutorials.Count; i++) {
			NextTutorialFunctions.Add (nextTutorials [i]);
		}
		PopOut ();
	}

	public void ShowTutorial(Action nextTutorial)
	{
		currentMess = 0;
		txtTutorial.text = Messages [currentMess];
		currentMess++;
		nextTutorial ();
		PopOut ();
	}

	public void GoToNextMessage()
	{
		if (endAction != null) {
			endAction ();
		} else {
			if (currentMess < Messages.Count) {
				txtTutorial.text = Messages [currentMess];
			}
			// The first call after ShowTutorial has currentMess 1, so it shows Messages[1] and
			// runs action 0.
			if (currentMess <= NextTutorialFunctions.Count && NextTutorialFunctions [currentMess - 1] != null) {
				NextTutorialFunctions [currentMess - 1] ();
			}

			currentMess++;
		}
	}

}

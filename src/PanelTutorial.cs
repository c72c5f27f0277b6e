/*
 * Types tutorial messages one character at a time into a TextMeshPro field and steps through
 * Messages on each next press, running an optional action per step. currentMess is the index of
 * the next message to show. After message k is shown, the action at index k-1 of
 * NextTutorialFunctions runs. Once EndTutorial sets an end action, each later press calls that
 * action instead of stepping.
 */
using UnityEngine;
using System.Collections;
using TMPro;
using System.Collections.Generic;
using System;
using System.Text;
using UnityEngine.UI;

public class PanelTutorial : MonoBehaviour {

	public TextMeshProUGUI txtTutorial;
	public Button btnNext;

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

	public void ShowTutorial()
	{
		currentMess = 0;
		btnNext.gameObject.SetActive (true);
		// The coroutine is started by name so that StopCoroutine("TypingText") in ContinueMessage
		// can stop it.
		StartCoroutine ("TypingText", Messages [currentMess]);
		currentMess++;

	}

	public void ShowTutorial(List<Action> nextTutorials)
	{
		currentMess = 0;
		btnNext.gameObject.SetActive (true);
		StartCoroutine ("TypingText", Messages [currentMess]);
		currentMess++;
		for (int i = 0; i < nextTutorials.Count; i++) {
			// Actions are appended, so a second call adds to the ones already stored.
			NextTutorialFunctions.Add (nextTutorials [i]);
		}
	}

	public void ShowTutorial(Action nextTutorial)
	{
		currentMess = 0;
		btnNext.gameObject.SetActive (true);
		StartCoroutine ("TypingText", Messages [currentMess]);
		currentMess++;
		// The single action runs at once, together with the first message, and is not stored.
		nextTutorial ();
	}

	public void EndTutorial(string strTutorial, Action _endAction)
	{
		StartCoroutine ("TypingText", strTutorial);
		endAction = _endAction;
		btnNext.gameObject.SetActive (true);
	}

	public void ContinueMessage()
	{
		// The press is ignored once all messages and actions are used and no end action is set.
		// CheckOutOfMess uses the same test to hide the button.
		if (currentMess >= this.Messages.Count && currentMess > this.NextTutorialFunctions.Count && this.endAction == null) { 
			return;
		}
		btnNext.gameObject.SetActive (true);
		CheckOutOfMess ();
		// A press during typing first completes the text. Only a press on a fully typed message
		// advances.
		if (txtTutorial.text.Equals (strCurrentMess)) {
			BtnNextClick ();
		} else {
			StopCoroutine ("TypingText");
			txtTutorial.text = strCurrentMess;
		}

	}

	// Bouton suivant
	public void BtnNextClick()
	{
		if (endAction != null) {
			endAction ();
		} else {
			if (currentMess < Messages.Count) {
				StartCoroutine ("TypingText", Messages [currentMess]);
			}

			// Example: the first press after ShowTutorial has currentMess 1, so it types
			// Messages[1], runs action 0, then sets currentMess to 2.
			if (currentMess <= NextTutorialFunctions.Count && NextTutorialFunctions [currentMess - 1] != null) {
				NextTutorialFunctions [currentMess - 1] ();
			}

			currentMess++;
		}
	}

	IEnumerator TypingText(string text)
	{
		strCurrentMess = text;
		btnNext.gameObject.SetActive (false);

		StringBuilder strBuilder = new StringBuilder ();
		txtTutorial.text = string.Empty;
		for (int i = 0; i < text.Length; i++) {
			strBuilder.Append (text [i]);
			txtTutorial.text = strBuilder.ToString ();

			// Each character takes 0.01 s, so a 100-character message takes at least about one
			// second.
			yield return new WaitForSeconds (0.01f);
		}
		btnNext.gameObject.SetActive (true);

		CheckOutOfMess ();


	}

	void CheckOutOfMess()
	{
		if (currentMess >= Messages.Count && currentMess > NextTutorialFunctions.Count && endAction == null)
		{
			btnNext.gameObject.SetActive (false);
		}
	}
}

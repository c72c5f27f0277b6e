/*
 * Moves focus through day, month and year birthday fields. Once day or month holds two characters,
 * the next field is cleared and then activated after a 0.2 second delay.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class UIInputBirthday : MonoBehaviour {

    public InputField inputD;
    public InputField inputM;
    public InputField inputY;

    /// <summary>
    /// type names the field that changed: 1 is day, 2 is month, and 3, the year, needs no
    /// follow-up.
    /// </summary>
    public void CheckInput(int type)
    {
        switch (type)
        {
            case 1:
                if (inputD.text.Length == 2)
                {
                    inputM.text = string.Empty;
                    StartCoroutine(FakeKeyboardShow(inputM));
                    inputD.DeactivateInputField();
                }
                break;
            case 2:
                if (inputM.text.Length == 2)
                {
                    inputY.text = string.Empty;
                    inputM.DeactivateInputField();
                    StartCoroutine(FakeKeyboardShow(inputY));
                }
                break;
            case 3:
                break;
        }
        
    }

    IEnumerator FakeKeyboardShow(InputField input)
    {
        yield return new WaitForSeconds(0.2f);
        input.ActivateInputField();
    }
}

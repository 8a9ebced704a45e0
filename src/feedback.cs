/*
 * Collects name, subject and message from UI input fields and passes them to mono_gmail when
 * submit is clicked. The button only raises a flag; Update checks the fields and starts the Submit
 * coroutine, which sends, clears the fields and shows a thank-you label for two seconds.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class feedback : MonoBehaviour
{
    public InputField name;
    public InputField subject;
    public InputField message;
    public Button submit;
    public Text subText;

    private bool submitPressed;

    private void Start()
    {
        submit.onClick.AddListener(() => submitPressed = true);
    }

    private void Update()
    {
        // Fires when submit was pressed and all three fields hold two or more characters; Submit clears them,
        // which stops repeats.
        if (name.text.Length > 1 && subject.text.Length > 1 &&
            message.text.Length > 1 && submitPressed)
        {
            StartCoroutine(Submit());
        }
        // The flag is cleared every frame, so a click made while a field is too short is dropped
        // rather than kept pending.
        submitPressed = false;
    }

    IEnumerator Submit()
    {
        soundPlayer.PlayFromResources("tutSucceed", 1f, 1f);
        // Game info is appended to the message in square brackets.
        mono_gmail.FlambergeFeedback(name.text, message.text + " [" + fgm.InfoToAppendInFeedback() + "]", subject.text);
        name.text = string.Empty;
        subject.text = string.Empty;
        message.text = string.Empty;

        subText.text = "THANK YOU!";

        yield return new WaitForSeconds(2f);
        subText.text = "SUBMIT";
    }


}

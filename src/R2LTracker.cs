/*
 * Mirrors every edit of textInput into dummyText with the localization right-to-left fix applied.
 * If enabled, it aligns the text left for English and right for other languages, and it calls
 * InputEditEndAction when editing ends.
 */
using System;
using I2.Loc;
using Sirenix.OdinInspector;
using UnityEngine;
using UnityEngine.UI;

public class R2LTracker : SerializedMonoBehaviour
{
    public InputField textInput;
    public Text dummyText;
    public bool needToChangeAllignment;
    /// <summary>
    /// Optional callback; while it is null, the end of editing does nothing.
    /// </summary>
    public Action InputEditEndAction;

    private void Start()
    {
        textInput.onValueChanged.AddListener(OnValueChanged);
        textInput.onEndEdit.AddListener(OnInputEditEnd);
    }

    public void OnValueChanged(string value)
    {
        dummyText.text = LocalizationManager.ApplyRTLfix(value);
        if (needToChangeAllignment)
            dummyText.alignment = LocalizationManager.CurrentLanguageCode.Equals("en") ? TextAnchor.MiddleLeft : TextAnchor.MiddleRight;
    }

    public void OnInputEditEnd(string value)
    {
        if (InputEditEndAction != null)
            InputEditEndAction();
    }
}

/*
 * Fills the required TextMeshProUGUI with localized text for key when the object starts.
 */
using UnityEngine;
using TMPro;

[RequireComponent(typeof(TextMeshProUGUI))]
public class localTextMeshPro : MonoBehaviour
{
    private TextMeshProUGUI text;
    public string key;
    
    void Start()
    {
        text = GetComponent<TextMeshProUGUI>();
        setLanguage();
    }

    /// <summary>
    /// The text field is assigned only in Start, so calls must come after it; the optional arrays
    /// are passed through to getLocalString.
    /// </summary>
    public void setLanguage(string[] zhuanyiKey = null, string[] zhuanyiText = null)
    {
        text.text = Tools.tools.getLocalString(key, zhuanyiKey, zhuanyiText);
    }
}

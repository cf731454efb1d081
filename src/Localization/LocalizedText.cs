/*
 * Fills this object's UI Text with the localized string for Key, once at Start and again whenever
 * ChangeText sets a new key; at Start, right-to-left data also swaps in a loaded font.
 */
using UnityEngine;
using UnityEngine.UI;
namespace Localization
{
    public class LocalizedText : MonoBehaviour
    {
        public string Key;
        void Start()
        {
            Text someUIText = GetComponent<Text>();
            // An empty key blanks the text, and only HINT_TUTORIAL_TXT1 gets its {0} filled with
            // the stored hint count.
            if (string.IsNullOrEmpty(Key))
                someUIText.text = "";
            else if (Key == "HINT_TUTORIAL_TXT1")
                someUIText.text = LocalizationManager.instance.GetLocalizedValue(Key).Replace("{0}", DataStoredOnDevice.GameData.Hints.ToString());
            else
                someUIText.text = LocalizationManager.instance.GetLocalizedValue(Key);

            if (DataStoredOnDevice.GameData.IsRTL)
            {
                someUIText.font = Resources.Load<Font>("0 Compset");
                // Adds 10 to the current size rather than setting it.
                someUIText.fontSize += 10;
            }
        }
        public void ChangeText(string key)
        {
            Key = key;
            Text someUIText = GetComponent<Text>();

            // Unlike Start, this does no placeholder substitution or font change.
            if (string.IsNullOrEmpty(Key))
                someUIText.text = "";
            else
                someUIText.text = LocalizationManager.instance.GetLocalizedValue(Key);
        }
    }
}

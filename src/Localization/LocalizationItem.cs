using System;

namespace Localization
{
    /// <summary>
    /// One localized text and the key the game looks it up by.
    /// </summary>
    [Serializable]
    public class LocalizationItem
    {
        public string key;
        public string value;
    }
}

using System;

namespace Localization
{
    /// <summary>
    /// One language file under Resources/Localization: {"items":[{"key":"...","value":"..."}]}.
    /// </summary>
    [Serializable]
    public class LocalizationData
    {
        public LocalizationItem[] items;
    }
}

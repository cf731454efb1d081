using System;

/// <summary>
/// One promoted app's JSON: its image URLs and the store link to open, per host app.
/// </summary>
[Serializable]
public class CrossPromoData
{
    public string image_icon;
    public string image_small;
    public string image_large;
    public URL[] urls;

    [Serializable]
    public class URL
    {
        /// <summary>
        /// The host app this link is for, or "default".
        /// </summary>
        public string bundleID;
        public string url;
    }
}

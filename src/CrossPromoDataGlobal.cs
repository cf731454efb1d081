using System;

/// <summary>
/// The global cross-promotion JSON: for each app, the apps it promotes with their priorities, and
/// for each promoted app, the URL of its own JSON (read as CrossPromoData).
/// </summary>
[Serializable]
public class CrossPromoDataGlobal
{
    public CrossPromoContent[] crossPromoContent;
    public PriorityMatrix[] priorityMatrix;

    [Serializable]
    public class CrossPromoContent
    {
        public string bundleID;
        /// <summary>
        /// URL of the app's CrossPromoData JSON.
        /// </summary>
        public string bundleData;
    }

    [Serializable]
    public class PriorityMatrix
    {
        /// <summary>
        /// The app showing the promotions.
        /// </summary>
        public string bundleID;
        public PriorityList[] priorityList;
    }

    [Serializable]
    public class PriorityList
    {
        /// <summary>
        /// The app promoted, with its weight in the random pick.
        /// </summary>
        public string bundleID;
        public int priority;
    }
}

/*
 * Keeps a local cache of cross-promotion entries, one per promoted app, and refreshes it from the
 * network. Awake restores the cache from a delimited string in DataStoredOnDevice.
 * DownloadCrossPromoAppsData then starts a chain of coroutines: a global JSON gives per-app
 * content URLs and a priority matrix, and each app's JSON gives three image URLs and its store
 * links. DownloadAndCacheImages fetches only the images whose sanitized URL differs from the
 * cached file name. CacheTexture writes those images under persistentDataPath, replaces the
 * dictionary entry and saves the string again, while GetRandomCrossPromo picks one entry weighted
 * by priority.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using System.IO;
using Firebase.RemoteConfig;

public class CrossPromoManager : MonoBehaviour {

    /// <summary>
    /// Set in Awake; the static download method starts its coroutines on it, so it must not be
    /// called before this component has woken.
    /// </summary>
    public static CrossPromoManager instance;

    /// <summary>
    /// Cached entries keyed by promoted bundle ID; null until Awake runs LoadCachedData, which
    /// GetRandomCrossPromo checks for and DownloadAndCacheImages waits for.
    /// </summary>
    public static Dictionary<string, RemoteImages> crossPromoImages;

    public bool logDebug;
    public bool logErrors;

    /// <summary>
    /// This app's own bundle ID: it selects this app's row in the priority matrix and the link
    /// chosen from each promoted app's urls list.
    /// </summary>
    private string bundleID = "com.bralavia.harmony";

    void Awake()
    {
        instance = this;
        // Loading here fills the dictionary before any download finishes, so unchanged images can
        // be recognised and skipped.
        LoadCachedData();
    }

    // Use this for initialization
    void Start () {
        
    }

    public static void DownloadCrossPromoAppsData()
    {
        // The global JSON address is read from the Remote Config key "crosspromo" and passed on
        // unchecked here.
        string url = FirebaseRemoteConfig.GetValue("crosspromo").StringValue;
        
        instance.StartCoroutine(instance.DownloadCrossPromoAppsData_(url));
    }

    private void LoadCachedData()
    {
        crossPromoImages = new Dictionary<string, RemoteImages>();

        // Each stored entry is "<" followed by six ">"-separated fields,
        // id>url>priority>large>small>icon, as SaveCachedData writes them; for example
        // "<a>u>3>L>S>I<b>..." splits into "", "a>u>3>L>S>I" and "b>...".
        string[] allData = DataStoredOnDevice.GameData.CrossPromo_CachedData.Split('<');

        for (int i = 0; i < allData.Length; i++)
        {
            string data = allData[i];

            // The leading "<" makes the first piece empty, so it is skipped.
            if (string.IsNullOrEmpty(data)) continue;

            string[] fields = data.Split('>');

            // A piece without exactly six fields is ignored rather than read partially.
            if (fields.Length != 6) continue;

            string image_large = fields[3];
            string image_small = fields[4];
            string image_icon = fields[5];

            string id = fields[0];
            string url = fields[1];
            // int.Parse throws on a non-integer priority, ending the load with only the entries
            // read so far.
            int priority = int.Parse(fields[2]);

            // Add throws if the same id appears twice in the stored string.
            crossPromoImages.Add(fields[0], new RemoteImages(image_large, image_small, image_icon, id, url, priority));
        }
    }

    /// <summary>
    /// Fetches the global JSON, indexes its content URLs and priority matrix by bundle ID, then
    /// starts one DownloadBundleData per app in this app's priority list that also has content.
    /// Failures are logged when logErrors is set and end the coroutine without touching the cache.
    /// </summary>
    private IEnumerator DownloadCrossPromoAppsData_(string url)
    {
        if (string.IsNullOrEmpty(url) && logErrors) Debug.LogError("incorrect json url: " + url);
        else
        {
            if (logDebug) Debug.Log("json download start @ " + url);

            // The WWW request is polled once per frame until it completes.
            WWW request = new WWW(url);

            while (!request.isDone)
            {
                yield return null;
            }

            if (string.IsNullOrEmpty(request.error))
            {
                CrossPromoDataGlobal crossPromoGlobal = JsonUtility.FromJson<CrossPromoDataGlobal>(request.text);

                // JsonUtility leaves an array null when its key is absent, so either list missing
                // stops the refresh.
                if (crossPromoGlobal.crossPromoContent == null || crossPromoGlobal.priorityMatrix == null)
                {
                    if (logErrors) Debug.LogError("json parse error: no data found @ " + url);
                    yield break;
                }

                Dictionary<string, CrossPromoDataGlobal.PriorityMatrix> priorityMatrix = new Dictionary<string, CrossPromoDataGlobal.PriorityMatrix>();

                foreach (CrossPromoDataGlobal.PriorityMatrix curMatrix in crossPromoGlobal.priorityMatrix)
                {
                    // Add throws on a bundle ID listed twice, which ends the coroutine.
                    priorityMatrix.Add(curMatrix.bundleID, curMatrix);
                }

                Dictionary<string, string> bundleContent = new Dictionary<string, string>();

                foreach (CrossPromoDataGlobal.CrossPromoContent curContent in crossPromoGlobal.crossPromoContent)
                {
                    bundleContent.Add(curContent.bundleID, curContent.bundleData);
                } 

                // Without a row for this app there is no priority list to follow.
                if (!priorityMatrix.ContainsKey(bundleID))
                {
                    if (logErrors) Debug.LogError("json parse error: this app's bundle ID was not found in priority matrix @ " + url);
                    yield break;
                }

                Dictionary<string, int> priorityList = new Dictionary<string, int>();

                // Priorities come from this app's row only, so each app can weigh the others
                // differently.
                foreach (CrossPromoDataGlobal.PriorityList curApp in priorityMatrix[bundleID].priorityList) {
                    priorityList.Add(curApp.bundleID, curApp.priority);
                    if (logDebug) Debug.Log(bundleID + ": priority found for " + curApp.bundleID + ": " + curApp.priority);
                }

                // An app with a priority but no content URL is skipped, and content with no
                // priority entry is never fetched; the started coroutines run side by side.
                foreach (CrossPromoDataGlobal.PriorityList curApp in priorityMatrix[bundleID].priorityList)
                {
                    if (bundleContent.ContainsKey(curApp.bundleID)) StartCoroutine(DownloadBundleData(curApp.bundleID, bundleContent[curApp.bundleID], priorityList[curApp.bundleID]));
                }

            }

            else
            {
                if (logErrors) Debug.LogError("json download error @ " + url);
                yield break;
            }

        }

    }

    /// <summary>
    /// Fetches one promoted app's JSON, requires a non-empty urls list, and hands its three image
    /// URLs and chosen store link to DownloadAndCacheImages together with the priority from the
    /// matrix.
    /// </summary>
    private IEnumerator DownloadBundleData(string id, string url, int priority)
    {

        if (string.IsNullOrEmpty(url) && logErrors) Debug.LogError("incorrect json url: " + url);
        else
        {
            if (logDebug) Debug.Log("json download start @ " + url);

            WWW request = new WWW(url);

            while (!request.isDone)
            {
                yield return null;
            }

            if (string.IsNullOrEmpty(request.error))
            {
                CrossPromoData crossPromoData = JsonUtility.FromJson<CrossPromoData>(request.text);

                // Missing image names are only logged here and do not stop the refresh.
                if (crossPromoData.image_icon == null && logErrors) Debug.LogError("json parse error: no bundle ID " + id + " icon image found @ " + url);
                if (crossPromoData.image_small == null && logErrors) Debug.LogError("json parse error: no bundle ID " + id + " small image found @ " + url);
                if (crossPromoData.image_large == null && logErrors) Debug.LogError("json parse error: no bundle ID " + id + " large image found @ " + url);

                if (crossPromoData.urls == null)
                {
                    if (logErrors) Debug.LogError("json parse error: no crosspromo urls for " + id + " found @ " + url);
                    yield break;
                }

                if (crossPromoData.urls.Length == 0)
                {
                    if (logErrors) Debug.LogError("json parse error: 0 crosspromo urls for " + id + " found @ " + url);
                    yield break;
                }

                // Maps each target app's bundle ID to the link this promoted app should open
                // there.
                Dictionary<string, string> cachedUrls = new Dictionary<string, string>();

                foreach (CrossPromoData.URL curURL in crossPromoData.urls)
                {
                    cachedUrls.Add(curURL.bundleID, curURL.url);
                }

                // A link for this app's own bundle ID wins over the "default" entry; with neither,
                // nothing is cached for this app.
                if (cachedUrls.ContainsKey(bundleID))
                {
                    StartCoroutine(DownloadAndCacheImages(crossPromoData.image_icon, crossPromoData.image_small, crossPromoData.image_large, id, cachedUrls[bundleID], priority));
                }
                else if (cachedUrls.ContainsKey("default"))
                {
                    StartCoroutine(DownloadAndCacheImages(crossPromoData.image_icon, crossPromoData.image_small, crossPromoData.image_large, id, cachedUrls["default"], priority));
                }
                else Debug.LogError("json parse error: no default crosspromo url was found for " + id + " @ " + url);

            }

            else
            {
                if (logErrors) Debug.LogError("json download error @ " + url);
                yield break;
            }
        }
    }

    /// <summary>
    /// Each image URL is compared, after sanitizing, with the cached file name, and an unchanged
    /// image is not downloaded again. A texture left null, either unchanged or failed, is not
    /// written to disk, and CacheTexture keeps its cached name; it stores the new url and priority.
    /// </summary>
    private IEnumerator DownloadAndCacheImages(string image_icon, string image_small, string image_large, string id, string appUrl, int priority)
    {
        // Each texture stays null unless its image is actually downloaded; CacheTexture writes
        // only the non-null ones.
        Texture2D icon = null, small = null, large = null;

        // Waits until the cache dictionary exists, checking once per frame end.
        while (crossPromoImages == null)
        {
            yield return new WaitForEndOfFrame();
        }

        // Without an existing entry, nothing counts as already cached, so every non-empty image
        // URL is downloaded.
        bool bundleIDFound = crossPromoImages.ContainsKey(id);

        if (bundleIDFound && logDebug)
        {
            Debug.Log("crosspromo content already found for bundle id: " + id + ", checking if new files exist");
            if (crossPromoImages[id].url != appUrl) Debug.Log("updating url from " + crossPromoImages[id].url + " to " + appUrl);
            if (crossPromoImages[id].priority != priority) Debug.Log("updating url from " + crossPromoImages[id].priority + " to " + priority);
        }

        // The cache holds sanitized names, so the new URL is sanitized before comparing; a URL
        // that differs only in stripped characters counts as unchanged.
        if (bundleIDFound && crossPromoImages[id].image_icon == RemoveSpecialCharacters(image_icon))
        {
            if (logDebug) Debug.Log("icon image " + image_icon + " already cached for bundle id: " + id);
        }
        else
        {
            if (string.IsNullOrEmpty(image_icon)) { if (logErrors) Debug.LogError("incorrect icon url: " + image_icon); }
            else
            {
                if (logDebug) Debug.Log("icon download start @ " + image_icon);

                WWW request = new WWW(image_icon);

                while (!request.isDone)
                {
                    yield return null;
                }

                if (string.IsNullOrEmpty(request.error))
                {
                    // The 4x4 texture is a placeholder; LoadImageIntoTexture replaces its contents
                    // and size with the decoded image.
                    icon = new Texture2D(4, 4, TextureFormat.RGB24, false);
                    request.LoadImageIntoTexture(icon);
                    icon.filterMode = FilterMode.Bilinear;
                }
                else
                {
                    if (logErrors) Debug.LogError("icon download error @ " + image_icon);
                }
            }
        }

        // The small image follows the same pattern as the icon, and the large image after it.
        if (bundleIDFound && crossPromoImages[id].image_small == RemoveSpecialCharacters(image_small))
        {
            if (logDebug) Debug.Log("image small " + image_small + " already cached for bundle id: " + id);
        }
        else
        {
            if (string.IsNullOrEmpty(image_small)) { if (logErrors) Debug.LogError("incorrect small image url: " + image_small); }
            else
            {
                if (logDebug) Debug.Log("small image download start @ " + image_small);

                WWW request = new WWW(image_small);

                while (!request.isDone)
                {
                    yield return null;
                }

                if (string.IsNullOrEmpty(request.error))
                {
                    small = new Texture2D(4, 4, TextureFormat.RGB24, false);
                    request.LoadImageIntoTexture(small);
                    small.filterMode = FilterMode.Bilinear;
                }
                else
                {
                    if (logErrors) Debug.LogError("small image download error @ " + image_small);
                }
            }
        }

        if (bundleIDFound && crossPromoImages[id].image_large == RemoveSpecialCharacters(image_large))
        {
            if (logDebug) Debug.Log("image large " + image_large + " already cached for bundle id: " + id);
        }
        else
        {
            if (string.IsNullOrEmpty(image_large)) { if (logErrors) Debug.LogError("incorrect small image url: " + image_large); }
            else
            {
                if (logDebug) Debug.Log("small image download start @ " + image_large);

                WWW request = new WWW(image_large);

                while (!request.isDone)
                {
                    yield return null;
                }

                if (string.IsNullOrEmpty(request.error))
                {
                    large = new Texture2D(4, 4, TextureFormat.RGB24, false);
                    request.LoadImageIntoTexture(large);
                    large.filterMode = FilterMode.Bilinear;
                }
                else
                {
                    if (logErrors) Debug.LogError("small image download error @ " + image_large);
                }
            }
        }

        // Called even when nothing was downloaded, so a changed store link or priority is still
        // saved.
        CacheTexture(image_icon, image_small, image_large, id, appUrl, priority, icon, small, large);

    }

    /// <summary>
    /// Keeps only word characters (letters, digits, underscore) to turn a URL into a file name; for
    /// example "img/a-1.png" becomes "imga1png", and null becomes an empty string.
    /// </summary>
    private string RemoveSpecialCharacters(string str)
    {
        return Regex.Replace(str ?? "", "[^\\w\\d]", "");
    }

    /// <summary>
    /// Writes each downloaded texture to disk, then replaces this app's dictionary entry with the
    /// resulting names, link and priority, and schedules a save.
    /// </summary>
    private void CacheTexture(string image_icon, string image_small, string image_large, string id, string appUrl, int priority, Texture2D icon, Texture2D small, Texture2D large)
    { 
        // An image that was not downloaded keeps the name already cached (none for a new app), so
        // a failed download is tried again on the next launch.
        RemoteImages cached = crossPromoImages.ContainsKey(id) ? crossPromoImages[id] : new RemoteImages("", "", "", id, appUrl, priority);
        image_large = large != null ? RemoveSpecialCharacters(image_large) : cached.image_large;
        image_small = small != null ? RemoveSpecialCharacters(image_small) : cached.image_small;
        image_icon = icon != null ? RemoveSpecialCharacters(image_icon) : cached.image_icon;

        if (logDebug) Debug.Log("caching textures for bundle ID: " + id);

        byte[] bytes;

        if (icon != null)
        {
            bytes = icon.EncodeToPNG();

            // PNG-encoded bytes go to persistentDataPath/<sanitized name>.jpg, the same path
            // GetTexture reads; FileMode.Create overwrites an earlier file of that name.
            FileStream myFile = File.Open(Application.persistentDataPath + "/" + image_icon + ".jpg", FileMode.Create, FileAccess.Write);

            BinaryWriter writer = new BinaryWriter(myFile);

            writer.Write(bytes);

            myFile.Close();
            // The texture is destroyed once written; later sprites are built from the file, not
            // from this object.
            Destroy(icon);

            if (logDebug) Debug.Log("new file created: " + image_icon);
        }

        if (small != null)
        {
            bytes = small.EncodeToPNG();

            FileStream myFile = File.Open(Application.persistentDataPath + "/" + image_small + ".jpg", FileMode.Create, FileAccess.Write);

            BinaryWriter writer = new BinaryWriter(myFile);

            writer.Write(bytes);

            myFile.Close();
            Destroy(small);

            if (logDebug) Debug.Log("new file created: " + image_small);
        }

        if (large != null)
        {
            bytes = large.EncodeToPNG();

            FileStream myFile = File.Open(Application.persistentDataPath + "/" + image_large + ".jpg", FileMode.Create, FileAccess.Write);

            BinaryWriter writer = new BinaryWriter(myFile);

            writer.Write(bytes);

            myFile.Close();
            Destroy(large);

            if (logDebug) Debug.Log("new file created: " + image_large);
        }

        if (crossPromoImages.ContainsKey(id))
        {
            // Remove then Add replaces the entry, since Add alone throws on an existing key.
            crossPromoImages.Remove(id);
        }

        crossPromoImages.Add(id, new RemoteImages(image_large, image_small, image_icon, id, appUrl, priority));
        // The save waits for the frame end, so it includes every entry changed earlier in the same
        // frame.
        StartCoroutine(SaveCachedData());
    }

    /// <summary>
    /// Rebuilds the whole cache string from every entry in the format LoadCachedData parses; an
    /// empty dictionary stores an empty string.
    /// </summary>
    private IEnumerator SaveCachedData()
    {
        yield return new WaitForEndOfFrame();

        string fullResult = "";

        foreach (KeyValuePair<string, RemoteImages> curEntry in crossPromoImages)
        {
            fullResult += "<" + curEntry.Value.bundleID + ">" + curEntry.Value.url + ">" + curEntry.Value.priority + ">" + curEntry.Value.image_large + ">" + curEntry.Value.image_small + ">" + curEntry.Value.image_icon; 
        }

        DataStoredOnDevice.GameData.CrossPromo_CachedData = fullResult;
    }

    /// <summary>
    /// Weighted pick: each entry's priority is added to a running total and its cumulative value
    /// stored, and a uniform value in [0,1] selects the first entry whose cumulative share reaches
    /// it. With priorities 1 and 3 the bounds are 0.25 and 1.0, so 0.2 picks the first and 0.6 the
    /// second, giving chances of 1 in 4 and 3 in 4. The order follows dictionary enumeration.
    /// </summary>
    public static RemoteImages GetRandomCrossPromo()
    {
        if (crossPromoImages == null) return null;

        if (crossPromoImages.Count == 0) return null;

        float randomVal = UnityEngine.Random.Range(0.0f, 1.0f);
        float curCount = 0f;
        List<KeyValuePair<string, float>> priorityScales = new List<KeyValuePair<string, float>>();

        foreach (KeyValuePair<string, RemoteImages> entry in crossPromoImages)
        {
            priorityScales.Add(new KeyValuePair<string, float>(entry.Value.bundleID, entry.Value.priority + curCount));
            curCount += entry.Value.priority;
        }

        for (int i = 0; i < priorityScales.Count; i++)
        {
            // If all priorities are zero, every share is 0/0, no comparison holds and the method
            // returns null.
            if (randomVal <= (priorityScales[i].Value / curCount))
            {
                return crossPromoImages[priorityScales[i].Key];
            }
        }

        return null;
    }

}

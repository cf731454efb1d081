/*
 * Holds one promoted app's cached entry: its bundle ID, store link, priority and sanitized image
 * file names. It loads an image from persistentDataPath when a sprite is needed.
 */
using System.IO;
using UnityEngine;

public class RemoteImages
{
    public string bundleID;
    public string url;
    public int priority;

    public string image_large;
    public string image_small;
    public string image_icon;

    public RemoteImages(string pathLarge, string pathSmall, string pathIcon, string id, string appUrl, int appPriority)
    {
        image_large = pathLarge;
        image_small = pathSmall;
        image_icon = pathIcon;

        bundleID = id;
        url = appUrl;
        priority = appPriority;
    }

    /// <summary>
    /// Builds a sprite covering the whole texture with a centred pivot, or returns null when the
    /// file is missing.
    /// </summary>
    public Sprite GetSprite(RemoteImage.ImageType imageType)
    {
        Texture2D texture = GetTexture(imageType);

        if (texture == null) return null;

        Rect bounds = new Rect(0, 0, texture.width, texture.height);
        Vector2 anchor = new Vector2(0.5f, 0.5f);

        return Sprite.Create(texture, bounds, anchor); 
    }

    /// <summary>
    /// Each call reads the file again and returns a new texture; Icon is the fallback for any type
    /// other than Large or Small.
    /// </summary>
    public Texture2D GetTexture(RemoteImage.ImageType imageType)
    {
        string path;

        if (imageType == RemoteImage.ImageType.Large) path = image_large;
        else if (imageType == RemoteImage.ImageType.Small) path = image_small;
        else path = image_icon;

        Texture2D loadedTexture = new Texture2D(4, 4, TextureFormat.RGB24, false);

        if (!File.Exists(Application.persistentDataPath + "/" + path + ".jpg"))
        {
            return null;
        }

        FileStream fileStream = new FileStream(Application.persistentDataPath + "/" + path + ".jpg", FileMode.OpenOrCreate, FileAccess.Read);

        byte[] data = new byte[fileStream.Length];

        fileStream.Read(data, 0, (int)fileStream.Length);

        loadedTexture.LoadImage(data);

        fileStream.Close();

        loadedTexture.filterMode = FilterMode.Bilinear;

        return loadedTexture;
    }
}

using UnityEngine;

public class ResManager
{
    /// <summary>
    /// The file:// url of the streaming assets folder, ending in "/".
    /// </summary>
    public static string streamingAssetPath
    {
        get { return "file://" + Application.streamingAssetsPath + "/"; }
    }
}

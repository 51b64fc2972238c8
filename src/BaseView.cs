using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Base of the page managers, story and view controllers and pop-ups: on Start it loads the sprites
/// listed in preloadSprites from the streaming assets into the shared loadedSprite cache, keyed by
/// path, then calls PreLoadComplete.
/// </summary>
public class BaseView : MonoBehaviour
{
    public static Dictionary<string, Sprite> loadedSprite = new Dictionary<string, Sprite>();

    /// <summary>
    /// Paths under the streaming assets, e.g. "HUGS1006/Lv1/bg.jpg".
    /// </summary>
    public string[] preloadSprites = new string[0];

    IEnumerator Start()
    {
        foreach (string path in preloadSprites)
        {
            // A path already in the cache is not loaded again.
            if (loadedSprite.ContainsKey(path))
            {
                continue;
            }
            WWW www = new WWW(ResManager.streamingAssetPath + path);
            yield return www;
            Texture2D tex = www.textureNonReadable;
            loadedSprite[path] = Sprite.Create(tex, new Rect(0, 0, tex.width, tex.height), Vector2.one * 0.5f);
            www.Dispose();
        }
        PreLoadComplete();
    }

    protected virtual void PreLoadComplete()
    {
    }

    protected virtual void OnDestroy()
    {
    }
}

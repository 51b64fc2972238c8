using System.Collections.Generic;

/// <summary>
/// Holds what pages share: the preloaded sprites (loadedSprite, from BaseView) and sharedData, values
/// one page hands to the next, e.g. "UnlockedMap" from a finished level to the map.
/// </summary>
public class BasePageManager : BaseView
{
    public static Dictionary<string, object> sharedData = new Dictionary<string, object>();
}

using UnityEngine;

/// <summary>The level6 scene and the prefabs it loads.</summary>
public static class Level6Scene
{
    public static void Create()
    {
    }

    public static void Prefabs()
    {
    }
}

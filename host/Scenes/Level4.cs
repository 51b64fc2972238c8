using UnityEngine;

/// <summary>The level4 scene and the prefabs it loads.</summary>
public static class Level4Scene
{
    public static void Create()
    {
    }

    public static void Prefabs()
    {
    }
}

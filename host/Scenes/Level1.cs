using UnityEngine;

/// <summary>The level1 scene and the prefabs it loads.</summary>
public static class Level1Scene
{
    public static void Create()
    {
    }

    public static void Prefabs()
    {
    }
}

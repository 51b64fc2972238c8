using UnityEngine;

/// <summary>The level2 scene and the prefabs it loads.</summary>
public static class Level2Scene
{
    public static void Create()
    {
    }

    public static void Prefabs()
    {
    }
}

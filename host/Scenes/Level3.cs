using UnityEngine;

/// <summary>The level3 scene and the prefabs it loads.</summary>
public static class Level3Scene
{
    public static void Create()
    {
    }

    public static void Prefabs()
    {
    }
}

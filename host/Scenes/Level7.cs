using UnityEngine;

/// <summary>The level7 scene and the prefabs it loads.</summary>
public static class Level7Scene
{
    public static void Create()
    {
    }

    public static void Prefabs()
    {
    }
}

using UnityEngine;

/// <summary>The level5 scene and the prefabs it loads.</summary>
public static class Level5Scene
{
    public static void Create()
    {
    }

    public static void Prefabs()
    {
    }
}

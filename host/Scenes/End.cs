using UnityEngine;

/// <summary>The EndPage scene and the prefabs it loads.</summary>
public static class EndScene
{
    public static void Create()
    {
    }

    public static void Prefabs()
    {
    }
}

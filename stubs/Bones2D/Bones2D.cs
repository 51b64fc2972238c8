// Stand-in for the Bones2D animation plugin (Bones2D), not the plugin itself: a slot keeps the
// display it shows, an armature the texture given to each of its meshes. Nothing is drawn.
using System.Collections.Generic;
using UnityEngine;

namespace Bones2D
{
    public class Slot : MonoBehaviour
    {
        public int displayIndex;
        public bool manualZ;
    }

    public class Armature : MonoBehaviour
    {
        public readonly Dictionary<string, Texture> frames = new Dictionary<string, Texture>();

        public void ChangeSpriteFrame(string meshName, Texture texture, Material material, bool reset)
        {
            frames[meshName] = texture;
        }
    }
}

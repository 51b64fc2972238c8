// Stand-in for the Particle2DUGUI UI particle plugin, not the plugin itself: it keeps whether it is
// playing. Nothing is drawn.
using UnityEngine;

public class Particle2DUGUI : MonoBehaviour
{
    public bool isPlaying { get; private set; }
    public void Play() { isPlaying = true; }
    public void Stop(bool clear) { isPlaying = false; }
}

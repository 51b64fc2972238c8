using System.Collections;
using UnityEngine;

/// <summary>
/// One input-blocking layer over the screen: Show puts it up from a prefab, Remove takes it away
/// after a delay. A Show while a removal waits keeps the layer up.
/// </summary>
public class BlockLayer : MonoBehaviour
{
    private static BlockLayer m_layer;

    public static void Show(string prefabPath)
    {
        if (m_layer)
        {
            m_layer.StopAllCoroutines();
            return;
        }
        GameObject layer = Instantiate(Resources.Load<GameObject>(prefabPath));
        m_layer = layer.GetComponent<BlockLayer>();
    }

    public static void Remove(float delay = 0)
    {
        if (!m_layer)
        {
            return;
        }
        if (delay > 0)
        {
            m_layer.StartCoroutine(m_layer.RemoveLater(delay));
            return;
        }
        Destroy(m_layer.gameObject);
        m_layer = null;
    }

    IEnumerator RemoveLater(float delay)
    {
        yield return new WaitForSeconds(delay);
        Remove(0);
    }
}

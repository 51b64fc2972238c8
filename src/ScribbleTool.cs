using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

/// <summary>
/// A tool that paints an area as it is dragged over it (the sunscreen on the model): the area is a
/// grid of cells, and each frame of the drag paints the cells within brushRadius of the tool.
/// check.Progress is the share painted; once it reaches completeProgress the complete event fires,
/// once.
/// </summary>
public class ScribbleTool : MonoBehaviour
{
    [Serializable]
    public class ScribbleEvent : UnityEvent<ScribbleTool> { }

    /// <summary>
    /// The share of the area painted, from 0 to 1.
    /// </summary>
    public class PaintCheck
    {
        public bool[,] painted;
        public float Progress;
    }

    public UGUIDrag drager;
    public RectTransform area;
    public int cells = 8;
    public float brushRadius = 0.5f;
    [Range(0.1f, 1)]
    public float completeProgress = 0.95f;
    public PainterCanvas painterCanvas;
    public ScribbleEvent onComplete = new ScribbleEvent();

    [NonSerialized]
    public PaintCheck check = new PaintCheck();
    private bool m_complete;

    void Start()
    {
        check.painted = new bool[cells, cells];
        painterCanvas.canvasAlpha = 0;
        painterCanvas.isInited = true;
    }

    void Update()
    {
        if (m_complete || !drager.isDragging)
        {
            return;
        }
        Vector3 brush = drager.dragTarget.position;
        Vector3 size = Vector3.Scale(area.lossyScale, area.sizeDelta);
        Vector3 corner = area.position - size / 2;
        int count = 0;
        for (int x = 0; x < cells; x++)
        {
            for (int y = 0; y < cells; y++)
            {
                Vector3 cell = corner + new Vector3(size.x * (x + 0.5f) / cells, size.y * (y + 0.5f) / cells, 0);
                Vector3 d = cell - brush;
                if (d.x * d.x + d.y * d.y <= brushRadius * brushRadius)
                {
                    check.painted[x, y] = true;
                }
                if (check.painted[x, y])
                {
                    count++;
                }
            }
        }
        check.Progress = (float)count / (cells * cells);
        painterCanvas.canvasAlpha = check.Progress;
        if (check.Progress >= completeProgress)
        {
            m_complete = true;
            onComplete.Invoke(this);
        }
    }
}

/// <summary>
/// The painted layer over the area: canvasAlpha is the alpha of its image.
/// </summary>
public class PainterCanvas : MonoBehaviour
{
    public Image image;
    public bool isInited;

    public float canvasAlpha
    {
        get { return image.color.a; }
        set
        {
            Color c = image.color;
            c.a = value;
            image.color = c;
        }
    }
}

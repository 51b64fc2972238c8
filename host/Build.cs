using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// What every scene and prefab builder uses: UI objects under a canvas (in pixels, the canvas scaled
/// to world units), world sprites, buttons bound to the method the scene names.
/// </summary>
public static class Build
{
    /// <summary>The screen in UI pixels; a canvas is scaled by 0.01 into world units.</summary>
    public static readonly Vector2 Screen = new Vector2(1334, 750);

    public static T Add<T>(Component c) where T : Component
    {
        return c.gameObject.AddComponent<T>();
    }

    public static GameObject Object(string name, Transform parent = null, float x = 0, float y = 0)
    {
        var go = new GameObject(name);
        go.transform.SetParent(parent, false);
        go.transform.localPosition = new Vector3(x, y, 0);
        return go;
    }

    public static RectTransform Ui(string name, Transform parent, float x = 0, float y = 0, bool active = true)
    {
        var go = new GameObject(name, typeof(RectTransform));
        go.transform.SetParent(parent, false);
        go.transform.localPosition = new Vector3(x, y, 0);
        go.SetActive(active);
        return (RectTransform)go.transform;
    }

    public static T Ui<T>(string name, Transform parent, float x = 0, float y = 0, bool active = true) where T : Component
    {
        return Ui(name, parent, x, y, active).gameObject.AddComponent<T>();
    }

    /// <summary>The scene's canvas, tagged "Canvas", with its "Middle_Anchor" child for pop-ups.</summary>
    public static RectTransform Canvas(string name = "Canvas", int sortingOrder = 0, string tag = "Canvas")
    {
        var canvas = Ui<Canvas>(name, null);
        canvas.sortingOrder = sortingOrder;
        canvas.gameObject.tag = tag;
        canvas.transform.localScale = Vector3.one * 0.01f;
        if (tag == "Canvas") Ui("Middle_Anchor", canvas.transform);
        return (RectTransform)canvas.transform;
    }

    /// <summary>Pop-ups open under Middle_Anchor: it goes last in the canvas, over the scene's UI.</summary>
    public static void PopUpsOnTop()
    {
        var canvas = GameObject.FindGameObjectWithTag("Canvas");
        if (canvas != null) canvas.transform.Find("Middle_Anchor").SetAsLastSibling();
    }

    /// <summary>A graphic over the whole screen: it catches every tap meant for what is under it.</summary>
    public static Image FullScreen(string name, Transform parent, Color color)
    {
        var image = Ui<Image>(name, parent);
        image.color = color;
        ((RectTransform)image.transform).sizeDelta = Screen;
        return image;
    }

    public static Image Image(string name, Transform parent, float x = 0, float y = 0, bool active = true)
    {
        return Ui<Image>(name, parent, x, y, active);
    }

    public static Text Text(string name, Transform parent, float x = 0, float y = 0, bool active = true)
    {
        return Ui<Text>(name, parent, x, y, active);
    }

    /// <summary>An image with a button whose click calls target's method (with arg, when one is given).</summary>
    public static Button Button(string name, Transform parent, UnityEngine.Object target, string method, object arg = null, float x = 0, float y = 0, bool active = true)
    {
        var button = Image(name, parent, x, y, active).gameObject.AddComponent<Button>();
        if (target != null)
        {
            if (arg == null) button.onClick.Bind(target, method);
            else button.onClick.Bind(target, method, arg);
        }
        return button;
    }

    public static SpriteRenderer Sprite(string name, Transform parent, float x = 0, float y = 0, bool active = true)
    {
        var go = Object(name, parent, x, y);
        go.SetActive(active);
        return go.AddComponent<SpriteRenderer>();
    }

    public static T Component<T>(string name, Transform parent, float x = 0, float y = 0, bool active = true) where T : Component
    {
        var go = parent is RectTransform ? Ui(name, parent, x, y).gameObject : Object(name, parent, x, y);
        go.SetActive(active);
        return go.AddComponent<T>();
    }

    /// <summary>A box collider of the given size in the object's own units.</summary>
    public static BoxCollider2D Collider(Component c, float width, float height)
    {
        var box = c.gameObject.AddComponent<BoxCollider2D>();
        box.size = new Vector2(width, height);
        return box;
    }

    /// <summary>
    /// A tool in a tool bar: "name" with UGUIDrag, and its child "Image" (the greyed icon that moves)
    /// with a collider and CollisionTriggerTool, whose hover is bound to target's method.
    /// </summary>
    public static CollisionTriggerTool Tool(string name, Transform bar, float x, float y, bool unlocked, UnityEngine.Object target, string hover, params Collider2D[] targets)
    {
        var root = Ui(name, bar, x, y);
        var drag = root.gameObject.AddComponent<UGUIDrag>();
        var image = Image("Image", root);
        image.color = unlocked ? Color.white : Color.gray;
        drag.dragTarget = image.transform;
        drag.enabled = unlocked;
        Collider(image, 80, 80);
        var tool = image.gameObject.AddComponent<CollisionTriggerTool>();
        tool.drager = drag;
        tool.targets = targets;
        tool.onHover.Bind(target, hover);
        return tool;
    }

    public static T[] Array<T>(Func<int, T> make, int count)
    {
        var items = new T[count];
        for (int i = 0; i < count; i++) items[i] = make(i);
        return items;
    }

    /// <summary>The four particle systems every page manager plays.</summary>
    public static void Particles(GamePageManager page)
    {
        var parent = Object("particles");
        page.quanpingParticle = Component<ParticleSystem>("quanpingParticle", parent.transform);
        page.quanpingsmallParticle = Component<ParticleSystem>("quanpingsmallParticle", parent.transform);
        page.togetherParticle = Component<ParticleSystem>("togetherParticle", parent.transform);
        page.levelfinishParticle = Component<ParticleSystem>("levelfinishParticle", parent.transform);
    }

    /// <summary>A pop-up prefab: its root with the script, a full-screen mask, and the container it animates.</summary>
    public static T PopUp<T>(string name, params string[] preloadSprites) where T : BasePopUp
    {
        var root = Ui(name, null);
        var pop = root.gameObject.AddComponent<T>();
        FullScreen("mask", root, new Color(0, 0, 0, 0.5f));
        pop.container = Ui("container", root);
        pop.preloadSprites = preloadSprites;
        return pop;
    }

    public static RectTransform rectTransform(this Graphic g)
    {
        return (RectTransform)g.transform;
    }
}

using Spine.Unity;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The level2 scene: Julie takes Mr. Davis's stained shirt (the cabinet, the towel, the blanket, the
/// shirt), then cleans it with eight tools in five steps at the sink.
/// </summary>
public static class Level2Scene
{
    public static void Create()
    {
        var page = Build.Object("Level2PageManager").AddComponent<Level2PageManager>();
        page.preloadSprites = new[] { "HUGS1006/Lv2/bg.png", "HUGS1006/Lv2/sinkbg.png" };
        Build.Particles(page);
        var canvas = Build.Canvas();

        // The story: the café with the cabinet on its far side (children 1-4 the opened drawer).
        var story = Build.Object("Level2PageStoryController").AddComponent<Level2PageStoryController>();
        page.storyController = story;
        story.bg = Build.Sprite("bg", null, 3, 0);
        Build.Sprite("cabinet", story.bg.transform, 5, 0);
        Build.Sprite("drawerOpen", story.bg.transform, 5, -1, false);
        Build.Sprite("drawer", story.bg.transform, 5, -1);
        Build.Sprite("drawerInside", story.bg.transform, 5, -1, false);
        Build.Sprite("blanket", story.bg.transform, 5, 1, false);
        story.girl = Build.Component<Animator>("girl", null, -2, -1);
        Build.Add<SkeletonAnimator>(story.girl).slotNames = new[] { "changfu", "towel" };
        var girl = Build.Collider(story.girl, 2, 4);
        story.man = Build.Component<Animator>("man", null, 2, -1);
        var man = Build.Collider(story.man, 2, 4);
        story.slots = Build.Object("slots", story.man.transform).transform;
        Build.Object("arm4", story.slots);
        Build.Object("hand-r-1", story.slots);
        Build.Object("yan_Z", story.slots);
        story.bgMusic2 = Resources.Load<AudioClip>("HUGS1006/Music/Level2");
        story.talkUI = Build.Image("talkUI", canvas, 0, -250, false).rectTransform();
        story.text = Build.Text("text", story.talkUI);
        story.arrow1 = Build.Image("arrow1", story.talkUI, -300, 60, false).rectTransform();
        story.arrow2 = Build.Image("arrow2", story.talkUI, 300, 60, false).rectTransform();
        story.btnSkip = Build.Button("btnSkip", canvas, story, "OnClickSkip", null, 550, -250).transform;

        // The sink: the shirt (model) with its stain and the layers each tool lays on or clears.
        var view = Build.Object("Level2PageViewController").AddComponent<Level2PageViewController>();
        page.viewController = view;
        view.bg = Build.Sprite("sinkbg", null);
        view.model = Build.Object("model", null, 1, 0).transform;
        view.model.gameObject.SetActive(false);
        view.dirty = Build.Sprite("dirty", view.model);
        view.water = Clear(Build.Sprite("water", view.model));
        view.detergent = Clear(Build.Sprite("detergent", view.model));
        view.vinegar = Clear(Build.Sprite("vinegar", view.model));
        view.powder = Clear(Build.Sprite("powder", view.model));
        var stain = Build.Collider(Build.Object("stain", view.model).transform, 2, 2);
        Build.Object("pour", stain.transform, 0, 1.5f);
        var marks = Build.Ui("yes", canvas, 0, 330);
        view.yes = Build.Array(i => (Transform)Build.Image("yes" + i, marks, -200 + i * 100, 0, false).transform, 5);

        // The UI: the cabinet, the three hand-overs, the tool bar (off the left edge), the top buttons.
        var ui = Build.Object("Level2PageUIController").AddComponent<Level2PageUIController>();
        page.uiController = ui;
        ui.cabinetBtn = Build.Button("cabinetBtn", canvas, ui, "OnBtnCabinetbtn", null, 200, 0);
        ui.cabinetBtn.enabled = false;
        Build.Image("HandUITip", ui.cabinetBtn.transform, 0, -50, false);
        ui.ToolTowl1 = HandOver("ToolTowl1", canvas, 0, 0, view, "OnHoverTowel", girl);
        ui.ToolTowl2 = HandOver("ToolTowl2", canvas, -150, -100, view, "OnHoverTowel2", man);
        ui.ToolShirt = HandOver("ToolShirt", canvas, 150, -100, view, "OnHoverShirt", girl);

        var left = Build.Ui("left", canvas, -667, 0);
        ui.firstBar = Build.Ui("firstBar", left, -90, 0);
        Build.Image("barBg", ui.firstBar);
        Rate(Build.Tool("Tool1", ui.firstBar, 0, 200, true, view, "OnHoverTissue", stain), ui, 1);
        var spray = Rate(Build.Tool("Tool2", ui.firstBar, 0, 100, false, view, "OnHoverSpray", stain), ui, 2);
        var sprayWater = Build.Image("spray", spray.transform, 40, 0, false).rectTransform();
        spray.onDragStart.Bind(view, "OnSprayStart", sprayWater);
        spray.onDragEnd.Bind(view, "OnSprayEnd", sprayWater);
        Rate(Build.Tool("Tool3", ui.firstBar, 0, 0, false, view, "OnHoverDetergent", stain), ui, 3).onDragEnd.Bind(view, "StopDetergentSound");
        Hide(Rate(Build.Tool("Tool4", ui.firstBar, 0, 0, true, view, "OnHoverDetergentClean", stain), ui, 4));
        Rate(Build.Tool("Tool5", ui.firstBar, 0, -100, false, view, "OnHoverVinegar", stain), ui, 5).onDragEnd.Bind(view, "StopVinegarSound");
        Hide(Rate(Build.Tool("Tool6", ui.firstBar, 0, -100, true, view, "OnHoverVinegarClean", stain), ui, 6));
        Powder(ui.firstBar, view, stain);
        Hide(Rate(Build.Tool("Tool8", ui.firstBar, 0, -200, true, view, "OnHoverPowderClean", stain), ui, 7));
        ui.process = Build.Ui<Scrollbar>("process", canvas, 0, 280, false);
        ui.btnNext = (RectTransform)Build.Button("btnNext", canvas, ui, "OnClickNext", null, 550, -100, false).transform;
        ui.handTip = Build.Ui("handTip", canvas, 0, 0, false);
        Build.Image("hand", ui.handTip);
        var top = Build.Ui("top", canvas, 0, 375);
        ui.btnMap = Build.Button("btnMap", top, page, "OnClickMap", null, -600, 60).image.rectTransform();
        ui.btnMoregame = Build.Image("btnMoregame", top, -500, 60).rectTransform();
        ui.btnPhoto = Build.Image("btnPhoto", top, 600, 60).rectTransform();
        Build.PopUpsOnTop();
    }

    public static void Prefabs()
    {
    }

    static SpriteRenderer Clear(SpriteRenderer layer)
    {
        layer.color = new Color(1, 1, 1, 0);
        return layer;
    }

    /// <summary>Something handed over in the story: a tool with its "HandUITip", hidden until called.</summary>
    static RectTransform HandOver(string name, Transform canvas, float x, float y, Level2PageViewController view, string hover, Collider2D target)
    {
        var root = (RectTransform)Build.Tool(name, canvas, x, y, true, view, hover, target).transform.parent;
        Build.Image("HandUITip", root, 0, -50, false);
        root.gameObject.SetActive(false);
        return root;
    }

    /// <summary>A cleaning tool whose drag shows its rate in the progress bar.</summary>
    static CollisionTriggerTool Rate(CollisionTriggerTool tool, Level2PageUIController ui, int index)
    {
        tool.onDragStart.Bind(ui, "ToolProcessStart", index);
        return tool;
    }

    /// <summary>A cleaning tool that takes the place of the one before it when that one is done.</summary>
    static void Hide(CollisionTriggerTool tool)
    {
        tool.transform.parent.gameObject.SetActive(false);
    }

    /// <summary>
    /// The powder (Tool7): OnHoverPowder takes the drag from the object the tool is on, so the tool,
    /// its collider and its "PourFlour" are the bar child itself, which moves as a whole.
    /// </summary>
    static void Powder(RectTransform bar, Level2PageViewController view, Collider2D stain)
    {
        var root = Build.Ui("Tool7", bar, 0, -200);
        var drag = root.gameObject.AddComponent<UGUIDrag>();
        drag.dragTarget = root;
        drag.enabled = false;
        Build.Image("Image", root).color = Color.gray;
        Build.Image("PourFlour", root, 0, -50, false);
        Build.Collider(root, 80, 80);
        var tool = root.gameObject.AddComponent<CollisionTriggerTool>();
        tool.drager = drag;
        tool.targets = new[] { stain };
        tool.onHover.Bind(view, "OnHoverPowder");
    }
}

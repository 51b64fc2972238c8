/*
 * Builds the seventh level's beach scene in code and registers three pop-up factories. Create
 * makes the view's model with the back sprite, the story's slots, animators and music, and a gift
 * pop-up embedded inactive in the canvas. The first bar's tools target colliders that Target finds
 * by name inside that gift, so Gift must keep those names. The second bar's paper buttons call the
 * gift, and the third bar holds the cream tool whose painted area hangs under the model. Cream and
 * Gift serve both the scene and the standalone prefabs. In the scene, Gift's parent is the
 * canvas's middle anchor, and in GiftPop it is null.
 */
using Bones2D;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The level7 scene, the beach date: the dialogue, the sunscreen on Mr. Davis's back (third bar), the
/// gift in the scene opened with the first bar's five tools and wrapped with a paper of the second bar,
/// then the photo pop-up. Prefabs: PhotoPop, and GiftPop and SuntanOilPop, which nothing opens.
/// </summary>
public static class Level7Scene
{
    public static void Create()
    {
        var page = Build.Object("Level7PageManager").AddComponent<Level7PageManager>();
        page.preloadSprites = new[] { "HUGS1006/Lv7/bg.jpg", "HUGS1006/Lv7/popbg.png", "HUGS1006/Lv7/back.png" };
        Build.Particles(page);

        var view = Build.Object("Level7PageViewController").AddComponent<Level7PageViewController>();
        page.viewController = view;
        view.bg = Build.Sprite("bg", null);
        // A zero scale hides the model while it stays active; popbg and back are its children.
        view.model = Build.Object("model", null, 0.7f, 0).transform;
        view.model.localScale = Vector3.zero;
        view.popbg = Build.Sprite("popbg", view.model);
        view.back = Build.Sprite("back", view.model);

        var story = Build.Object("Level7PageStoryController").AddComponent<Level7PageStoryController>();
        page.storyController = story;
        // The two Slot components are children of a root-level slots object for the story
        // controller.
        story.slots = Build.Object("slots").transform;
        Build.Component<Slot>("body1", story.slots);
        Build.Component<Slot>("body2", story.slots);
        story.man = Build.Component<Animator>("man", null, -3, -1);
        story.girl = Build.Component<Animator>("girl", null, 3, -1);
        // The second music clip is loaded from Resources at this path.
        story.bgMusic2 = Resources.Load<AudioClip>("HUGS1006/Level7/bgMusic2");

        var canvas = Build.Canvas();
        var middle = canvas.Find("Middle_Anchor");
        var ui = Build.Object("Level7PageUIController").AddComponent<Level7PageUIController>();
        page.uiController = ui;
        ui.table = Build.Image("table", middle, 25, -110, false).rectTransform();
        // This is the same gift GiftPop builds, but parented under the middle anchor and set
        // inactive. The UI controller keeps its RectTransform and music box.
        var gift = Gift(middle);
        gift.gameObject.SetActive(false);
        ui.giftPop = (RectTransform)gift.transform;
        ui.musicBox = gift.musicbox;
        var yes = Build.Ui("yes", canvas, 600, 0);
        // Six ticks, yes0 to yes5, at x 600 with y = 150 - i * 60: 150, 90, 30, -30, -90 and -150.
        view.yes = Build.Array(i => Build.Image("yes" + i, yes, 0, 150 - i * 60, false).transform, 6);

        // The bars hang from the left edge: x 85 is in, -90 and -150 are out.
        var left = Build.Ui("left", canvas, -Build.Screen.x / 2, 0);
        ui.firstBar = Build.Ui("firstBar", left, -90, 0);
        Build.Image("bg", ui.firstBar);
        var c = gift.container;
        // The scissors drop on either ribbon collider, and their cut image starts disabled. These
        // tools call handlers on the gift controller, not on the view.
        var scissors = Build.Tool("Tool1", ui.firstBar, 0, 200, true, gift, "OnHoverScissors", Target(c, "ribboncollider1"), Target(c, "ribboncollider2"));
        Build.Image("cut", scissors.transform).enabled = false;
        Build.Tool("Tool2", ui.firstBar, 0, 100, false, gift, "OnHoverKnife", Target(c, "scratchcollider1"), Target(c, "scratchcollider2"));
        Build.Tool("Tool3", ui.firstBar, 0, 0, false, gift, "OnHoverDoll", Target(c, "dollcollider"));
        Build.Tool("Tool4", ui.firstBar, 0, -100, false, gift, "OnHoverPaper", Target(c, "papercollider"));
        Build.Tool("Tool5", ui.firstBar, 0, -200, false, gift, "OnHoverKey", Target(c, "keycollider"));

        ui.secondBar = Build.Ui("secondBar", left, -150, 0);
        ui.content = Build.Ui("content", ui.secondBar);
        // Paper items run from y 245 down in steps of 70 to -245. Each calls the gift's ChangeShin
        // with i + 1, and has an id suffix from 2 to 16, shop type All for the first four and
        // Full_Decora after.
        view.makeupButton = Build.Array(i =>
        {
            var item = Build.Ui("item" + (i + 1), ui.content, 0, 245 - i * 70);
            Build.Image("select", item, 0, 0, false);
            var button = Build.Button("paper" + (i + 1), item, gift, "ChangeShin", i + 1);
            var icon = button.gameObject.AddComponent<ToolIconButton>();
            icon.id = "Level7_list0_btn" + (i + 1) * 2;
            icon.iapShopType = i < 4 ? IapPopUp.IapShopType.All : IapPopUp.IapShopType.Full_Decora;
            icon.lockIcon = Build.Image("lock", button.transform, 0, 0, false).gameObject;
            return button;
        }, 8);
        Build.Button("btnBack", ui.secondBar, ui, "HideSecondBar", null, 0, -330);

        ui.thirdBar = Build.Ui("thirdBar", left, -150, 0);
        // The cream area hangs under the scene model and measures 3 by 3.6. Its spots, spot1 and
        // spot2, sit at y 0.9 and -0.9, a quarter of 3.6 each way. Finishing calls the view's
        // OnCreamComplete.
        ui.ToolSunScreen = Cream("ToolSunScreen", ui.thirdBar, 0, view.model, new Vector2(3, 3.6f), "spot");
        ui.ToolSunScreen.onComplete.Bind(view, "OnCreamComplete");
        // The trigger tool shares the cream's drag component, so the same drag calls
        // ToolProcessStart with 1 and then ToolProcessEnd.
        var events = Build.Add<CollisionTriggerTool>(ui.ToolSunScreen);
        events.drager = ui.ToolSunScreen.drager;
        events.onDragStart.Bind(ui, "ToolProcessStart", 1);
        events.onDragEnd.Bind(ui, "ToolProcessEnd");

        // The top anchor sits at half of Build.Screen.y, the screen's top edge.
        var top = Build.Ui("top", canvas, 0, Build.Screen.y / 2);
        ui.btnMap = Build.Button("btnMap", top, page, "OnClickMap", null, -600, 100).image.rectTransform();
        ui.btnMoregame = Build.Image("btnMoregame", top, -480, 100).rectTransform();
        ui.btnPhoto = Build.Image("btnPhoto", top, 600, 100).rectTransform();
        ui.process = Build.Ui<Scrollbar>("process", canvas, 0, 320, false);
        ui.btnComplete = (RectTransform)Build.Button("btnComplete", canvas, ui, "OnClickComplete", null, 0, -280, false).transform;
        ui.btnNext = (RectTransform)Build.Button("btnNext", canvas, ui, "OnClickNext", null, 550, -280, false).transform;
        ui.handTip = Build.Image("handTip", canvas, 0, 0, false).rectTransform();

        // Built after the bars and buttons, so as a later canvas child the talk box draws over
        // them.
        story.talkUI = Build.Image("talkUI", canvas, 0, -250, false).rectTransform();
        story.text = Build.Text("text", story.talkUI);
        story.arrow1 = Build.Image("arrow1", story.talkUI, -300, 80).rectTransform();
        story.arrow2 = Build.Image("arrow2", story.talkUI, 300, 80).rectTransform();
        story.btnSkip = Build.Button("btnSkip", story.talkUI, story, "OnClickSkip", null, 550, 0).transform;
    }

    public static void Prefabs()
    {
        Engine.Prefabs["HUGS1006/PhotoPop"] = PhotoPop;
        // Gift(null) leaves the gift at the root instead of under a canvas anchor.
        Engine.Prefabs["HUGS1006/GiftPop"] = () => Gift(null).gameObject;
        Engine.Prefabs["HUGS1006/SuntanOilPop"] = SuntanOilPop;
    }

    /// <summary>The collider of the gift's target of that name.</summary>
    static Collider2D Target(Transform gift, string name)
    {
        // If no child has that name, Find returns null and GetComponent throws.
        return gift.Find(name).GetComponent<Collider2D>();
    }

    /// <summary>
    /// The sunscreen tool (ScribbleTool with its drag) in bar, and the area it paints over model, with
    /// two spots (spot + "1", spot + "2") on its halves: a drag to each paints it all.
    /// </summary>
    static ScribbleTool Cream(string name, Transform bar, float x, Transform model, Vector2 size, string spot)
    {
        // The ScribbleTool and its UGUIDrag sit on one root, and the drag moves the child Image.
        // The paint area is a child of model, so it scales and moves with it.
        var root = Build.Ui(name, bar, x, 0);
        var tool = root.gameObject.AddComponent<ScribbleTool>();
        tool.drager = root.gameObject.AddComponent<UGUIDrag>();
        tool.drager.dragTarget = Build.Image("Image", root).transform;
        tool.brushRadius = 1.7f;
        tool.area = Build.Ui("area", model);
        tool.area.sizeDelta = size;
        var cream = Build.Image("cream", tool.area);
        tool.painterCanvas = Build.Add<PainterCanvas>(cream);
        // The PainterCanvas is told to paint the same cream image it sits on.
        tool.painterCanvas.image = cream;
        // The spots sit a quarter of the height above and below the centre. For the pop-up's 300
        // by 360, that is y 90 and -90.
        Build.Ui(spot + "1", tool.area, 0, size.y / 4);
        Build.Ui(spot + "2", tool.area, 0, -size.y / 4);
        return tool;
    }

    /// <summary>
    /// The gift box: ribbons and slits with their colliders, the cover, the music box (the dancing doll
    /// on it), the doll, the paper, the key, in the scene (under parent) or as the prefab GiftPop.
    /// </summary>
    static GiftController Gift(Transform parent)
    {
        var pop = Build.PopUp<GiftController>("giftPop", "HUGS1006/Lv7/popbg2.png");
        // With false, the local position and scale are kept as built; a null parent makes it a
        // root object.
        pop.transform.SetParent(parent, false);
        var c = pop.container;
        pop.bg = Build.Image("bg", c);
        // The two box halves sit 100 left and right of centre at y -50.
        pop.box1 = Build.Image("box1", c, -100, -50).rectTransform();
        pop.box2 = Build.Image("box2", c, 100, -50).rectTransform();
        // The music box holds musicbox1, musicbox2 60 higher and dollAni 100 higher.
        pop.musicbox = Build.Ui("musicbox", c, 0, -100);
        pop.musicbox1 = Build.Image("musicbox1", pop.musicbox).rectTransform();
        pop.musicbox2 = Build.Image("musicbox2", pop.musicbox, 0, 60).rectTransform();
        pop.dollAni = Build.Ui("dollAni", pop.musicbox, 0, 100, false);
        pop.musicboxshadow = Build.Image("musicboxshadow", c, 0, -160, false).rectTransform();
        pop.cover = Build.Image("cover", c, 0, 80).rectTransform();
        pop.paper = Build.Image("paper", c);
        pop.paper.enabled = false;
        // Later children of the container draw on top, so the ribbons, slits and doll cover the
        // box, cover and paper made before them.
        pop.ribbon1 = Build.Image("ribbon1", c).rectTransform();
        pop.ribbon2 = Build.Image("ribbon2", c, 0, 0, false).rectTransform();
        pop.ribbon3 = Build.Image("ribbon3", c, 0, 0, false).rectTransform();
        pop.scratch1 = Build.Image("scratch1", c, -150, -120, false).rectTransform();
        pop.scratch2 = Build.Image("scratch2", c, 150, 120, false).rectTransform();
        pop.doll = Build.Image("doll", c).rectTransform();
        // Only the doll's Image is disabled, so the RectTransform stays active and placed.
        pop.doll.GetComponent<Image>().enabled = false;
        pop.arrow = Build.Image("arrow", c, 0, 220).rectTransform();
        // Each ribbon collider is 60 by 60 with a point child at its centre. They sit at (-150,
        // 120) and (150, -120).
        Build.Ui("point", Build.Collider(Build.Ui("ribboncollider1", c, -150, 120), 60, 60).transform);
        Build.Ui("point", Build.Collider(Build.Ui("ribboncollider2", c, 150, -120), 60, 60).transform);
        // The slit colliders match the scratch images' positions. Their from and to children lie
        // 40 to either side, an 80-unit horizontal stroke.
        foreach (var slit in new[] { Build.Ui("scratchcollider1", c, -150, -120), Build.Ui("scratchcollider2", c, 150, 120) })
        {
            Build.Collider(slit, 60, 60);
            Build.Ui("from", slit, -40, 0);
            Build.Ui("to", slit, 40, 0);
        }
        Build.Collider(Build.Ui("dollcollider", c), 60, 60);
        Build.Collider(Build.Ui("papercollider", c), 60, 60);
        Build.Collider(Build.Ui("keycollider", c, 250, -50), 60, 60);
        // The key button is made with no target, then bound to OnBtnKey with itself as the
        // argument. Its collider keycollider sits at the same (250, -50).
        var key = Build.Button("btnKey", c, null, null, null, 250, -50);
        key.onClick.Bind(pop, "OnBtnKey", key);
        pop.key1 = Build.Image("key1", key.transform);
        // key2 sits 128 to the right of key1, and both start disabled.
        pop.key2 = Build.Image("key2", key.transform, 128, 0);
        pop.key1.enabled = pop.key2.enabled = false;
        pop.handTip = Build.Image("handTip", c, 250, -100, false).rectTransform();
        pop.btnClose = Build.Button("btnClose", c, pop, "OnBtnClose", null, 500, 300);
        pop.btnComplete = Build.Button("btnComplete", c, pop, "OnComplete", null, 0, -280, false);
        return pop;
    }

    /// <summary>The photo: the drawer (its front the chosen paper), the camera, the photo to drop in.</summary>
    static GameObject PhotoPop()
    {
        var pop = Build.PopUp<PhotoController>("PhotoPop", "HUGS1006/Lv7/popbg.png", "HUGS1006/Lv7/photo.png");
        var c = pop.container;
        pop.bg = Build.Image("bg", c);
        pop.frame = Build.Image("frame", c, 0, 80).rectTransform();
        pop.pic = Build.Image("pic", c, 0, 80);
        pop.shine = Build.Image("shine", c, 0, 80, false).rectTransform();
        pop.btnPhoto = Build.Button("btnPhoto", c, pop, "OnBtnPhoto", null, 0, -100);
        // The drawer at (350, -110) holds its button, the photo and a photo slot 40 higher. The
        // slot's 80 by 80 collider is where toolPhoto is dropped.
        pop.drawer = Build.Ui("drawer", c, 350, -110);
        pop.btnDrawer = Build.Button("btnDrawer", pop.drawer, pop, "OnBtnDrawer");
        pop.photo = Build.Image("photo", pop.drawer, 0, 40, false).rectTransform();
        var slot = Build.Collider(Build.Ui("photoSlot", pop.drawer, 0, 40), 80, 80);
        pop.doll = Build.Ui("doll", c, -200, 0, false);
        pop.toolPhoto = Build.Tool("toolPhoto", c, -350, -150, true, pop, "OnHoverPhoto", slot).drager;
        // The photo's drag component is disabled and its object inactive until the controller
        // enables them.
        pop.toolPhoto.enabled = false;
        pop.toolPhoto.gameObject.SetActive(false);
        pop.handTip1 = Build.Image("handTip1", c, 350, -110, false).rectTransform();
        pop.handTip2 = Build.Image("handTip2", c, -200, -150, false).rectTransform();
        pop.btnClose = Build.Button("btnClose", c, pop, "OnBtnClose", null, 500, 300);
        pop.btnComplete = Build.Button("btnComplete", c, pop, "OnComplete", null, 0, -280, false);
        return pop.gameObject;
    }

    /// <summary>The sunscreen as a pop-up: the back, its own cream tool (oilSpot1, oilSpot2).</summary>
    static GameObject SuntanOilPop()
    {
        var pop = Build.PopUp<SuntanOilController>("SuntanOilPop", "HUGS1006/Lv7/popbg.png", "HUGS1006/Lv7/back.png");
        var c = pop.container;
        pop.bg = Build.Image("bg", c);
        pop.back = Build.Image("back", c, 100, 0);
        // The cream area here is on the pop-up's back image, 300 by 360, with spots at y 90 and
        // -90. Finishing calls the pop-up's OnCreamComplete.
        Cream("toolOil", c, -450, pop.back.transform, new Vector2(300, 360), "oilSpot").onComplete.Bind(pop, "OnCreamComplete");
        pop.handTip = Build.Image("handTip", c, -300, 0, false).rectTransform();
        pop.btnClose = Build.Button("btnClose", c, pop, "OnBtnClose", null, 500, 300);
        pop.btnComplete = Build.Button("btnComplete", c, pop, "OnComplete", null, 0, -280, false);
        return pop.gameObject;
    }
}

/*
 * Builds the fifth level's scene in code: the dialogue characters and talk box, the dressing
 * model, and two tool bars. The story controller gets the three animators and the talk widgets.
 * The view gets the model with an armature, named slots and colliders on the girl for hair, face,
 * body and hand. The first bar's tools drop on those colliders. The second bar holds the category
 * buttons and eight colour buttons that call the view with an index. The tick transforms are
 * gathered from both bars into view.yes, and Prefabs registers nothing.
 */
using Spine.Unity;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The level5 scene: Julie's sister and Julie talk with Mr. Davis, then Julie gets ready for dinner:
/// the comb over her hair, the make-up brush over her face (four categories of eight colours, the
/// last four of each behind the decoration store), the dress, then the bag.
/// </summary>
public static class Level5Scene
{
    /// <summary>
    /// The order here fixes the index each category button passes to OnRefreshButton (0 to 3) and
    /// which tick, yes[1] to yes[4], it carries.
    /// </summary>
    static readonly string[] Categories = { "btnEyeshadow", "btnMascara", "btnBlusher", "btnRouge" };

    public static void Create()
    {
        var page = Build.Object("Level5PageManager").AddComponent<Level5PageManager>();
        page.preloadSprites = new[] { "HUGS1006/Lv5/bg.jpg", "HUGS1006/Lv5/restroom.png" };
        Build.Particles(page);
        var canvas = Build.Canvas();

        var story = Build.Object("Level5PageStoryController").AddComponent<Level5PageStoryController>();
        page.storyController = story;
        story.man = Build.Component<Animator>("man", null, -3, -1);
        story.girl = Build.Component<Animator>("julie", null, 8, -1);
        // The SkeletonAnimator on the dialogue girl is given the single slot name changfu.
        story.girl.gameObject.AddComponent<SkeletonAnimator>().slotNames = new[] { "changfu" };
        story.sister = Build.Component<Animator>("sister", null, 1.6f, -1);
        story.talkUI = Build.Image("talkUI", canvas, 0, -250, false).rectTransform();
        story.text = Build.Text("text", story.talkUI);
        story.arrow1 = Build.Ui("arrow1", story.talkUI, -200, 100);
        story.arrow2 = Build.Ui("arrow2", story.talkUI, 200, 100);
        story.btnSkip = Build.Button("btnSkip", story.talkUI, story, "OnClickSkip", null, 550, 0).transform;

        var view = Build.Object("Level5PageViewController").AddComponent<Level5PageViewController>();
        page.viewController = view;
        view.bg1 = Build.Sprite("bg1", null);
        // The model holds bg2 and the dressing girl, and stays inactive until the view activates
        // it.
        view.model = Build.Object("model").transform;
        view.model.gameObject.SetActive(false);
        view.bg2 = Build.Sprite("bg2", view.model);
        view.girl = Build.Component<Animator>("girl", view.model, 1.5f, 0);
        Build.Add<Bones2D.Armature>(view.girl);
        view.mat = new Material();
        view.slots = Build.Object("slots", view.girl.transform).transform;
        // Slot children are made under slots with these names; the second group is built with the
        // extra false argument.
        foreach (var name in new[] { "hair_hair1", "hair_hair1_1", "hair_1", "changfu", "lip" }) Build.Component<Bones2D.Slot>(name, view.slots);
        foreach (var name in new[] { "bag_u", "eyeshadw", "mascara", "blush" }) Build.Component<Bones2D.Slot>(name, view.slots, 0, 0, false);
        // The dress slot shows nothing until the dress is put on.
        view.slots.Find("changfu").GetComponent<Bones2D.Slot>().displayIndex = -1;
        // Drop areas on the girl: hair 2 by 1 at y 2.8 for the comb, zone 1.2 by 1 at y 2.2 for
        // the brush, body 2 by 3 for the dress, and hand 0.8 by 0.8 at (0.8, -0.5) for the bag.
        var hair = Build.Collider(Build.Object("hair", view.girl.transform, 0, 2.8f).transform, 2, 1);
        var zone = Build.Collider(Build.Object("zone", view.girl.transform, 0, 2.2f).transform, 1.2f, 1);
        // Four points inside the zone: p1 (-0.3, 0.1), p2 (0.3, 0.1), p3 (-0.3, -0.2) and p4 (0.3,
        // -0.2). Even i goes left, and i below 2 goes up.
        for (int i = 0; i < 4; i++) Build.Object("p" + (i + 1), zone.transform, i % 2 == 0 ? -0.3f : 0.3f, i < 2 ? 0.1f : -0.2f);
        var body = Build.Collider(Build.Object("body", view.girl.transform).transform, 2, 3);
        var hand = Build.Collider(Build.Object("hand", view.girl.transform, 0.8f, -0.5f).transform, 0.8f, 0.8f);

        var ui = Build.Object("Level5PageUIController").AddComponent<Level5PageUIController>();
        page.uiController = ui;
        ui.btnMap = Build.Button("btnMap", canvas, page, "OnClickMap", null, -600, 440).image.rectTransform();
        ui.btnMoregame = Build.Image("btnMoregame", canvas, -500, 440).rectTransform();
        ui.btnPhoto = Build.Image("btnPhoto", canvas, 500, 440).rectTransform();
        ui.btnNext = Build.Button("btnNext", canvas, ui, "OnClickNext", null, 550, -300, false).transform as RectTransform;
        ui.process = Build.Component<Scrollbar>("process", canvas, 0, 330, false);

        ui.firstBar = Build.Ui("firstBar", canvas, -90, 0, false);
        Build.Image("bg", ui.firstBar);
        var comb = Build.Tool("Tool1", ui.firstBar, 0, 200, true, view, "OnHoverComb", hair);
        // Dragging the comb calls ToolProcessStart with 1. Releasing it calls both ToolProcessEnd
        // and the view's StopToolSound.
        comb.onDragStart.Bind(ui, "ToolProcessStart", 1);
        comb.onDragEnd.Bind(ui, "ToolProcessEnd");
        comb.onDragEnd.Bind(view, "StopToolSound");
        Build.Tool("Tool2", ui.firstBar, 0, 70, true, view, "OnHoverZone", zone).hoverSound = "Tool/blusher_use";
        // Tool6 and Tool7 share y -60. Tool7's parent starts inactive so it can replace the dress
        // tool later.
        Build.Tool("Tool6", ui.firstBar, 0, -60, true, view, "OnHoverDress", body);
        Build.Tool("Tool7", ui.firstBar, 0, -60, true, view, "OnHoverBag", hand).transform.parent.gameObject.SetActive(false);

        ui.secondBar = Build.Ui("secondBar", canvas, -150, 0);
        // The category buttons sit at x -60, -20, 20 and 60 on y 330, each passing its own index.
        for (int i = 0; i < 4; i++) Build.Button(Categories[i], ui.secondBar, view, "OnRefreshButton", i, -60 + i * 40, 330);
        Build.Button("btnBack", ui.secondBar, ui, "HideSecondBar", null, 60, -330);
        ui.content = Build.Ui("content", ui.secondBar);
        // Items run down from y 280 in steps of 80 to -280. Each colour button passes i + 1 to
        // ChangeShin and gets the id suffix (i + 1) * 2, from 2 to 16. The first four use shop
        // type All, the last four Full_Decora, and each has a hidden lock image.
        view.makeupButton = Build.Array(i =>
        {
            var item = Build.Ui("item" + (i + 1), ui.content, 0, 280 - i * 80);
            Build.Image("select", item, 0, 0, false);
            var button = Build.Button("color" + (i + 1), item, view, "ChangeShin", i + 1);
            var icon = Build.Add<ToolIconButton>(button);
            icon.id = "Level5_list0_btn" + (i + 1) * 2;
            icon.iapShopType = i < 4 ? IapPopUp.IapShopType.All : IapPopUp.IapShopType.Full_Decora;
            icon.lockIcon = Build.Image("lock", button.transform, 0, 0, false).gameObject;
            return button;
        }, 8);

        // Tick layout: 0 on the comb's parent, 1 to 4 on the category buttons, 5 on the bag tool
        // found by name in firstBar.
        var yes = new Transform[6];
        yes[0] = Build.Ui("yes", comb.transform.parent, 30, 30, false);
        for (int i = 0; i < 4; i++) yes[i + 1] = Build.Ui("yes", ui.secondBar.Find(Categories[i]), 15, 15, false);
        yes[5] = Build.Ui("yes", ui.firstBar.Find("Tool7"), 30, 30, false);
        view.yes = yes;
        canvas.Find("Middle_Anchor").SetAsLastSibling();
    }

    public static void Prefabs()
    {
    }
}

using Spine.Unity;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The level1 scene, the morning clean-up: the greeting, then the tool bar on the left (Tool1 the
/// clothes, Tool2 the broom, Tool3 the duster, Tool4 the cloth, Tool5…Tool9 the five coffees, one
/// shown at a time), the targets in the café, then the spill and the lounge. It loads no prefab of
/// its own.
/// </summary>
public static class Level1Scene
{
    public static void Create()
    {
        var page = Build.Object("Level1PageManager").AddComponent<Level1PageManager>();
        page.preloadSprites = new[] { "HUGS1006/Lv1/bg.jpg" };
        Build.Particles(page);
        var story = Build.Object("Level1PageStoryController").AddComponent<Level1PageStoryController>();
        var ui = Build.Object("Level1PageUIController").AddComponent<Level1PageUIController>();
        var view = Build.Object("Level1PageViewController").AddComponent<Level1PageViewController>();
        page.storyController = story;
        page.uiController = ui;
        page.viewController = view;

        // The café, in world units.
        view.bg = Build.Sprite("bg", null);
        story.girl = Build.Component<Animator>("girl", null, -1.5f, -1);
        story.girl.gameObject.AddComponent<SkeletonAnimator>().slotNames = new[] { "dress", "changfu", "coffee" };
        Build.Sprite("tray", story.girl.transform, 0.5f, 0.5f);
        var clothes = Build.Collider(Build.Sprite("clothes", story.girl.transform, 0, 0.5f), 1.5f, 2.5f);
        story.sister = Build.Component<Animator>("sister", null, 1.5f, -1);
        story.man = Build.Component<Animator>("man", null, -9, -1);
        var rubbish = Build.Array(i => Build.Collider(Build.Sprite("rubbish" + (i + 1), null, -1 + 2 * i, -3), 1, 1), 3);
        var stains = Build.Array(i => Build.Collider(Build.Sprite("stain" + (i + 1), null, -3 + 2 * i, i == 1 ? 3 : 2.5f), 1, 1), 3);
        var smear = Build.Collider(Build.Sprite("smear", null, 4, 2), 2, 1.5f);
        var cups = Build.Array(i =>
        {
            var cup = Build.Sprite("coffee" + (i + 1), null, -3 + 1.5f * i, -2);
            cup.enabled = false;
            return Build.Collider(cup, 0.6f, 0.6f);
        }, 5);

        var canvas = Build.Canvas();
        var left = Build.Ui("left", canvas, -667, 0);
        var top = Build.Ui("top", canvas, 0, 375);

        // The tool bar slides in from the left; child 0 is its background.
        ui.firstBar = Build.Ui("firstBar", left, -90, 0);
        Build.Image("barBg", ui.firstBar);
        Build.Tool("Tool1", ui.firstBar, 0, 240, true, view, "OnHoverClothes", clothes);
        var broom = Build.Tool("Tool2", ui.firstBar, 0, 120, false, view, "OnHoverRubbish", rubbish);
        // The broom's picture: child 0 its dragging tip, 1…3 the swept rubbish, 4 the besom with its dust.
        broom.draggingTip = Build.Ui("tip", broom.transform, 0, 60, false);
        for (int i = 1; i <= 3; i++) Build.Image("swept" + i, broom.transform, 0, 0, false);
        var besom = Build.Image("besom", broom.transform, 0, 0, false).transform;
        Build.Component<ParticleSystem>("dust", besom);
        broom.onDragStart.Bind(view, "StartSweep", besom);
        broom.onDragEnd.Bind(view, "EndSweep", besom);
        var duster = Build.Tool("Tool3", ui.firstBar, 0, 0, false, view, "OnHoverDuster", stains);
        duster.onDragStart.Bind(ui, "ToolProcessStart", 1);
        duster.onDragEnd.Bind(ui, "ToolProcessEnd");
        duster.onDragEnd.Bind(view, "StopCleanWater");
        var cloth = Build.Tool("Tool4", ui.firstBar, 0, -120, false, view, "OnHoverBesmirch", smear);
        cloth.onDragStart.Bind(ui, "ToolProcessStart", 2);
        cloth.onDragEnd.Bind(ui, "ToolProcessEnd");
        cloth.onDragEnd.Bind(view, "StopCleanGlassSound");
        // Tool5 waits locked; each served coffee swaps in the next one, already unlocked.
        for (int i = 0; i < 5; i++)
        {
            var coffee = Build.Tool("Tool" + (i + 5), ui.firstBar, 0, -240, i > 0, view, "OnHoverCoffee", cups[i]);
            coffee.drager.gameObject.SetActive(i == 0);
        }
        view.yes = Build.Array(i => Build.Image("yes" + (i + 1), ui.firstBar, 60, 240 - 120 * i, false).transform, 5);

        ui.handTip = Build.Ui("handTip", canvas, 0, 0, false);
        Build.Image("hand", ui.handTip);
        ui.process = Build.Component<Scrollbar>("process", canvas, 0, 330, false);
        ui.btnMap = Build.Button("btnMap", top, page, "OnClickMap", null, -560, 60).image.rectTransform();
        ui.btnMoregame = Build.Image("btnMoregame", top, -440, 160).rectTransform();
        ui.btnPhoto = Build.Image("btnPhoto", top, 560, 160).rectTransform();
        ui.btnNext = Build.Button("btnNext", canvas, ui, "OnClickNext", null, 560, -300, false).transform as RectTransform;

        // The dialogue box: the arrows point at who speaks; Skip goes on to the next line.
        story.talkUI = Build.Image("talkUI", canvas, 0, -250, false).rectTransform();
        story.text = Build.Text("text", story.talkUI);
        story.arrow1 = Build.Image("arrow1", story.talkUI, 150, 80, false).rectTransform();
        story.arrow2 = Build.Image("arrow2", story.talkUI, -150, 80, false).rectTransform();
        story.btnSkip = Build.Button("btnSkip", story.talkUI, story, "OnClickSkip", null, 550, 0).transform;
        story.block = Build.Image("block", canvas);
        story.block.color = new Color(0, 0, 0, 0);
    }

    public static void Prefabs()
    {
    }
}

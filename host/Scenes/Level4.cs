/*
 * Builds the fourth level's coffee-making scene in code and registers its two pop-up factories.
 * Create makes the page manager, then the view controller with the table props, their sprite
 * children and colliders. It then makes the UI controller with the top buttons, a progress
 * scrollbar and a tool bar. Several tools share one bar place and one collider: the later tool of
 * a place starts with its parent inactive, and the view can swap it in when a step is done. The
 * ticks are hung on each place's last tool by name, and the pop-ups are built from Engine.Prefabs
 * only when requested.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The level4 scene, making coffee: the table (cup, coffee maker, kettle, coffee cup), the tool bar
/// Tool1…Tool9 in five places (cup/milk, steam wand, coffee maker/paper/coffee drop, kettle/coffee
/// cup, milk foam), each with its tick; and the steam wand and milk foam pop-ups it opens.
/// </summary>
public static class Level4Scene
{
    public static void Create()
    {
        var page = Build.Object("Level4PageManager").AddComponent<Level4PageManager>();
        page.preloadSprites = new[] { "HUGS1006/Lv1/bg.jpg" };
        Build.Particles(page);

        var view = Build.Object("Level4PageViewController").AddComponent<Level4PageViewController>();
        page.viewController = view;
        var v = view.transform;
        view.bg = Build.Sprite("bg", v);
        // Hidden disables the renderer but keeps the object, so the cup's 2 by 2 collider still
        // works as the drop area for Tool1, Tool2 and Tool3.
        view.cup = Hidden(Build.Sprite("cup", v, -1.5f, -1.5f));
        var cup = Build.Collider(view.cup, 2, 2);
        // milk is a plain parent object at the cup's position with two sprite children, milk0 and
        // milk1. It stays inactive until the view shows it.
        view.milk = Build.Object("milk", v, -1.5f, -1.5f).transform;
        Sprites(view.milk, 2);
        view.milk.gameObject.SetActive(false);
        // The maker's 3 by 3 collider is shared by Tool4, Tool6 and Tool7. The hidden paper child
        // at 1.5 above it has its own 1 by 1 collider for Tool5.
        view.coffeeMaker = Hidden(Build.Sprite("coffeeMaker", v, 2, 0));
        var maker = Build.Collider(view.coffeeMaker, 3, 3);
        Hidden(Build.Sprite("overlay", view.coffeeMaker.transform));
        var paper = Build.Collider(Hidden(Build.Sprite("paper", view.coffeeMaker.transform, 0, 1.5f)), 1, 1);
        view.coffeeDrop = Build.Sprite("coffeeDrop", v, 2, -0.5f, false).transform;
        Sprites(view.coffeeDrop, 2);
        // Sprites runs first, so the kettle's children are kettle0 to kettle2 and then kettleBody,
        // which has children kettleBody0 and kettleBody1.
        view.kettle = Build.Object("kettle", v, 3.5f, 1).transform;
        Sprites(view.kettle, 3);
        Sprites(Build.Sprite("kettleBody", view.kettle).transform, 2);
        view.kettle.gameObject.SetActive(false);
        // The coffee cup's collider is the target of both Tool8 and Tool9. Its Animator is added
        // disabled, and it gets three sprite children, coffeeCup0 to coffeeCup2.
        view.coffeeCup = Hidden(Build.Sprite("coffeeCup", v, 0, -1.5f));
        var coffeeCup = Build.Collider(view.coffeeCup, 2, 2);
        Build.Add<Animator>(view.coffeeCup).enabled = false;
        Sprites(view.coffeeCup.transform, 3);
        view.coffeeComplete = Build.Sprite("coffeeComplete", v, 0, -1.5f, false);
        Sprites(view.coffeeComplete.transform, 1);

        var ui = Build.Object("Level4PageUIController").AddComponent<Level4PageUIController>();
        page.uiController = ui;
        var canvas = Build.Canvas();
        var top = Build.Ui("top", canvas, 0, 375);
        ui.btnMap = Build.Button("btnMap", top, page, "OnClickMap", null, -600, 100).image.rectTransform();
        ui.btnMoregame = Build.Image("btnMoregame", top, -480, 100).rectTransform();
        ui.btnPhoto = Build.Image("btnPhoto", top, 600, 100).rectTransform();
        ui.btnNext = Build.Button("btnNext", canvas, ui, "OnClickNext", null, 550, -280, false).transform as RectTransform;
        ui.process = Build.Component<Scrollbar>("process", canvas, 0, 300, false);

        // The bar slides in to x 85 from the screen's left edge; five places, one above the other.
        ui.firstBar = Build.Ui("firstBar", Build.Ui("left", canvas, -667, 0), -150, 0, false);
        var bar = ui.firstBar;
        // Places by y: 240 holds Tool1 and Tool2, 120 holds Tool3, 0 holds Tool4 to Tool6, -120
        // holds Tool7 and Tool8, and -240 holds Tool9. Every tool made after the first in its
        // place has its parent set inactive.
        Build.Tool("Tool1", bar, 0, 240, true, view, "OnHoverCup", cup);
        Build.Tool("Tool2", bar, 0, 240, true, view, "OnHoverMilk", cup).transform.parent.gameObject.SetActive(false);
        Build.Tool("Tool3", bar, 0, 120, false, view, "OnHoverSteamWand", cup);
        Build.Tool("Tool4", bar, 0, 0, false, view, "OnHoverCoffeeMaker", maker);
        Build.Tool("Tool5", bar, 0, 0, true, view, "OnHoverPaper", paper).transform.parent.gameObject.SetActive(false);
        Build.Tool("Tool6", bar, 0, 0, true, view, "OnHoverCoffeeDrop", maker).transform.parent.gameObject.SetActive(false);
        Build.Tool("Tool7", bar, 0, -120, false, view, "OnHoverKettle", maker);
        Build.Tool("Tool8", bar, 0, -120, true, view, "OnHoverCoffeeCup", coffeeCup).transform.parent.gameObject.SetActive(false);
        Build.Tool("Tool9", bar, 0, -240, false, view, "OnHoverMilkFoam", coffeeCup);
        // Each tick sits on the tool left in its place when the step is done.
        string[] done = { "Tool2", "Tool3", "Tool6", "Tool8", "Tool9" };
        // bar.Find looks each tool up by name among the bar's direct children. For example, i 2
        // puts the third tick on Tool6 at offset (40, -40).
        view.yes = Build.Array(i => Build.Image("yes", bar.Find(done[i]), 40, -40, false).transform, 5);

        // Pop-ups open over the bar.
        canvas.Find("Middle_Anchor").SetAsLastSibling();
    }

    public static void Prefabs()
    {
        Engine.Prefabs["HUGS1006/steamwand"] = SteamWand;
        Engine.Prefabs["HUGS1006/milkfoam"] = MilkFoam;
    }

    /// <summary>The cup goes under the wand, then the switch starts the foaming.</summary>
    static GameObject SteamWand()
    {
        // The paths after the prefab name list the art this pop-up uses.
        var pop = Build.PopUp<SteamWandController>("steamwand", "HUGS1006/comm/popbg2.png", "HUGS1006/Lv4/2/machine.png",
            "HUGS1006/Lv4/2/bottom.png", "HUGS1006/Lv4/2/switchoff.png", "HUGS1006/Lv4/2/switchon.png",
            "HUGS1006/Lv4/2/cup.png", "HUGS1006/Lv4/2/milk.png", "HUGS1006/Lv4/2/milkfoam.png");
        var c = pop.container;
        pop.bg = Build.Image("bg", c);
        pop.machine = Build.Image("machine", c, 0, 100);
        // The Button component is disabled, so clicks do nothing until the controller enables it.
        // switchoff shows at first, and switchon is its hidden sibling.
        pop.btnSwitch = Build.Button("btnSwitch", c, pop, "OnBtnSwitch", null, 200, 150);
        pop.btnSwitch.enabled = false;
        pop.switchoff = Build.Image("switchoff", pop.btnSwitch.transform);
        pop.switchon = Hidden(Build.Image("switchon", pop.btnSwitch.transform));
        pop.handTip = Build.Ui("handTip", c, 250, 100, false);
        // The cup images start hidden, but the 200 by 200 drop collider sits on the hidden cup. It
        // is already in place when the cup tool is dragged.
        pop.cupbottom = Hidden(Build.Image("cupbottom", c, 0, -180));
        pop.cup = Hidden(Build.Image("wandCup", c, 0, -120));
        var place = Build.Collider(pop.cup, 200, 200);
        pop.milk = Hidden(Build.Image("wandMilk", c, 0, -120));
        pop.milkForm = Build.Image("milkForm", c, 0, -80);
        // Alpha 0 keeps the foam image enabled but invisible, so it can be faded in through its
        // colour alone.
        pop.milkForm.color = new Color(1, 1, 1, 0);
        Build.Tool("cupTool", c, -400, -150, true, pop, "OnHoverCup", place);
        pop.btnClose = Build.Button("btnClose", c, pop, "OnBtnClose", null, 450, 280);
        pop.btnComplete = Build.Button("btnComplete", c, pop, "OnComplete", null, 0, -300, false);
        return pop.gameObject;
    }

    /// <summary>The bottle (shown once the pop-up is in) is dragged onto the cup.</summary>
    static GameObject MilkFoam()
    {
        var pop = Build.PopUp<MilkFoamController>("milkfoam", "HUGS1006/comm/popbg2.png", "HUGS1006/Lv4/5/cup.png", "HUGS1006/Lv4/5/0.png");
        var c = pop.container;
        pop.bg = Build.Image("bg", c);
        var cup = Build.Image("foamCup", c, 0, -120);
        pop.cup = cup.transform;
        Build.Add<Animator>(cup).enabled = false;
        // Six layer images, layer0 to layer5, stacked on the cup, plus four bottle parts, part0 to
        // part3, on the bottle below.
        for (int i = 0; i < 6; i++) Build.Image("layer" + i, pop.cup);
        // The tool is renamed bottle after it is built, and its transform becomes pop.bottle.
        var tool = Build.Tool("bottleTool", c, -400, 0, true, pop, "OnHoverCup", Build.Collider(cup, 200, 200));
        tool.name = "bottle";
        pop.bottle = tool.transform;
        for (int i = 0; i < 4; i++) Build.Image("part" + i, pop.bottle);
        pop.bottle.gameObject.SetActive(false);
        pop.btnClose = Build.Button("btnClose", c, pop, "OnBtnClose", null, 450, 280);
        pop.btnComplete = Build.Button("btnComplete", c, pop, "OnComplete", null, 0, -300, false);
        return pop.gameObject;
    }

    /// <summary>
    /// Both Hidden overloads disable and return the same component, so a Build call can be wrapped
    /// inline and still assigned.
    /// </summary>
    static SpriteRenderer Hidden(SpriteRenderer renderer)
    {
        renderer.enabled = false;
        return renderer;
    }

    static Image Hidden(Image image)
    {
        image.enabled = false;
        return image;
    }

    /// <summary>count sprite children (0, 1…) for the art the level loads into them.</summary>
    static void Sprites(Transform parent, int count)
    {
        // Names come from the parent's name plus the index. For example, kettle with 3 gives
        // kettle0, kettle1 and kettle2.
        for (int i = 0; i < count; i++) Build.Sprite(parent.name + i, parent);
    }
}

/*
 * Builds the third level's scene in code and registers the factories for its two pop-ups. Create
 * makes a page manager and hands it the story, UI and view controllers. It then fills them with
 * sprites, colliders and canvas widgets, wiring each button and tool to a handler named as a
 * string on one of those controllers. The view's colliders are made before the tools that target
 * them, so each tool can be given its drop area. Prefabs stores ShirtPop and VestPop under string
 * keys in Engine.Prefabs; those objects are only built when a key is used.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The level3 scene: Mr. Davis's line with Skip, then the tool bar (Tool1 the basket, Tool2 the shirt,
/// Tool3 the trousers, Tool4 the vest, Tool5 the shoes), the model with its old and new clothes, and
/// the old shirt (toolShirt) that goes into the basket. Its prefabs are the shirt and vest pop-ups.
/// </summary>
public static class Level3Scene
{
    public static void Create()
    {
        // The page manager keeps the three controllers assigned just below; preloadSprites names
        // the background art for this level.
        var page = Build.Object("Level3PageManager").AddComponent<Level3PageManager>();
        page.preloadSprites = new[] { "HUGS1006/Lv3/bg.jpg" };
        Build.Particles(page);
        var story = Build.Object("Level3PageStoryController").AddComponent<Level3PageStoryController>();
        var ui = Build.Object("Level3PageUIController").AddComponent<Level3PageUIController>();
        var view = Build.Object("Level3PageViewController").AddComponent<Level3PageViewController>();
        page.storyController = story;
        page.uiController = ui;
        page.viewController = view;

        view.bg = Build.Sprite("bg", null);
        view.basket = Build.Sprite("basket", null, -1.5f, -2);
        // The basket renderer starts disabled, but its 2 by 2 collider is kept in basket so that
        // both Tool1 and the toolShirt drag can target the same area.
        view.basket.enabled = false;
        var basket = Build.Collider(view.basket, 2, 2);
        // The model at x 2.5 starts inactive, and every garment is its child. Activating it shows
        // whichever garments have their renderer enabled, positioned relative to the model.
        view.model = Build.Object("model", null, 2.5f, 0).transform;
        view.model.gameObject.SetActive(false);
        // Old and new versions of a garment share one y (shirt 0.5, tie 0.8, vest 0.4, trousers
        // -1.5, shoes -3), so switching renderers swaps them in place. Only trousers1 and shoes1
        // start visible.
        view.shirt1 = Garment("shirt1", view.model, 0.5f, false);
        view.shirt2 = Garment("shirt2", view.model, 0.5f, false);
        view.tie1 = Garment("tie1", view.model, 0.8f, false);
        view.tie2 = Garment("tie2", view.model, 0.8f, false);
        view.vest = Garment("vest", view.model, 0.4f, false);
        view.trousers1 = Garment("trousers1", view.model, -1.5f, true);
        view.trousers2 = Garment("trousers2", view.model, -1.5f, false);
        view.shoes1 = Garment("shoes1", view.model, -3, true);
        view.shoes2 = Garment("shoes2", view.model, -3, false);
        story.man = Build.Component<Animator>("man", null, -4, -1);

        var canvas = Build.Canvas();
        story.talkUI = Build.Image("talkUI", canvas, 0, -250, false).rectTransform();
        story.text = Build.Text("text", story.talkUI);
        story.btnSkip = Build.Button("btnSkip", story.talkUI, story, "OnClickSkip", null, 550, 0).transform;

        var left = Build.Ui("left", canvas, -667, 0);
        ui.firstBar = Build.Ui("firstBar", left, -150, 0, false);
        Build.Image("bg", ui.firstBar);
        // Each tool names a hover handler on the view and the collider it must be dropped on.
        // Tool2 to Tool5 use colliders on the garment sprites: 1.5 by 1.5, except the shoes at 1.5
        // by 1.
        Build.Tool("Tool1", ui.firstBar, 0, 240, true, view, "OnHoverBasket", basket);
        Build.Tool("Tool2", ui.firstBar, 0, 120, false, view, "OnHoverShirt", Build.Collider(view.shirt1, 1.5f, 1.5f));
        Build.Tool("Tool3", ui.firstBar, 0, 0, false, view, "OnHoverTrousers", Build.Collider(view.trousers1, 1.5f, 1.5f));
        Build.Tool("Tool4", ui.firstBar, 0, -120, false, view, "OnHoverVest", Build.Collider(view.vest, 1.5f, 1.5f));
        Build.Tool("Tool5", ui.firstBar, 0, -240, false, view, "OnHoverShoes", Build.Collider(view.shoes1, 1.5f, 1));
        // GetChild(i + 1) skips the bar's first child, the bg image added before the tools. The
        // five ticks therefore go to the five children after it, i 0 to 4.
        view.yes = Build.Array(i => (Transform)Build.Image("yes", ui.firstBar.GetChild(i + 1), 30, -30, false).transform, 5);

        // A second tool aimed at the same basket collider, with a tie image on it. Its drag
        // component is disabled and its object inactive, so nothing can be dragged until the view
        // turns them on.
        var shirt = Build.Tool("toolShirt", canvas, 0, 0, true, view, "OnHoverBasket2", basket);
        Build.Image("tie", shirt.transform, 0, 30);
        view.toolShirt = shirt.drager.transform;
        shirt.drager.enabled = false;
        view.toolShirt.gameObject.SetActive(false);
        ui.handTip = Build.Image("handTip", canvas, 0, 0, false).rectTransform();

        var top = Build.Ui("top", canvas, 0, 375);
        // btnMap calls the page manager and btnNext calls the UI controller; btnMoregame and
        // btnPhoto are plain images with no click binding here.
        ui.btnMap = Build.Button("btnMap", top, page, "OnClickMap", null, -600, 100).image.rectTransform();
        ui.btnMoregame = Build.Image("btnMoregame", top, -500, 100).rectTransform();
        ui.btnPhoto = Build.Image("btnPhoto", top, 500, 100).rectTransform();
        ui.btnNext = Build.Button("btnNext", canvas, ui, "OnClickNext", null, 560, -280, false).transform as RectTransform;
        // Pop-ups open over the level's UI.
        canvas.Find("Middle_Anchor").SetAsLastSibling();
    }

    /// <summary>
    /// Makes a sprite at x 0 and the given y under the model, with its renderer enabled only when
    /// shown is true. The object itself stays active, so the view can show it later by enabling the
    /// renderer.
    /// </summary>
    static SpriteRenderer Garment(string name, Transform model, float y, bool shown)
    {
        var garment = Build.Sprite(name, model, 0, y);
        garment.enabled = shown;
        return garment;
    }

    /// <summary>
    /// Only stores the factory methods; each pop-up is built when its key is requested.
    /// </summary>
    public static void Prefabs()
    {
        Engine.Prefabs["HUGS1006/ShirtPop"] = ShirtPop;
        Engine.Prefabs["HUGS1006/VestPop"] = VestPop;
    }

    /// <summary>The shirt pop-up: four new shirts (Tool1…Tool4, shown one by one) dropped on the shirt.</summary>
    static GameObject ShirtPop()
    {
        var pop = Build.PopUp<ShirtController>("ShirtPop", "HUGS1006/Lv7/popbg.png", "HUGS1006/Lv3/shirt1.png");
        var c = pop.container;
        pop.bg = Build.Image("bg", c);
        pop.shirt = Build.Image("shirt", c, 150, 0);
        // All four shirt tools share this one 250 by 300 collider on the shirt image.
        var target = Build.Collider(pop.shirt, 250, 300);
        for (int i = 1; i <= 4; i++)
        {
            // The tools stack at x -300 with y = 225 - i * 90, giving 135, 45, -45 and -135 for i
            // 1 to 4. Their drag objects start inactive so the controller can reveal them in turn.
            var tool = Build.Tool("Tool" + i, c, -300, 225 - i * 90, true, pop, "OnHoverShirt", target);
            // The hand tip is a child of the drag object, so it moves along with the dragged
            // shirt.
            Build.Image("HandUITip", tool.drager.transform, 30, -30, false);
            tool.drager.gameObject.SetActive(false);
        }
        pop.btnClose = Build.Button("btnClose", c, pop, "OnBtnClose", null, 350, 250);
        pop.btnComplete = Build.Button("btnComplete", c, pop, "OnComplete", null, 0, -250, false);
        return pop.gameObject;
    }

    /// <summary>The vest pop-up: the vest (toolVest) dropped on the mannequin.</summary>
    static GameObject VestPop()
    {
        var pop = Build.PopUp<VestController>("VestPop", "HUGS1006/Lv7/popbg.png");
        var c = pop.container;
        pop.bg = Build.Image("bg", c);
        var mannequin = Build.Image("mannequin", c, 150, 0);
        pop.vest = Build.Image("vest", c, 150, 30, false);
        // The mannequin's collider is only held by this tool, which reports to the pop-up's
        // OnHoverVest.
        Build.Tool("toolVest", c, -300, 0, true, pop, "OnHoverVest", Build.Collider(mannequin, 250, 300));
        pop.handTip = Build.Image("handTip", c, -270, -30, false).rectTransform();
        pop.btnClose = Build.Button("btnClose", c, pop, "OnBtnClose", null, 350, 250);
        pop.btnComplete = Build.Button("btnComplete", c, pop, "OnComplete", null, 0, -250, false);
        return pop.gameObject;
    }
}

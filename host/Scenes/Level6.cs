/*
 * Builds the sixth level's dinner scene in code and registers three pop-up factories. Create makes
 * the page manager with view, story and UI controllers. The view gets the room sprites and the
 * story gets the two scaled animators, a slots object and the talk widgets. The UI controller gets
 * the dinner animator, the phone button with its images, the watch and the top buttons. Each
 * factory in Prefabs builds its pop-up and wires its buttons by handler name when its key is
 * requested.
 */
using UnityEngine;

/// <summary>
/// The level6 scene, dinner and the phone: the girl and the man at the table, the talk box with
/// Skip, the phone that rings, the watch of the timing game and the top buttons; and the prefabs it
/// loads: the two-page guide, the phone with its ten messages, and the ringing phone pop-up.
/// </summary>
public static class Level6Scene
{
    public static void Create()
    {
        var page = Build.Object("Level6PageManager").AddComponent<Level6PageManager>();
        // The four preloaded images match the bg, table, chair and deco sprites below.
        page.preloadSprites = new[] { "HUGS1006/Lv6/bg.jpg", "HUGS1006/Lv6/table.png", "HUGS1006/Lv6/chair.png", "HUGS1006/Lv6/deco.png" };
        Build.Particles(page);

        var view = Build.Object("Level6PageViewController").AddComponent<Level6PageViewController>();
        page.viewController = view;
        view.bg = Build.Sprite("bg", null);
        view.table = Build.Sprite("table", null, 0, -2);
        view.chair = Build.Sprite("chair", null, 2, -2);
        view.deco = Build.Sprite("deco", null, -4, 1);

        var story = Build.Object("Level6PageStoryController").AddComponent<Level6PageStoryController>();
        page.storyController = story;
        story.girl = Build.Component<Animator>("girl", null, -2, -1);
        story.girl.transform.localScale = Vector3.one * 1.05f;
        story.man = Build.Component<Animator>("man", null, 2, -1);
        story.man.transform.localScale = Vector3.one * 1.1f;
        story.slots = Build.Object("slots", story.girl.transform).transform;

        var ui = Build.Object("Level6PageUIController").AddComponent<Level6PageUIController>();
        page.uiController = ui;
        // The dinner animator starts at a tenth of its size.
        ui.dinner = Build.Component<Animator>("dinner", null, 0, 1);
        ui.dinner.transform.localScale = Vector3.one * 0.1f;

        var canvas = Build.Canvas();
        story.talkUI = Build.Image("talkUI", canvas, 0, -250, false).rectTransform();
        story.text = Build.Text("text", story.talkUI);
        story.arrow1 = Build.Image("arrow1", story.talkUI, 300, 100, false).rectTransform();
        story.arrow2 = Build.Image("arrow2", story.talkUI, -300, 100, false).rectTransform();
        // Skip is a child of the canvas rather than of the talk box.
        story.btnSkip = Build.Button("btnSkip", canvas, story, "OnClickSkip", null, 550, -250).transform;

        ui.btnPhone = Build.Button("btnPhone", canvas, ui, "OnClickPhone", null, 450, -50);
        // The phone's Button component starts disabled, so tapping does nothing until the UI
        // controller enables it. phone1, phone2 and ring are its children.
        ui.btnPhone.enabled = false;
        ui.phone1 = Build.Image("phone1", ui.btnPhone.transform).rectTransform();
        ui.phone2 = Build.Image("phone2", ui.btnPhone.transform, 0, 0, false).rectTransform();
        ui.ring = Build.Image("ring", ui.btnPhone.transform, 0, 0, false).rectTransform();
        ui.watch = Build.Ui("watch", canvas, -350, 100);
        // The watch gets a UI particle component; nowatch sits at the same (-350, 100).
        Build.Add<Particle2DUGUI>(ui.watch);
        ui.nowatch = Build.Image("nowatch", canvas, -350, 100, false).rectTransform();
        ui.btnMap = Build.Button("btnMap", canvas, page, "OnClickMap", null, -600, 450).image.rectTransform();
        ui.btnMoregame = Build.Image("btnMoregame", canvas, -500, 450).rectTransform();
        ui.btnPhoto = Build.Image("btnPhoto", canvas, 600, 450).rectTransform();
        ui.btnNext = Build.Button("btnNext", canvas, ui, "OnClickNext", null, 550, -330, false).image.rectTransform();

        // Pop-ups open over the talk box and the phone.
        canvas.Find("Middle_Anchor").SetAsLastSibling();
    }

    public static void Prefabs()
    {
        Engine.Prefabs["HUGS1006/GuidePopUp"] = Guide;
        Engine.Prefabs["HUGS1006/PhonePopUp"] = Phone;
        Engine.Prefabs["HUGS1006/PhonePop"] = RingingPhone;
    }

    static GameObject Guide()
    {
        var pop = Build.PopUp<GuidePopUp>("GuidePopUp", "HUGS1006/Lv7/popbg.png", "HUGS1006/Lv6/text1.png", "HUGS1006/Lv6/text2.png");
        pop.bg = Build.Image("bg", pop.container);
        pop.text1 = Build.Image("text1", pop.container, 0, 50);
        // Both guide texts sit at (0, 50), and the Next and Close buttons call the pop-up's
        // handlers.
        pop.text2 = Build.Image("text2", pop.container, 0, 50, false);
        Build.Button("Next", pop.container, pop, "OnClickNext", null, 200, -200);
        Build.Button("Close", pop.container, pop, "OnClickClose", null, 300, 250);
        return pop.gameObject;
    }

    /// <summary>The phone: child N of message is message N (0 is the top of the list).</summary>
    static GameObject Phone()
    {
        var pop = Build.PopUp<PhonePopUp>("PhonePopUp", "HUGS1006/Lv6/phone.png");
        pop.bg = Build.Image("bg", pop.container);
        pop.message = Build.Ui("message", pop.container);
        // With i <= 10 this makes eleven images, named 0 to 10, each 120 below the last, from y 0
        // down to -1200.
        for (int i = 0; i <= 10; i++) Build.Image(i.ToString(), pop.message, 0, -120 * i);
        pop.btnNext = Build.Button("btnNext", pop.container, pop, "OnClickNext", null, 0, -300, false);
        // The hand tip is a child of btnNext, so it follows that button.
        pop.handTip = Build.Image("handTip", pop.btnNext.transform, 40, -40, false).rectTransform();
        return pop.gameObject;
    }

    /// <summary>PhoneController's pop-up: the phone that rings until tapped.</summary>
    static GameObject RingingPhone()
    {
        // No art paths are passed. Tapping phone2 calls both OnBtnPhone and HideHandTip.
        var pop = Build.PopUp<PhoneController>("PhonePop");
        pop.phone1 = Build.Image("phone1", pop.container).rectTransform();
        pop.phone2 = Build.Button("phone2", pop.container, pop, "OnBtnPhone", null, 0, 0, false);
        pop.phone2.onClick.Bind(pop, "HideHandTip");
        pop.signal = Build.Image("signal", pop.container, 0, 0, false).rectTransform();
        pop.handTip = Build.Image("handTip", pop.container, 60, -60).rectTransform();
        return pop.gameObject;
    }
}

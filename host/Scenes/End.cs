using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The EndPage scene: the street seen from the car (its parts under "end", scaled so its local
/// positions are in pixels, as the page's pan and drive are), the black layer and the two teaser
/// lines; and the prefabs nothing in the game opens: the ending teaser (Loading2) and the tip alert.
/// </summary>
public static class EndScene
{
    public static void Create()
    {
        var page = Build.Object("EndPageManager").AddComponent<EndPageManager>();
        page.preloadSprites = new[] { "HUGS1006/end/bg.png", "HUGS1006/end/car1.png", "HUGS1006/end/car2.png", "HUGS1006/end/line.png",
            "HUGS1006/end/road.png", "HUGS1006/end/innerbg.png", "HUGS1006/end/window.png" };
        var end = Build.Object("end");
        end.transform.localScale = Vector3.one * 0.01f;
        page.bg = Build.Sprite("bg", end.transform);
        var bg = page.bg.transform;
        page.innerbg = Build.Sprite("innerbg", bg, 450, -91);
        page.road = Build.Sprite("road", bg, 0, -250);
        page.line = Build.Sprite("line", bg, 0, -250);
        page.car1 = Build.Sprite("car1", bg, -200, -200);
        page.car2 = Build.Sprite("car2", bg, -200, -200, false);
        page.window = Build.Sprite("window", bg, 450, -91);
        page.girl = Build.Component<Animator>("girl", bg, 350, -100);
        page.man = Build.Component<Animator>("man", bg, 650, -100);

        var canvas = Build.Canvas();
        page.blackLayer = Build.FullScreen("blackLayer", canvas, Color.clear);
        page.text1 = Build.Text("text1", canvas, 0, 60);
        page.text2 = Build.Text("text2", canvas, 0, -60);
    }

    public static void Prefabs()
    {
        Engine.Prefabs["HUGS1006/Loading2"] = Loading2;
        Engine.Prefabs["GameTipAlertPop"] = GameTipAlert;
    }

    static GameObject Loading2()
    {
        var canvas = Build.Canvas("Loading2", 100, "Untagged");
        var loading = Build.Add<Loading2>(canvas);
        loading.group = Build.Add<CanvasGroup>(canvas);
        loading.group.alpha = 0;
        Build.FullScreen("bg", canvas, Color.black);
        loading.title = Build.Text("title", canvas, 0, 250);
        loading.text1 = Build.Text("text1", canvas, 0, 0);
        loading.text2 = Build.Text("text2", canvas, 0, -100);
        loading.text3 = Build.Text("text3", canvas, 0, -150);
        loading.text4 = Build.Text("text4", canvas, 0, -200);
        return canvas.gameObject;
    }

    static GameObject GameTipAlert()
    {
        var root = Build.Ui("GameTipAlertPop", null);
        var alert = root.gameObject.AddComponent<GameTipPopUpController>();
        alert.mask = Build.FullScreen("mask", root, Color.black);
        alert.container = Build.Ui("container", root);
        alert.word = Build.Text("word", alert.container, 0, 50);
        Build.Button("btnClose", alert.container, alert, "OnClickClose", null, 0, -100);
        return root.gameObject;
    }
}

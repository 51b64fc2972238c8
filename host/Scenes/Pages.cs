/*
 * Builds each scene's objects in code: every Create makes a page manager object, fills its public
 * fields with the sprites, images, buttons and ids it needs, and lays the UI out under a canvas.
 * Buttons get the page or map controller and a handler name, and Home and Map call
 * Build.PopUpsOnTop only after all their canvas children exist. On the map, the waypoints must be
 * created before the level buttons, which read their positions by child index.
 */
using DG.Tweening;
using Spine.Unity;
using UnityEngine;
using UnityEngine.UI;

/// <summary>The launch page: the store ids of each platform, then on to Home.</summary>
public static class LaunchScene
{
    public static void Create()
    {
        var canvas = Build.Canvas();
        var page = Build.Object("LaunchPageManager").AddComponent<LaunchPageManager>();
        // The launch image is the only UI here; the rest of the page is its twelve store ids.
        page.launch = Build.Image("launch", canvas).transform;
        // Each of the three platforms gets four ids of the form platform.product, one each for
        // full version, all content, all levels and no ads.
        page.ios_full_version = "ios.full_version";
        page.ios_all_content = "ios.all_content";
        page.ios_all_level = "ios.all_level";
        page.ios_no_ads = "ios.no_ads";
        page.gp_full_version = "gp.full_version";
        page.gp_all_content = "gp.all_content";
        page.gp_all_level = "gp.all_level";
        page.gp_no_ads = "gp.no_ads";
        page.amazon_full_version = "amazon.full_version";
        page.amazon_all_content = "amazon.all_content";
        page.amazon_all_level = "amazon.all_level";
        page.amazon_no_ads = "amazon.no_ads";
    }
}

/// <summary>The home page: the café, the man walking in, the logo, play, rate us, privacy.</summary>
public static class HomeScene
{
    public const string PrivacyUrl = "https://example.com/privacy";

    public static void Create()
    {
        var page = Build.Object("HomePageManager").AddComponent<HomePageManager>();
        // These paths go to BaseView's preload, so they must match files under the streaming
        // assets.
        page.preloadSprites = new[] { "HUGS1006/home/bg1.png", "HUGS1006/home/bg2.png", "HUGS1006/home/window.png", "HUGS1006/home/boy.png", "HUGS1006/home/girl.png" };
        Build.Particles(page);
        page.bg = Build.Sprite("bg", null);
        page.bg2 = Build.Sprite("bg2", null);
        page.window = Build.Sprite("window", null, 3, 1);
        page.boy = Build.Sprite("boy", null, -2, -1);
        page.girl = Build.Sprite("girl", null, 0, -1);
        // The man is a Spine skeleton placed at offset (-8, -1), left of the boy at -2.
        page.man = Build.Component<SkeletonAnimation>("man", null, -8, -1);
        page.privacyUrl = PrivacyUrl;

        var canvas = Build.Canvas();
        var logo = Build.Image("logo", canvas, 0, 200, false);
        page.logoAnimator = logo.gameObject.AddComponent<Animator>();
        logo.gameObject.AddComponent<LogoController>();
        var play = Build.Button("btnPlay", canvas, page, "OnClickPlay", null, 0, -200);
        page.btnPlay = play.image;
        Build.Component<Particle2DUGUI>("particle", play.transform);
        page.btnStore = Build.Button("btnStore", canvas, page, "OnClickStore", null, -550, 300).image.rectTransform();
        page.btnRateus = Build.Button("btnRateus", canvas, page, "OnClickRateus", null, 550, 300).transform as RectTransform;
        Build.Button("btnPrivacy", canvas, page, "OnClickPrivacy", null, 550, -320);
        // Called last so that pop-ups go above every button created before it.
        Build.PopUpsOnTop();
    }
}

/// <summary>The loading page: it hands the scene in UnlockManager.loadingScenes to Loading3.</summary>
public static class LoadingScene
{
    public static void Create()
    {
        // A bare canvas plus the manager; the loading page builds nothing else.
        Build.Canvas();
        Build.Object("LoadingPageManager").AddComponent<LoadingPageManager>();
    }
}

/// <summary>The intro story: Julie's three lines with Skip, then the map.</summary>
public static class StoryScene
{
    public static void Create()
    {
        var page = Build.Object("StoryPageManager").AddComponent<StoryPageManager>();
        page.preloadSprites = new[] { "HUGS1006/Lv1/bg.jpg" };
        Build.Particles(page);
        page.bg = Build.Sprite("bg", null);
        page.girl = Build.Component<Animator>("girl", null, 0, -1);
        var canvas = Build.Canvas();
        page.talkUI = Build.Image("talkUI", canvas, 0, -250, false).transform as RectTransform;
        // The text is parented to talkUI, so talkUI must exist first.
        page.text = Build.Text("text", page.talkUI);
        page.btnSkip = Build.Button("btnSkip", canvas, page, "OnClickSkip", null, 550, -250, false).transform;
    }
}

/// <summary>
/// The map: seven level buttons along a path of 11 waypoints (level N at waypoint 0, 4, 5, 6, 7, 9,
/// 10), the walking icon, the plane to level 7, the sound toggle.
/// </summary>
public static class MapScene
{
    /// <summary>
    /// Indices into the 11 waypoints, one per level; every entry must stay below 11.
    /// </summary>
    static readonly int[] LevelWaypoint = { 0, 4, 5, 6, 7, 9, 10 };

    public static void Create()
    {
        var page = Build.Object("MapPageManager").AddComponent<MapPageManager>();
        page.preloadSprites = new[] { "HUGS1006/map/map.jpg" };
        Build.Particles(page);
        var ui = Build.Object("MapUIController").AddComponent<MapUIController>();
        page.uiController = ui;
        ui.bg = Build.Sprite("bg", null);

        var canvas = Build.Canvas();
        ui.container = Build.Ui("container", canvas);
        ui.pos = Build.Ui("pos", ui.container);
        // Waypoint i sits at x = -500 + 100i, alternating y -100 and 100; waypoint 0 is (-500,
        // -100), waypoint 4 is (-100, -100) and waypoint 10 is (500, -100).
        for (int i = 0; i < 11; i++) Build.Ui("pos" + i, ui.pos, -500 + i * 100, i % 2 == 0 ? -100 : 100);
        ui.lv = Build.Array(i =>
        {
            // GetChild relies on pos0 to pos10 being the children of pos in creation order; level
            // 2 (i = 1) takes waypoint 4 at (-100, -100) and its button goes 60 higher, at (-100,
            // -40).
            var p = ui.pos.GetChild(LevelWaypoint[i]).localPosition;
            // The button hands i to OnClickLevel, so lv1 sends 0 and lv7 sends 6.
            var button = Build.Button("lv" + (i + 1), ui.container, ui, "OnClickLevel", i, p.x, p.y + 60);
            // Every level button starts disabled and gray, with a hidden "current" marker above
            // it.
            button.enabled = false;
            button.image.color = Color.gray;
            Build.Image("current", button.transform, 0, 50, false);
            return button.image;
        }, 7);
        ui.icon = Build.Ui("icon", ui.container);
        for (int i = 0; i < 3; i++) Build.Image("icon" + i, ui.icon);
        ui.aircraft = Build.Ui("aircraft", ui.container, 300, -200);
        ui.propeller = Build.Component<DOTweenAnimation>("propeller", ui.aircraft);
        // The propeller's tween ends at a full 360-degree turn around z, taking 0.2 seconds.
        ui.propeller.endValue = new Vector3(0, 0, 360);
        ui.propeller.duration = 0.2f;
        ui.btnSound = Build.Image("btnSound", canvas, 600, 400).gameObject.AddComponent<Toggle>();
        ui.btnHome = Build.Button("btnHome", canvas, page, "OnClickHome", null, -600, 400).image.rectTransform();
        ui.btnMoregame = Build.Image("btnMoregame", canvas, -500, 400).rectTransform();
        ui.btnStore = Build.Button("btnStore", canvas, page, "OnClickStore", null, -750, -300).image.rectTransform();
        Build.PopUpsOnTop();
    }
}

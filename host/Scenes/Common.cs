/*
 * Registers the factories for the prefabs that several pages load, each under the resource path
 * the pages ask for; each call of a factory builds a new object tree. The overlays are canvases
 * with the "Untagged" tag, so Build.Canvas gives them no Middle_Anchor and PopUpsOnTop never picks
 * them. Their sorting orders stack them above a scene canvas at 0: the block layer at 90, the
 * black layer at 95 and the loading overlays at 100. The three stores are a single builder that
 * takes the shop type as its argument.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The prefabs several pages load: the loading overlays, the black layer, the input block layers,
/// the stores, the rate-us pop-up and the quit confirmation.
/// </summary>
public static class CommonPrefabs
{
    public static void Register()
    {
        Engine.Prefabs["HUGS1006/GlobalLoading"] = GlobalLoading;
        Engine.Prefabs["HUGS1006/Black"] = Black;
        Engine.Prefabs["HUGS1006/Loading3"] = Loading3;
        // The same factory serves both keys, so either path gives an identical block layer.
        Engine.Prefabs["HUGS1006/BlockLayer2"] = BlockLayer;
        Engine.Prefabs["BlockLayer"] = BlockLayer;
        // Each lambda captures its shop type, so a store that is built later still gets the right
        // variant.
        Engine.Prefabs["HUGS1006/IapPopUp"] = () => Store(IapPopUp.IapShopType.All);
        Engine.Prefabs["HUGS1006/IapPopUp_Level"] = () => Store(IapPopUp.IapShopType.Full_Level);
        Engine.Prefabs["HUGS1006/IapPopUp_Decora"] = () => Store(IapPopUp.IapShopType.Full_Decora);
        Engine.Prefabs["HUGS1006/RateUsPopUp"] = RateUs;
        Engine.Prefabs["ConfirmAlertPop"] = ConfirmAlert;
    }

    static GameObject GlobalLoading()
    {
        var canvas = Build.Canvas("GlobalLoading", 100, "Untagged");
        var loading = Build.Add<GlobalLoading>(canvas);
        loading.mask = Build.FullScreen("mask", canvas, Color.black);
        return canvas.gameObject;
    }

    static GameObject Black()
    {
        var canvas = Build.Canvas("Black", 95, "Untagged");
        var black = Build.Add<GlobalBlackPopUp>(canvas);
        black.img = Build.FullScreen("img", canvas, Color.black);
        black.loadingSprite = Resources.Load<Sprite>("HUGS1006/comm/loading");
        return canvas.gameObject;
    }

    static GameObject Loading3()
    {
        var canvas = Build.Canvas("Loading3", 100, "Untagged");
        var loading = Build.Add<Loading3>(canvas);
        loading.group = Build.Add<CanvasGroup>(canvas);
        loading.bg = Build.FullScreen("bg", canvas, Color.white);
        return canvas.gameObject;
    }

    static GameObject BlockLayer()
    {
        var canvas = Build.Canvas("BlockLayer", 90, "Untagged");
        Build.Add<BlockLayer>(canvas);
        // Color.clear keeps the full-screen graphic invisible while it still covers the whole
        // screen.
        Build.FullScreen("block", canvas, Color.clear);
        return canvas.gameObject;
    }

    static GameObject Store(IapPopUp.IapShopType type)
    {
        // Full_Level and Full_Decora both count as mini; in that case every sprite after the first
        // two comes from the ministore folder.
        bool mini = type != IapPopUp.IapShopType.All;
        string folder = mini ? "HUGS1006/comm/ministore/" : "HUGS1006/comm/store/";
        // The last two sprite paths follow the same mini test as the bottom buttons: BtnStore and
        // BtnVideo for a mini store, BtnNoads and BtnRestore for the full one.
        var pop = Build.PopUp<IapPopUp>("IapPopUp", "HUGS1006/comm/store/StoreStar.png", "HUGS1006/comm/store/BtnClose.png",
            folder + "StoreBg.png", folder + "StoreTitle.png", folder + "Store499.png", folder + "StoreDiscount.png",
            folder + "BtnFullversion.png", folder + "BtnLevels.png", folder + "BtnDecoration.png",
            folder + (mini ? "BtnStore.png" : "BtnNoads.png"), folder + (mini ? "BtnVideo.png" : "BtnRestore.png"));
        pop.shopType = type;
        var c = pop.container;
        pop.bg = Build.Image("bg", c);
        pop.title = Build.Image("title", c, 0, 250);
        pop.star = Build.Image("star", c, 0, 200);
        pop.store499 = Build.Image("store499", c, -200, 100);
        pop.discount = Build.Image("discount", c, -100, 100);
        // The buttons are bound by method name, so these strings have to match the method names on
        // IapPopUp.
        pop.btnFullVersion = Build.Button("btnFullVersion", c, pop, "OnClickGetFullVersion", null, -200, 0);
        pop.btnAllLevel = Build.Button("btnAllLevel", c, pop, "OnClickGetAllLevel", null, 0, 0);
        pop.btnDecoration = Build.Button("btnDecoration", c, pop, "OnClickGetAllContent", null, 200, 0);
        // Only one pair of bottom-button fields is set: a mini store leaves btnNoAds and
        // btnRestore unassigned, and the full store leaves btnVideo and btnStore unassigned.
        if (mini)
        {
            pop.btnVideo = Build.Button("btnVideo", c, pop, "OnClickVideo", null, -100, -150);
            pop.btnStore = Build.Button("btnStore", c, pop, "OnClickStore", null, 100, -150);
        }
        else
        {
            pop.btnNoAds = Build.Button("btnNoAds", c, pop, "OnClickGetNoAds", null, -100, -150);
            pop.btnRestore = Build.Button("btnRestore", c, pop, "OnClickRestore", null, 100, -150);
        }
        pop.btnClose = Build.Button("btnClose", c, pop, "Close", null, 300, 250);
        return pop.transform.gameObject;
    }

    static GameObject RateUs()
    {
        var pop = Build.PopUp<RateUsPopUp>("RateUsPopUp");
        Build.Text("word", pop.container, 0, 100).text = "Do you enjoy the game? Rate us!";
        // Neither button is kept in a field; the rate-us pop-up reaches them only through the
        // bound click methods.
        Build.Button("btnRate", pop.container, pop, "OnClickRate", null, 0, -100);
        Build.Button("btnClose", pop.container, pop, "OnClickClose", null, 250, 150);
        return pop.gameObject;
    }

    static GameObject ConfirmAlert()
    {
        // This alert is built by hand rather than through Build.PopUp, so its mask is opaque black
        // instead of half-transparent, and no preload sprites are set.
        var root = Build.Ui("ConfirmAlertPop", null);
        var alert = root.gameObject.AddComponent<ConfirmPopUpController>();
        alert.mask = Build.FullScreen("mask", root, Color.black);
        alert.container = Build.Ui("container", root);
        alert.word = Build.Text("word", alert.container, 0, 100);
        Build.Button("btnYes", alert.container, alert, "OnClickYes", null, -150, -100);
        Build.Button("btnNo", alert.container, alert, "OnClickNo", null, 150, -100);
        return root.gameObject;
    }
}

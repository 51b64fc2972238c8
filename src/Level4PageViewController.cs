/*
 * Runs the drag-and-drop steps of a level. Each public OnHover method receives a
 * CollisionTriggerTool, locks it, shows a block layer and tweens the dragged image onto a scene
 * target with DOTween, then reveals the target's sprites and plays particles and sounds. It then
 * subscribes a matching Tool...Back handler to the drager's OnTweenOverAction and calls
 * BackPosition. That handler unsubscribes itself, removes the block layer and advances by swapping
 * toolbar tools, setting a STEP flag and unlocking the next tool, or opening a steam wand or milk
 * foam view. Stage sprites come from streaming assets through the LoadSprite coroutine.
 */
using DG.Tweening;
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shares Level4PageManager.Instance with the rest of the level: its particles, STEP flags,
/// viewController and uiController's firstBar are read and written here.
/// </summary>
public class Level4PageViewController : BaseView
{
    [Space]
    public SpriteRenderer bg;

    [Space]
    public SpriteRenderer cup;
    [Space]
    public SpriteRenderer coffeeMaker;
    [Space]
    public SpriteRenderer coffeeCup;
    [Space]
    public SpriteRenderer coffeeComplete;

    /// <summary>
    /// Children 0 and 1 receive milk_1 and milk_2 from LoadMilk; the object is activated when the
    /// milk tool lands.
    /// </summary>
    public Transform milk;
    public Transform coffeeDrop;
    /// <summary>
    /// Children 0 to 2 hold the coffee frames, and child 3 holds the kettle sprite with two water
    /// children; OnHoverKettle aims the tool at child 3.
    /// </summary>
    public Transform kettle;
    /// <summary>
    /// Indexed by step: element 0 is shown for STEP_1, element 2 for STEP_3 and element 3 for
    /// STEP_4, reached through the manager's viewController.
    /// </summary>
    public Transform[] yes;


    /// <summary>
    /// Reads the background from BasePageManager.loadedSprite by its asset path, so that sprite
    /// must already be loaded under exactly this key.
    /// </summary>
    public void Init()
    {
        bg.sprite = BasePageManager.loadedSprite["HUGS1006/Lv1/bg.jpg"];
    }

    public void ShowLisa()
    {
        
    }

    public void OnHoverCup(CollisionTriggerTool tool)
    {        
        // The trigger and dragging stay off while the tool flies to the target, so a second hover
        // cannot start another tween chain; both are switched back on just before BackPosition.
        tool.enabled = false;
        tool.SetDragEnable(false);
        // The block layer stays up through the return tween and is removed only in ToolCupBack.
        BlockLayer.Show("HUGS1006/BlockLayer2");
        tool.drager.dragTarget.DOMove(cup.transform.position, 0.4f).OnComplete(() => {
            cup.enabled = true;
            tool.drager.dragTarget.GetComponent<Image>().enabled = false;

            Level4PageManager.Instance.togetherParticle.transform.position = cup.transform.position;
            Level4PageManager.Instance.togetherParticle.Play();

            // Removing before adding keeps at most one subscription, so the handler runs once even
            // if an earlier hover left it attached.
            tool.drager.OnTweenOverAction -= ToolCupBack;
            tool.drager.OnTweenOverAction += ToolCupBack;
            tool.drager.BackPosition();
            tool.SetDragEnable(true);
            tool.enabled = true;
        });
    }

    void ToolCupBack(UGUIDrag drager)
    {
        // Unsubscribing first makes the handler one-shot, so later return tweens of this drager do
        // not repeat the stage change.
        drager.OnTweenOverAction -= ToolCupBack;

        BlockLayer.Remove();

        // Tool1 and Tool2 are siblings of the drager, so swapping them replaces the used tool with
        // the next one in the bar. The dragged image hidden in OnHoverCup is not re-enabled,
        // because Tool1 is deactivated anyway.
        drager.transform.parent.Find("Tool1").gameObject.SetActive(false);
        drager.transform.parent.Find("Tool2").gameObject.SetActive(true);

        // The milk sprites are requested only now, after the cup step and before the milk tool is
        // used.
        LoadMilk();
    }


    public void OnHoverMilk(CollisionTriggerTool tool)
    {
        tool.enabled = false;
        tool.SetDragEnable(false);
        BlockLayer.Show("HUGS1006/BlockLayer2");
        // Timing of this chain: a 0.4 s flight to the milk. The target is then already at milk's
        // position, so the next two DOMove calls only act as waits: 0.5 s of silence, then 1 s
        // while the water drop sound plays, 1.9 s in all before the tool is sent back.
        tool.drager.dragTarget.DOMove(milk.transform.position, 0.4f).OnComplete(()=> {
            milk.gameObject.SetActive(true);
            tool.drager.dragTarget.GetComponent<Image>().enabled = false;

            tool.drager.dragTarget.DOMove(milk.transform.position, 0.5f).OnComplete(()=> {
                AudioManager.Instance.PlayMusic("Tool/waterDrop");

                tool.drager.dragTarget.DOMove(milk.transform.position, 1f).OnComplete(()=> {
                    AudioManager.Instance.StopMusicByPath("Tool/waterDrop");

                    Level4PageManager.Instance.togetherParticle.transform.position = cup.transform.position;
                    Level4PageManager.Instance.togetherParticle.Play();
                    AudioManager.Instance.PlaySoundEffect("UI/shiny");

                    tool.drager.OnTweenOverAction -= ToolMilkBack;
                    tool.drager.OnTweenOverAction += ToolMilkBack;
                    tool.drager.BackPosition();
                    tool.SetDragEnable(true);
                    tool.enabled = true;
                });
            });
        });
    }

    void ToolMilkBack(UGUIDrag drager)
    {
        drager.OnTweenOverAction -= ToolMilkBack;
        drager.dragTarget.GetComponent<Image>().enabled = true;
        // Disabling the drager leaves this tool visible but no longer draggable, unlike the cup
        // step, which swaps the tool out.
        drager.enabled = false;
        BlockLayer.Remove();
        // The reward runs only on the first completion. The flag is set before CheckLevelComplete
        // runs, and Tool3 in firstBar is unlocked by enabling its UGUIDrag and setting its icon
        // colour to white.
        if (!Level4PageManager.Instance.STEP_1)
        {
            Level4PageManager.Instance.quanpingParticle.Play();
            Level4PageManager.Instance.STEP_1 = true;
            Level4PageManager.Instance.CheckLevelComplete(true);

            Level4PageManager.Instance.viewController.yes[0].gameObject.SetActive(true);

            AudioManager.Instance.PlaySoundEffect("UI/magic");

            var tool = Level4PageManager.Instance.uiController.firstBar.Find("Tool3");
            tool.GetComponent<UGUIDrag>().enabled = true;
            tool.Find("Image").GetComponent<Image>().color = Color.white;
        }
    }

    /// <summary>
    /// Starts two independent coroutines that may finish in any order; this method returns before
    /// either sprite is set.
    /// </summary>
    public void LoadMilk()
    {
        string localPath = ResManager.streamingAssetPath + "HUGS1006/Lv4/1/milk_1.png";
        StartCoroutine(LoadSprite(localPath, milk.GetChild(0).GetComponent<SpriteRenderer>()));

        localPath = ResManager.streamingAssetPath + "HUGS1006/Lv4/1/milk_2.png";
        StartCoroutine(LoadSprite(localPath, milk.GetChild(1).GetComponent<SpriteRenderer>()));
    }

    /// <summary>
    /// No tween moves the tool here; the coroutine sends it straight back after a short delay.
    /// </summary>
    public void OnHoverSteamWand(CollisionTriggerTool tool)
    {
        tool.enabled = false;
        tool.SetDragEnable(false);
        StartCoroutine(HoverSteamWandBack(tool));
    }

    void ToolSteamWandBack(UGUIDrag drager)
    {
        drager.OnTweenOverAction -= ToolSteamWandBack;

        BlockLayer.Remove();

        // The steam wand view opens only after the tool's return tween has ended and the block
        // layer has been removed.
        SteamWandController.Show("steamwand");
    }

    IEnumerator HoverSteamWandBack(CollisionTriggerTool tool)
    {
        // The block layer appears only after this 0.1 s delay; OnHoverSteamWand has already locked
        // the tool.
        yield return new WaitForSeconds(0.1f);
        BlockLayer.Show("HUGS1006/BlockLayer2");
        tool.drager.OnTweenOverAction -= ToolSteamWandBack;
        tool.drager.OnTweenOverAction += ToolSteamWandBack;
        tool.drager.BackPosition();
        tool.SetDragEnable(true);
        tool.enabled = true;
    }

    public void OnHoverCoffeeMaker(CollisionTriggerTool tool)
    {
        tool.enabled = false;
        tool.SetDragEnable(false);
        BlockLayer.Show("HUGS1006/BlockLayer2");
        // The scale tween runs alongside the move for the same 0.4 s, so the tool reaches 1.5
        // times its size as it arrives; no method here scales it back.
        tool.drager.dragTarget.DOScale(Vector3.one * 1.5f, 0.4f);
        tool.drager.dragTarget.DOMove(coffeeMaker.transform.position, 0.4f).OnComplete(() => {
            // Child 0 holds coffeemaker.png from LoadCoffeeMaker; only its renderer is switched on
            // here.
            coffeeMaker.transform.GetChild(0).GetComponent<SpriteRenderer>().enabled = true;
            tool.drager.dragTarget.GetComponent<Image>().enabled = false;

            Level4PageManager.Instance.togetherParticle.transform.position = coffeeMaker.transform.position;
            Level4PageManager.Instance.togetherParticle.Play();
            AudioManager.Instance.PlaySoundEffect("UI/shiny");

            tool.drager.OnTweenOverAction -= ToolCoffeeMakerBack;
            tool.drager.OnTweenOverAction += ToolCoffeeMakerBack;
            tool.drager.BackPosition();
            tool.SetDragEnable(true);
            tool.enabled = true;
        });
    }

    void ToolCoffeeMakerBack(UGUIDrag drager)
    {
        drager.OnTweenOverAction -= ToolCoffeeMakerBack;
        BlockLayer.Remove();

        // Tool4 gives way to Tool5, which ToolPaperBack in turn swaps for Tool6.
        drager.transform.parent.Find("Tool4").gameObject.SetActive(false);
        drager.transform.parent.Find("Tool5").gameObject.SetActive(true);
    }


    public void OnHoverPaper(CollisionTriggerTool tool)
    {
        tool.enabled = false;
        tool.SetDragEnable(false);
        BlockLayer.Show("HUGS1006/BlockLayer2");
        // The tool flies to the paper, child 1 of the coffee maker, and then the paper slides 1.5
        // units down in 0.4 s; for example, from y = 2 it ends at y = 0.5.
        tool.drager.dragTarget.DOMove(coffeeMaker.transform.GetChild(1).position, 0.4f).OnComplete(() => {
            tool.drager.dragTarget.GetComponent<Image>().enabled = false;

            var paper= coffeeMaker.transform.GetChild(1);
            paper.GetComponent<SpriteRenderer>().enabled = true;

            paper.DOMoveY(paper.position.y-1.5f, 0.4f).OnComplete(()=> {
                // After the drop, the paper and child 0 are hidden, and the coffee maker's own
                // renderer, holding coffeepaper.png, takes their place.
                paper.gameObject.SetActive(false);
                coffeeMaker.transform.GetChild(0).gameObject.SetActive(false);
                coffeeMaker.enabled = true;

                // The burst uses the paper's lowered position, even though the paper has just been
                // deactivated.
                Level4PageManager.Instance.togetherParticle.transform.position = paper.transform.position;
                Level4PageManager.Instance.togetherParticle.Play();
                AudioManager.Instance.PlaySoundEffect("UI/shiny");

                tool.drager.OnTweenOverAction -= ToolPaperBack;
                tool.drager.OnTweenOverAction += ToolPaperBack;
                tool.drager.BackPosition();
                tool.SetDragEnable(true);
                tool.enabled = true;
            });
        });
    }

    void ToolPaperBack(UGUIDrag drager)
    {
        drager.OnTweenOverAction -= ToolPaperBack;

        BlockLayer.Remove();

        drager.transform.parent.Find("Tool5").gameObject.SetActive(false);
        drager.transform.parent.Find("Tool6").gameObject.SetActive(true);
    }

    public void OnHoverCoffeeDrop(CollisionTriggerTool tool)
    {
        tool.enabled = false;
        tool.SetDragEnable(false);
        BlockLayer.Show("HUGS1006/BlockLayer2");
        // The tool shrinks to 0.7 during the flight. After a 0.5 s wait at the drop, it travels to
        // the milk position over 1.5 s while the pour sound plays, about 2.4 s in all.
        tool.drager.dragTarget.DOScale(Vector3.one * 0.7f, 0.4f);
        tool.drager.dragTarget.DOMove(coffeeDrop.transform.position, 0.4f).OnComplete(() => {
            coffeeDrop.gameObject.SetActive(true);            
            tool.drager.dragTarget.GetComponent<Image>().enabled = false;
            
            tool.drager.dragTarget.DOMove(coffeeDrop.transform.position, 0.5f).OnComplete(() => {
                AudioManager.Instance.PlayMusic("Tool/Pour Cereal");
                tool.drager.dragTarget.DOMove(milk.transform.position, 1.5f).OnComplete(() => {
                    AudioManager.Instance.StopMusicByPath("Tool/Pour Cereal");

                    Level4PageManager.Instance.togetherParticle.transform.position = coffeeMaker.transform.position;
                    Level4PageManager.Instance.togetherParticle.Play();
                    AudioManager.Instance.PlaySoundEffect("UI/shiny");

                    tool.drager.OnTweenOverAction -= ToolCoffeeDropBack;
                    tool.drager.OnTweenOverAction += ToolCoffeeDropBack;
                    tool.drager.BackPosition();
                    tool.SetDragEnable(true);
                    tool.enabled = true;
                });
            });
        });
    }

    void ToolCoffeeDropBack(UGUIDrag drager)
    {
        drager.OnTweenOverAction -= ToolCoffeeDropBack;
        drager.dragTarget.GetComponent<Image>().enabled = true;
        drager.enabled = false;
        BlockLayer.Remove();
        if (!Level4PageManager.Instance.STEP_3)
        {
            Level4PageManager.Instance.quanpingParticle.Play();
            Level4PageManager.Instance.STEP_3 = true;
            Level4PageManager.Instance.CheckLevelComplete(true);

            Level4PageManager.Instance.viewController.yes[2].gameObject.SetActive(true);

            AudioManager.Instance.PlaySoundEffect("UI/magic");

            var tool = Level4PageManager.Instance.uiController.firstBar.Find("Tool7");
            tool.GetComponent<UGUIDrag>().enabled = true;
            tool.Find("Image").GetComponent<Image>().color = Color.white;
        }

        // LoadKettle sits outside the first-time guard, so it runs each time this handler runs.
        LoadKettle();
    }
    /// <summary>
    /// Fills the drop (its two children and itself) and both coffee maker renderers; each sprite is
    /// assigned later, when its own coroutine completes.
    /// </summary>
    public void LoadCoffeeMaker()
    {
        string localPath = ResManager.streamingAssetPath + "HUGS1006/Lv4/3/coffeedrop_1.png";
        StartCoroutine(LoadSprite(localPath, coffeeDrop.GetChild(0).GetComponent<SpriteRenderer>()));

        localPath = ResManager.streamingAssetPath + "HUGS1006/Lv4/3/coffeedrop_2.png";
        StartCoroutine(LoadSprite(localPath, coffeeDrop.GetChild(1).GetComponent<SpriteRenderer>()));

        localPath = ResManager.streamingAssetPath + "HUGS1006/Lv4/3/coffeedrop.png";
        StartCoroutine(LoadSprite(localPath, coffeeDrop.GetComponent<SpriteRenderer>()));

        localPath = ResManager.streamingAssetPath + "HUGS1006/Lv4/3/coffeepaper.png";
        StartCoroutine(LoadSprite(localPath, coffeeMaker.GetComponent<SpriteRenderer>()));

        localPath = ResManager.streamingAssetPath + "HUGS1006/Lv4/3/coffeemaker.png";
        StartCoroutine(LoadSprite(localPath, coffeeMaker.transform.GetChild(0).GetComponent<SpriteRenderer>()));
    }


    public void OnHoverKettle(CollisionTriggerTool tool)
    {
        tool.enabled = false;
        tool.SetDragEnable(false);
        BlockLayer.Show("HUGS1006/BlockLayer2");
        tool.drager.dragTarget.DOScale(Vector3.one * 1.5f, 0.4f);
        // The tool first aims at child 3 and then moves to the kettle root over 0.5 s. The final 1
        // s tween to the same point only sets how long the water drop sound plays.
        tool.drager.dragTarget.DOMove(kettle.GetChild(3).position, 0.4f).OnComplete(() => {
            kettle.gameObject.SetActive(true);
            tool.drager.dragTarget.GetComponent<Image>().enabled = false;

            tool.drager.dragTarget.DOMove(kettle.position, 0.5f).OnComplete(() => {
                AudioManager.Instance.PlayMusic("Tool/waterDrop");

                tool.drager.dragTarget.DOMove(kettle.position, 1f).OnComplete(() => {
                    AudioManager.Instance.StopMusicByPath("Tool/waterDrop");

                    Level4PageManager.Instance.togetherParticle.transform.position = kettle.position;
                    Level4PageManager.Instance.togetherParticle.Play();
                    AudioManager.Instance.PlaySoundEffect("UI/shiny");

                    tool.drager.OnTweenOverAction -= ToolKettleBack;
                    tool.drager.OnTweenOverAction += ToolKettleBack;
                    tool.drager.BackPosition();
                    tool.SetDragEnable(true);
                    tool.enabled = true;
                });
            });
        });
    }

    void ToolKettleBack(UGUIDrag drager)
    {
        drager.OnTweenOverAction -= ToolKettleBack;
        drager.dragTarget.GetComponent<Image>().enabled = true;
        drager.enabled = false;
        BlockLayer.Remove();

        // Tool7 is replaced by Tool8, and the coffee maker and kettle both slide to world x = 7
        // over 1 s, side by side.
        drager.transform.parent.Find("Tool7").gameObject.SetActive(false);
        drager.transform.parent.Find("Tool8").gameObject.SetActive(true);

        coffeeMaker.transform.DOMoveX(7f, 1f);
        kettle.transform.DOMoveX(7f, 1f);
    }


    public void OnHoverCoffeeCup(CollisionTriggerTool tool)
    {
        tool.enabled = false;
        tool.SetDragEnable(false);
        BlockLayer.Show("HUGS1006/BlockLayer2");
        tool.drager.dragTarget.DOScale(Vector3.one * 1.5f, 0.4f);
        tool.drager.dragTarget.DOMove(coffeeCup.transform.position, 0.4f).OnComplete(() => {
            coffeeCup.enabled = true;
            // Enabling the Animator starts the cup's animation as the tool lands; the cup's
            // renderer stays hidden until this point.
            coffeeCup.GetComponent<Animator>().enabled = true;
            tool.drager.dragTarget.GetComponent<Image>().enabled = false;

            tool.drager.dragTarget.DOMove(coffeeCup.transform.position, 0.5f).OnComplete(() => {
                AudioManager.Instance.PlayMusic("Tool/waterDrop");

                // The target is already at the cup, so this 1 s tween only times the water drop
                // sound.
                tool.drager.dragTarget.DOMove(coffeeCup.transform.position, 1f).OnComplete(() => {
                    AudioManager.Instance.StopMusicByPath("Tool/waterDrop");

                    Level4PageManager.Instance.togetherParticle.transform.position = coffeeCup.transform.position;
                    Level4PageManager.Instance.togetherParticle.Play();
                    AudioManager.Instance.PlaySoundEffect("UI/shiny");

                    tool.drager.OnTweenOverAction -= ToolCoffeeCupBack;
                    tool.drager.OnTweenOverAction += ToolCoffeeCupBack;
                    tool.drager.BackPosition();
                    tool.SetDragEnable(true);
                    tool.enabled = true;
                });
            });
        });
    }

    void ToolCoffeeCupBack(UGUIDrag drager)
    {
        drager.OnTweenOverAction -= ToolCoffeeCupBack;
        drager.dragTarget.GetComponent<Image>().enabled = true;
        drager.enabled = false;
        BlockLayer.Remove();
        if (!Level4PageManager.Instance.STEP_4)
        {
            Level4PageManager.Instance.quanpingParticle.Play();
            Level4PageManager.Instance.STEP_4 = true;
            Level4PageManager.Instance.CheckLevelComplete(true);

            Level4PageManager.Instance.viewController.yes[3].gameObject.SetActive(true);

            AudioManager.Instance.PlaySoundEffect("UI/magic");

            // Completing STEP_4 unlocks Tool9 the same way the earlier steps unlock Tool3 and
            // Tool7.
            var tool = Level4PageManager.Instance.uiController.firstBar.Find("Tool9");
            tool.GetComponent<UGUIDrag>().enabled = true;
            tool.Find("Image").GetComponent<Image>().color = Color.white;
        }
    }

    /// <summary>
    /// Requests the sprites for the kettle, the coffee cup and the finished coffee in one pass,
    /// eleven coroutines in all, so the later stages need no further load.
    /// </summary>
    public void LoadKettle()
    {
        string localPath = ResManager.streamingAssetPath + "HUGS1006/Lv4/4/coffee_1.png";
        StartCoroutine(LoadSprite(localPath, kettle.GetChild(0).GetComponent<SpriteRenderer>()));

        localPath = ResManager.streamingAssetPath + "HUGS1006/Lv4/4/coffee_2.png";
        StartCoroutine(LoadSprite(localPath, kettle.GetChild(1).GetComponent<SpriteRenderer>()));

        localPath = ResManager.streamingAssetPath + "HUGS1006/Lv4/4/coffee_3.png";
        StartCoroutine(LoadSprite(localPath, kettle.GetChild(2).GetComponent<SpriteRenderer>()));

        localPath = ResManager.streamingAssetPath + "HUGS1006/Lv4/4/kettle.png";
        StartCoroutine(LoadSprite(localPath, kettle.GetChild(3).GetComponent<SpriteRenderer>()));

        localPath = ResManager.streamingAssetPath + "HUGS1006/Lv4/4/water_1.png";
        StartCoroutine(LoadSprite(localPath, kettle.GetChild(3).GetChild(0).GetComponent<SpriteRenderer>()));

        localPath = ResManager.streamingAssetPath + "HUGS1006/Lv4/4/water_2.png";
        StartCoroutine(LoadSprite(localPath, kettle.GetChild(3).GetChild(1).GetComponent<SpriteRenderer>()));


        localPath = ResManager.streamingAssetPath + "HUGS1006/Lv4/4/coffee.png";
        StartCoroutine(LoadSprite(localPath, coffeeCup.transform.GetChild(0).GetComponent<SpriteRenderer>()));

        localPath = ResManager.streamingAssetPath + "HUGS1006/Lv4/4/coffeemaker1.png";
        StartCoroutine(LoadSprite(localPath, coffeeCup.transform.GetChild(1).GetComponent<SpriteRenderer>()));

        localPath = ResManager.streamingAssetPath + "HUGS1006/Lv4/4/coffeemaker2.png";
        StartCoroutine(LoadSprite(localPath, coffeeCup.transform.GetChild(2).GetComponent<SpriteRenderer>()));


        localPath = ResManager.streamingAssetPath + "HUGS1006/Lv4/5/cup.png";
        StartCoroutine(LoadSprite(localPath, coffeeComplete));

        localPath = ResManager.streamingAssetPath + "HUGS1006/Lv4/5/5.png";
        StartCoroutine(LoadSprite(localPath, coffeeComplete.transform.GetChild(0).GetComponent<SpriteRenderer>()));
    }


    /// <summary>
    /// Follows the same pattern as OnHoverSteamWand but ends in MilkFoamController.Show.
    /// </summary>
    public void OnHoverMilkFoam(CollisionTriggerTool tool)
    {
        tool.enabled = false;
        tool.SetDragEnable(false);
        StartCoroutine(HoverMilkFoamBack(tool));
    }

    void ToolMilkFoamBack(UGUIDrag drager)
    {
        drager.OnTweenOverAction -= ToolMilkFoamBack;

        BlockLayer.Remove();
        MilkFoamController.Show("milkfoam");
    }

    IEnumerator HoverMilkFoamBack(CollisionTriggerTool tool)
    {
        yield return new WaitForSeconds(0.1f);
        BlockLayer.Show("HUGS1006/BlockLayer2");
        tool.drager.OnTweenOverAction -= ToolMilkFoamBack;
        tool.drager.OnTweenOverAction += ToolMilkFoamBack;
        tool.drager.BackPosition();
        tool.SetDragEnable(true);
        tool.enabled = true;
    }

    /// <summary>
    /// Downloads an image with WWW and replaces the renderer's sprite. The optional callback runs
    /// after the attempt, outside the isDone check, and the request is disposed last.
    /// </summary>
    IEnumerator LoadSprite(string url, SpriteRenderer sr, Action callBack = null)
    {
        WWW www = new WWW(url);
        yield return www;
        if (www.isDone)
        {
            // A sprite left by an earlier load is destroyed together with its texture, so repeated
            // loads into one renderer do not pile up textures; packed sprites are skipped because
            // their texture is a shared atlas.
            if (sr.sprite && !sr.sprite.packed && sr.sprite.texture)
            {
                DestroyImmediate(sr.sprite.texture, false);
                DestroyImmediate(sr.sprite, false);
            }
            // textureNonReadable keeps no CPU copy of the pixels. The rect covers the whole image,
            // the pivot is centred and 100 pixels make one unit: a 300 x 200 image becomes 3 x 2
            // units.
            Texture2D t = www.textureNonReadable;
            sr.sprite = Sprite.Create(t, new Rect(0, 0, t.width, t.height), Vector2.one * 0.5f, 100f);
        }
        if (callBack != null)
        {
            callBack();
        }
        www.Dispose();
    }
}

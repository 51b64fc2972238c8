/*
 * Runs the Level 2 cleaning scene. Drag tools report hover ticks from CollisionTriggerTool, and
 * each tick moves one or more sprite alphas and a public progress field. Once a threshold is
 * crossed, the tool tweens back through drager.BackPosition. A one-shot OnTweenOverAction handler
 * then disables it and sets the matching STEP flag on Level2PageManager. That handler also shows
 * the yes marker and enables the next tool in uiController.firstBar, so Tool2 through Tool8 open
 * in order. The towel and shirt hovers instead pause briefly, return the tool behind a BlockLayer
 * and hand off to the story controller.
 */
using DG.Tweening;
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class Level2PageViewController : BaseView
{
    [Space]
    public SpriteRenderer bg;
    [Space]
    public SpriteRenderer dirty;
    [Space]
    public SpriteRenderer water;
    [Space]
    public SpriteRenderer detergent;
    [Space]
    public SpriteRenderer vinegar;
    [Space]
    public SpriteRenderer powder;
    public Transform model;

    /// <summary>
    /// Markers shown as each step finishes: index 0 to 4 match STEP_1 to STEP_5, so at least five
    /// entries are required.
    /// </summary>
    public Transform[] yes;

    /// <summary>
    /// Progress counters raised by hover ticks. They are public and never reset here, so inspector
    /// values change how many ticks a step needs.
    /// </summary>
    public float tissueCompleteRate;
    public float sprayCompleteRate;
    public float detergentCompleteRate;
    public float detergentCleanCompleteRate;
    public float vinegarCompleteRate;
    public float vinegarCleanCompleteRate;
    public float powderCleanCompleteRate;

    public void Init()
    {
        // Reads from the preloaded sprite table, so that entry must already be loaded before Init
        // runs.
        bg.sprite = BasePageManager.loadedSprite["HUGS1006/Lv2/sinkbg.png"];
    }

    public void ShowLisa()
    {
    }

    public void OnHoverTowel(CollisionTriggerTool tool)
    {
        // Disabling the tool and its drag right away stops further hover ticks and drags during
        // the 0.1 s wait in HoverTowelBack.
        tool.enabled = false;
        tool.SetDragEnable(false);

        StartCoroutine(HoverTowelBack(tool));
    }

    void ToolTowelBack(UGUIDrag drager)
    {
        // Runs once when the return tween finishes. Unsubscribing first keeps it from firing on
        // later returns, and disabling the drager leaves the towel unusable afterwards.
        drager.OnTweenOverAction -= ToolTowelBack;
        drager.enabled = false;
        // Pairs with the BlockLayer.Show in HoverTowelBack, so input stays blocked for the whole
        // return tween.
        BlockLayer.Remove();
    }

    IEnumerator HoverTowelBack(CollisionTriggerTool tool)
    {
        yield return new WaitForSeconds(0.1f);

        BlockLayer.Show("HUGS1006/BlockLayer2");
        // Hides the dragged image, so only the return tween's end is left to the handler.
        tool.drager.dragTarget.GetComponent<Image>().enabled = false;
        // Removing before adding keeps exactly one subscription even if this coroutine runs more
        // than once.
        tool.drager.OnTweenOverAction -= ToolTowelBack;
        tool.drager.OnTweenOverAction += ToolTowelBack;
        tool.drager.BackPosition();
        tool.SetDragEnable(true);
        tool.enabled = true;

        // Story hand-off happens as the return starts, not when it ends.
        Level2PageManager.Instance.storyController.HandTowel();
    }

    /// <summary>
    /// Same pause-return-handoff sequence as OnHoverTowel, ending in WearTowel.
    /// </summary>
    public void OnHoverTowel2(CollisionTriggerTool tool)
    {
        tool.enabled = false;
        tool.SetDragEnable(false);

        StartCoroutine(HoverTowel2Back(tool));
    }

    void ToolTowel2Back(UGUIDrag drager)
    {
        drager.OnTweenOverAction -= ToolTowel2Back;
        drager.enabled = false;
        BlockLayer.Remove();
    }

    IEnumerator HoverTowel2Back(CollisionTriggerTool tool)
    {
        yield return new WaitForSeconds(0.1f);

        BlockLayer.Show("HUGS1006/BlockLayer2");
        tool.drager.dragTarget.GetComponent<Image>().enabled = false;
        tool.drager.OnTweenOverAction -= ToolTowel2Back;
        tool.drager.OnTweenOverAction += ToolTowel2Back;
        tool.drager.BackPosition();
        tool.SetDragEnable(true);
        tool.enabled = true;

        Level2PageManager.Instance.storyController.WearTowel();
    }

    /// <summary>
    /// Same pause-return-handoff sequence as OnHoverTowel, ending in HandShirt.
    /// </summary>
    public void OnHoverShirt(CollisionTriggerTool tool)
    {
        tool.enabled = false;
        tool.SetDragEnable(false);

        StartCoroutine(HoverShirtBack(tool));
    }

    void ToolShirtBack(UGUIDrag drager)
    {
        drager.OnTweenOverAction -= ToolShirtBack;
        drager.enabled = false;
        BlockLayer.Remove();
    }

    IEnumerator HoverShirtBack(CollisionTriggerTool tool)
    {
        yield return new WaitForSeconds(0.1f);

        BlockLayer.Show("HUGS1006/BlockLayer2");
        tool.drager.dragTarget.GetComponent<Image>().enabled = false;
        tool.drager.OnTweenOverAction -= ToolShirtBack;
        tool.drager.OnTweenOverAction += ToolShirtBack;
        tool.drager.BackPosition();
        tool.SetDragEnable(true);
        tool.enabled = true;


        Level2PageManager.Instance.storyController.HandShirt();
    }

    #region STEP_1
    public void OnHoverTissue(CollisionTriggerTool tool)
    {
        var color = dirty.color;
        // Each tick fades the dirt by only 0.001. After the roughly 199 ticks this step needs, its
        // alpha has dropped by about 0.2.
        color.a -= 0.001f;
        dirty.color = color;

        // From 0, adding 0.005 per tick passes 0.99 after about 199 ticks; float rounding can
        // shift that by one.
        tissueCompleteRate += 0.005f;
        // The rate is not reset, so later ticks re-enter this block. The remove-then-add below
        // keeps a single OnTissueBack subscription.
        if (tissueCompleteRate > 0.99f)
        {
            tool.StopSounds();
            Level2PageManager.Instance.quanpingsmallParticle.transform.position = tool.currentCollider.transform.position;
            Level2PageManager.Instance.quanpingsmallParticle.Play();

            tool.drager.OnTweenOverAction -= OnTissueBack;
            tool.drager.OnTweenOverAction += OnTissueBack;
            tool.drager.BackPosition();

            Level2PageManager.Instance.uiController.ToolProcessEnd();
        }
    }

    void OnTissueBack(UGUIDrag drager)
    {
        drager.OnTweenOverAction -= OnTissueBack;
        drager.enabled = false;

        // The STEP_1 guard makes the reward, the marker and the unlock of Tool2 happen only once.
        if (!Level2PageManager.Instance.STEP_1)
        {
            Level2PageManager.Instance.quanpingParticle.Play();
            Level2PageManager.Instance.STEP_1 = true;
            Level2PageManager.Instance.CheckLevelComplete();
            Level2PageManager.Instance.viewController.yes[0].gameObject.SetActive(true);
            AudioManager.Instance.PlaySoundEffect("UI/magic");

            var tool = Level2PageManager.Instance.uiController.firstBar.Find("Tool2");
            tool.GetComponent<UGUIDrag>().enabled = true;
            // A white tint marks the unlocked tool as active.
            tool.Find("Image").GetComponent<Image>().color = Color.white;
        }
    }
    #endregion

    #region STEP_2
    public void OnSprayStart(RectTransform spray)
    {
        spray.gameObject.SetActive(true);
    }

    public void OnSprayEnd(RectTransform spray)
    {
        spray.gameObject.SetActive(false);
    }

    /// <summary>
    /// Completion here depends on the water alpha, not on sprayCompleteRate. Starting from alpha 0
    /// at 0.01 per tick, it takes about 99 ticks, and fewer if the sprite starts partly visible.
    /// </summary>
    public void OnHoverSpray(CollisionTriggerTool tool)
    {
        var color = water.color;
        color.a += 0.01f;
        water.color = color;

        sprayCompleteRate += 0.01f;
        if (color.a >= 0.99f)
        {
            tool.StopSounds();
            Level2PageManager.Instance.togetherParticle.transform.position = tool.currentCollider.transform.position;
            Level2PageManager.Instance.togetherParticle.Play();
            AudioManager.Instance.PlaySoundEffect("UI/shiny");

            tool.drager.OnTweenOverAction -= OnToolSprayBack;
            tool.drager.OnTweenOverAction += OnToolSprayBack;
            tool.drager.BackPosition();

            Level2PageManager.Instance.uiController.ToolProcessEnd();
            // Turns off the spray child directly, since OnSprayEnd may not be called once the tool
            // is sent back.
            tool.drager.dragTarget.Find("spray").gameObject.SetActive(false);
        }
    }

    void OnToolSprayBack(UGUIDrag drager)
    {
        drager.OnTweenOverAction -= OnToolSprayBack;
        drager.enabled = false;

        if (!Level2PageManager.Instance.STEP_2)
        {
            Level2PageManager.Instance.quanpingParticle.Play();
            Level2PageManager.Instance.STEP_2 = true;
            Level2PageManager.Instance.CheckLevelComplete();
            Level2PageManager.Instance.viewController.yes[1].gameObject.SetActive(true);
            AudioManager.Instance.PlaySoundEffect("UI/magic");

            // Finishing the spray unlocks Tool3, the detergent used in STEP_3.
            var tool = Level2PageManager.Instance.uiController.firstBar.Find("Tool3");
            tool.GetComponent<UGUIDrag>().enabled = true;
            tool.Find("Image").GetComponent<Image>().color = Color.white;
        }
    }
    #endregion

    #region STEP_3
    public void OnHoverDetergent(CollisionTriggerTool tool)
    {
        // Called on every tick; StopDetergentSound and the threshold branch stop the same path.
        AudioManager.Instance.PlayMusic("Tool/drop");
        var color = detergent.color;
        color.a += 0.01f;
        detergent.color = color;

        detergentCompleteRate += 0.01f;
        // As with spray, the detergent alpha decides completion, so from 0 it takes about 99
        // ticks.
        if (color.a >= 0.99f)
        {
            AudioManager.Instance.StopMusicByPath("Tool/drop");

            Level2PageManager.Instance.togetherParticle.transform.position = tool.currentCollider.transform.position;
            Level2PageManager.Instance.togetherParticle.Play();
            AudioManager.Instance.PlaySoundEffect("UI/shiny");

            tool.drager.OnTweenOverAction -= OnToolDetergentBack;
            tool.drager.OnTweenOverAction += OnToolDetergentBack;
            tool.drager.BackPosition();
            Level2PageManager.Instance.uiController.ToolProcessEnd();
        }
    }

    /// <summary>
    /// Detergent pouring does not set STEP_3. It swaps Tool3 for Tool4, the tool whose hover is
    /// OnHoverDetergentClean, and the step finishes there.
    /// </summary>
    void OnToolDetergentBack(UGUIDrag drager)
    {
        drager.OnTweenOverAction -= OnToolDetergentBack;
        drager.enabled = false;

        Level2PageManager.Instance.uiController.firstBar.Find("Tool3").gameObject.SetActive(false);
        Level2PageManager.Instance.uiController.firstBar.Find("Tool4").gameObject.SetActive(true);
    }

    public void StopDetergentSound()
    {
        AudioManager.Instance.StopMusicByPath("Tool/drop");
    }

    public void OnHoverDetergentClean(CollisionTriggerTool tool)
    {
        // Each tick removes 0.001 from the dirt and 0.005 from the water and detergent. Over about
        // 199 ticks, layers starting at alpha 1 fade to near zero.
        var color = dirty.color;
        color.a -= 0.001f;
        dirty.color = color;

        color = water.color;
        color.a -= 0.005f;
        water.color = color;
        color = detergent.color;
        color.a -= 0.005f;
        detergent.color = color;

        detergentCleanCompleteRate += 0.005f;
        if (detergentCleanCompleteRate > 0.99f)
        {
            tool.StopSounds();
            Level2PageManager.Instance.quanpingsmallParticle.transform.position = tool.currentCollider.transform.position;
            Level2PageManager.Instance.quanpingsmallParticle.Play();

            tool.drager.OnTweenOverAction -= OnDetergentCleanBack;
            tool.drager.OnTweenOverAction += OnDetergentCleanBack;
            tool.drager.BackPosition();

            Level2PageManager.Instance.uiController.ToolProcessEnd();
            AudioManager.Instance.PlaySoundEffect("Level2/9. Not too much..");
        }
    }

    void OnDetergentCleanBack(UGUIDrag drager)
    {
        drager.OnTweenOverAction -= OnDetergentCleanBack;
        drager.enabled = false;


        if (!Level2PageManager.Instance.STEP_3)
        {
            Level2PageManager.Instance.quanpingParticle.Play();
            Level2PageManager.Instance.STEP_3 = true;
            Level2PageManager.Instance.CheckLevelComplete();
            Level2PageManager.Instance.viewController.yes[2].gameObject.SetActive(true);
            AudioManager.Instance.PlaySoundEffect("UI/magic");

            // Unlocks Tool5, whose hover is OnHoverVinegar.
            var tool = Level2PageManager.Instance.uiController.firstBar.Find("Tool5");
            tool.GetComponent<UGUIDrag>().enabled = true;
            tool.Find("Image").GetComponent<Image>().color = Color.white;
        }
    }
    #endregion
    #region STEP_4
    public void OnHoverVinegar(CollisionTriggerTool tool)
    {
        AudioManager.Instance.PlayMusic("Tool/plane_puzzle");
        var color = vinegar.color;
        color.a += 0.01f;
        vinegar.color = color;

        vinegarCompleteRate += 0.01f;
        // Same alpha-driven threshold as the detergent pour, ending with a swap from Tool5 to
        // Tool6.
        if (color.a >= 0.99f)
        {
            StopVinegarSound();
            Level2PageManager.Instance.togetherParticle.transform.position = tool.currentCollider.transform.position;
            Level2PageManager.Instance.togetherParticle.Play();
            AudioManager.Instance.PlaySoundEffect("UI/shiny");

            tool.drager.OnTweenOverAction -= OnToolVinegarBack;
            tool.drager.OnTweenOverAction += OnToolVinegarBack;
            tool.drager.BackPosition();
            Level2PageManager.Instance.uiController.ToolProcessEnd();
        }
    }

    void OnToolVinegarBack(UGUIDrag drager)
    {
        drager.OnTweenOverAction -= OnToolVinegarBack;
        drager.enabled = false;

        Level2PageManager.Instance.uiController.firstBar.Find("Tool5").gameObject.SetActive(false);
        Level2PageManager.Instance.uiController.firstBar.Find("Tool6").gameObject.SetActive(true);
    }

    public void StopVinegarSound()
    {
        AudioManager.Instance.StopMusicByPath("Tool/plane_puzzle");
    }

    public void OnHoverVinegarClean(CollisionTriggerTool tool)
    {
        var color = vinegar.color;
        // The vinegar loses 0.005 per tick, but the rate climbs 0.01 per tick. The step therefore
        // ends after about 99 ticks, with a vinegar layer that started at 1 still near 0.5.
        color.a -= 0.005f;
        vinegar.color = color;

        vinegarCleanCompleteRate += 0.01f;
        if (vinegarCleanCompleteRate > 0.99f)
        {
            tool.StopSounds();
            Level2PageManager.Instance.quanpingsmallParticle.transform.position = tool.currentCollider.transform.position;
            Level2PageManager.Instance.quanpingsmallParticle.Play();

            tool.drager.OnTweenOverAction -= OnVinegarCleanBack;
            tool.drager.OnTweenOverAction += OnVinegarCleanBack;
            tool.drager.BackPosition();

            Level2PageManager.Instance.uiController.ToolProcessEnd();
            AudioManager.Instance.PlaySoundEffect("Level2/11. No… that made it worse!");
        }
    }

    void OnVinegarCleanBack(UGUIDrag drager)
    {
        drager.OnTweenOverAction -= OnVinegarCleanBack;
        drager.enabled = false;

        if (!Level2PageManager.Instance.STEP_4)
        {
            Level2PageManager.Instance.quanpingParticle.Play();
            Level2PageManager.Instance.STEP_4 = true;
            Level2PageManager.Instance.CheckLevelComplete();
            Level2PageManager.Instance.viewController.yes[3].gameObject.SetActive(true);
            AudioManager.Instance.PlaySoundEffect("UI/magic");

            // Unlocks Tool7, the powder tool handled by OnHoverPowder.
            var tool = Level2PageManager.Instance.uiController.firstBar.Find("Tool7");
            tool.GetComponent<UGUIDrag>().enabled = true;
            tool.Find("Image").GetComponent<Image>().color = Color.white;
        }
    }
    #endregion

    #region STEP_5
    /// <summary>
    /// Plays as one timed sequence instead of per-tick progress. The tool and its drag are disabled
    /// and input is blocked until OnToolPowderBack removes the layer.
    /// </summary>
    public void OnHoverPowder(CollisionTriggerTool tool)
    {
        tool.enabled = false;
        tool.SetDragEnable(false);
        BlockLayer.Show("HUGS1006/BlockLayer2");

        var particle = tool.transform.GetComponent<UGUIDrag>().dragTarget.Find("PourFlour");
        var col = tool.currentCollider.transform;
        // Moves the tool to the first child of the hit collider in 0.4 s. The pour starts only
        // once it arrives.
        tool.drager.dragTarget.DOMove(col.GetChild(0).position, .4f)
                              .OnComplete(() =>
                              {
                                  AudioManager.Instance.PlayMusic("Tool/Pour Cereal");
                                  particle.gameObject.SetActive(true);
                                  // The 3 s fade ends before the bobbing does: 17 loops of 0.2 s
                                  // take 3.4 s, so the powder is fully shown when the tool
                                  // returns.
                                  powder.DOFade(1, 3f);
                                  // Each loop moves the tool to 0.2 below the anchor child's
                                  // height. The final OnComplete runs after all 17 loops.
                                  tool.drager.dragTarget.DOMoveY(col.GetChild(0).position.y - 0.2f, 0.2f).SetLoops(17).OnComplete(() =>
                                  {
                                      tool.drager.OnTweenOverAction -= OnToolPowderBack;
                                      tool.drager.OnTweenOverAction += OnToolPowderBack;
                                      AudioManager.Instance.StopMusicByPath("Tool/Pour Cereal");
                                      particle.gameObject.SetActive(false);
                                      tool.drager.BackPosition();
                                      tool.SetDragEnable(true);
                                      tool.enabled = true;
                                      Level2PageManager.Instance.uiController.ToolProcessEnd();

                                      Level2PageManager.Instance.quanpingsmallParticle.transform.position = tool.currentCollider.transform.position;
                                      Level2PageManager.Instance.quanpingsmallParticle.Play();
                                      AudioManager.Instance.PlaySoundEffect("UI/shiny");
                                  });
                              });
    }

    /// <summary>
    /// Unlike the other return handlers, this one leaves the drager enabled and sets no STEP flag.
    /// It removes the input block and swaps Tool7 for Tool8, the powder clean tool.
    /// </summary>
    void OnToolPowderBack(UGUIDrag drager)
    {
        drager.OnTweenOverAction -= OnToolPowderBack;
        BlockLayer.Remove();

        Level2PageManager.Instance.quanpingParticle.Play();
        AudioManager.Instance.PlaySoundEffect("UI/magic");
        Level2PageManager.Instance.uiController.firstBar.Find("Tool7").gameObject.SetActive(false);
        Level2PageManager.Instance.uiController.firstBar.Find("Tool8").gameObject.SetActive(true);
    }

    public void OnHoverPowderClean(CollisionTriggerTool tool)
    {
        // Per tick, dirt and vinegar lose 0.001 and powder loses 0.005. At 0.005 per tick, about
        // 199 ticks bring the powder from 1 to near 0.
        var color = dirty.color;
        color.a -= 0.001f;
        dirty.color = color;
        color = vinegar.color;
        color.a -= 0.001f;
        vinegar.color = color;
        color = powder.color;
        color.a -= 0.005f;
        powder.color = color;

        powderCleanCompleteRate += 0.005f;
        if (powderCleanCompleteRate > 0.99f)
        {
            tool.StopSounds();
            Level2PageManager.Instance.quanpingsmallParticle.transform.position = tool.currentCollider.transform.position;
            Level2PageManager.Instance.quanpingsmallParticle.Play();

            tool.drager.OnTweenOverAction -= OnPowderCleanBack;
            tool.drager.OnTweenOverAction += OnPowderCleanBack;
            tool.drager.BackPosition();

            Level2PageManager.Instance.uiController.ToolProcessEnd();
            AudioManager.Instance.PlaySoundEffect("Level2/13. I totally screwed it up..");
        }
    }

    void OnPowderCleanBack(UGUIDrag drager)
    {
        drager.OnTweenOverAction -= OnPowderCleanBack;
        drager.enabled = false;

        // Sets STEP_5, the last flag that CheckLevelComplete needs in the sequence unlocked here.
        if (!Level2PageManager.Instance.STEP_5)
        {
            Level2PageManager.Instance.quanpingParticle.Play();
            Level2PageManager.Instance.STEP_5 = true;
            Level2PageManager.Instance.CheckLevelComplete();
            Level2PageManager.Instance.viewController.yes[4].gameObject.SetActive(true);
            AudioManager.Instance.PlaySoundEffect("UI/magic");
        }
    }
    #endregion

    /// <summary>
    /// Loads an image from the streaming assets under the HUGS1006 folder into sr. The sprite spans
    /// the full texture with a centered pivot at 100 pixels per unit.
    /// </summary>
    IEnumerator LoadTexture(string url, SpriteRenderer sr, System.Action callBack = null)
    {
        WWW www = new WWW(ResManager.streamingAssetPath + "HUGS1006/" + url);
        yield return www;

        if (www.isDone)
        {
            var texture = www.textureNonReadable;
            sr.sprite = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), Vector2.one * .5f, 100);
        }

        // The callback runs after the load attempt whether or not a sprite was assigned.
        if (callBack != null)
            callBack();

        www.Dispose();
    }
}

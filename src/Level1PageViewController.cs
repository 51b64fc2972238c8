/*
 * Handles the tool drags of level 1's five cleaning steps. Each OnHover method receives a
 * CollisionTriggerTool touching a scene collider. The clothes, rubbish and coffee handlers lock
 * the tool, play an animation and send it back. The duster and window handlers act on every call,
 * shrinking or fading their target and raising a completion rate that the UI scrollbar shows. When
 * a step's goal is met, a callback is subscribed to the drager's OnTweenOverAction. On the next
 * return it unsubscribes itself, sets STEP_n on Level1PageManager, calls CheckLevelComplete and
 * shows check mark yes[n-1]. Steps 2 to 4 also call OnCheckClean, which unlocks Tool5 once all
 * three are done.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class Level1PageViewController : BaseView
{
	
	[Space]
	public SpriteRenderer bg;
	/// <summary>
	/// Check marks for the five steps, with index 0 to 4 matching STEP_1 to STEP_5.
	/// </summary>
	public Transform[] yes;
    private int m_RubbishCount = 0;//当前清扫屋子的次数
    /// <summary>
    /// True while a rubbish sweep animation runs, so EndSweep does not hide the broom partway
    /// through it.
    /// </summary>
    private bool m_BeginSweep = false;
    public float cleanCompleteRate = 0;//洗东西完成度
    /// <summary>
    /// Counts the dust targets cleared; reaching exactly 3 arms the step-3 callback.
    /// </summary>
    private int m_cleanCount = 0;
    public float sweepCompleteRate = 0;//刷窗户完成度
    /// <summary>
    /// Counts coffee returns; it chooses which Tool slot to swap in and ends step 5 once it reaches
    /// 4.
    /// </summary>
    private int m_coffeeCount = 0;

	public void Init()
	{
		bg.sprite = BasePageManager.loadedSprite["HUGS1006/Lv1/bg.jpg"];
	}

	public void ShowLisa()
	{
	}
    public void OnHoverClothes(CollisionTriggerTool tool)
    {
        // The tool is locked for the 0.1s delay so repeated hover events cannot start a second
        // coroutine.
        tool.enabled = false;
        tool.SetDragEnable(false);
        StartCoroutine(HoverClothesBack(tool));
    }

    void ToolClothesBack(UGUIDrag drager)
	{
        // Unsubscribing first makes the callback run once for each armed return.
        drager.OnTweenOverAction -= ToolClothesBack;
        drager.enabled = false;
        // Shows the drag image again, which HoverClothesBack hid while the tool went back.
        drager.dragTarget.GetComponent<Image>().enabled = true;
        // Pairs with the BlockLayer.Show call in HoverClothesBack.
        BlockLayer.Remove();
        // Only the first completion awards the step and unlocks the next tools; later returns just
        // restore the image.
        if (!Level1PageManager.Instance.STEP_1)
        {
            Level1PageManager.Instance.quanpingParticle.Play();

            Level1PageManager.Instance.STEP_1 = true;
            Level1PageManager.Instance.CheckLevelComplete();
            Level1PageManager.Instance.viewController.yes[0].gameObject.SetActive(true);
            AudioManager.Instance.PlaySoundEffect("UI/magic");
            //开启下一步
            var tool2 = Level1PageManager.Instance.uiController.firstBar.Find("Tool2");
            tool2.GetComponent<UGUIDrag>().enabled = true;
            tool2.Find("Image").GetComponent<Image>().color = Color.white;
            var tool3 = Level1PageManager.Instance.uiController.firstBar.Find("Tool3");
            tool3.GetComponent<UGUIDrag>().enabled = true;
            tool3.Find("Image").GetComponent<Image>().color = Color.white;
            var tool4 = Level1PageManager.Instance.uiController.firstBar.Find("Tool4");
            tool4.GetComponent<UGUIDrag>().enabled = true;
            tool4.Find("Image").GetComponent<Image>().color = Color.white;
        }
	}
    IEnumerator HoverClothesBack(CollisionTriggerTool tool)
    {
        yield return new WaitForSeconds(0.1f);
        BlockLayer.Show("HUGS1006/BlockLayer2");
        Level1PageManager.Instance.storyController.changeClothes();
        tool.drager.dragTarget.GetComponent<Image>().enabled = false;
        // Removing before adding keeps at most one subscription if the clothes are hovered more
        // than once.
        tool.drager.OnTweenOverAction -= ToolClothesBack;
        tool.drager.OnTweenOverAction += ToolClothesBack;
        // The callback is hooked before the tool is sent back, so this return is the one that
        // triggers it.
        tool.drager.BackPosition();
        tool.SetDragEnable(true);
        tool.enabled = true;
    }

    public void OnHoverRubbish(CollisionTriggerTool tool)
    {

        m_BeginSweep = true;
        tool.enabled = false;
        tool.SetDragEnable(false);
        // The collider name chooses a child of the drag target: "rubbish2" gives GetChild(2), and
        // an unmatched name stays at 0. Child 4 is the broom.
        int index = 0;
        if (tool.currentCollider.name == "rubbish1")
        {
            index = 1;
        }
        else if (tool.currentCollider.name == "rubbish2")
        {
            index = 2;
        }
        else if (tool.currentCollider.name == "rubbish3")
        {
            index = 3;
        }
        Transform target = tool.drager.dragTarget;
        // The tool moves to the collider, offset by (1,1,0) in world units, over 0.2s before the
        // sweep starts.
        target.DOMove(tool.currentCollider.transform.position + new Vector3(1f, 1f, 0), 0.2f).OnComplete(delegate
        {
            tool.currentCollider.gameObject.SetActive(false);
            Transform rubbish = target.GetChild(index);
            Transform besom = target.GetChild(4);
            rubbish.gameObject.SetActive(true);
            rubbish.DOLocalMove(rubbish.localPosition + new Vector3(50, 50, 0), 1f);
            Sequence seq = DOTween.Sequence();
            seq.AppendCallback(delegate {
                AudioManager.Instance.PlaySoundEffect("Tool/blusher_use");
            });
            // Six swings of 0.2s each, alternating between +10 and -10 degrees, make the sweep
            // last 1.2s.
            seq.Append(besom.DOLocalRotate(new Vector3(0, 0, 10f), 0.2f));
            seq.Append(besom.DOLocalRotate(new Vector3(0, 0, -10f), 0.2f));
            seq.Append(besom.DOLocalRotate(new Vector3(0, 0, 10f), 0.2f));
            seq.Append(besom.DOLocalRotate(new Vector3(0, 0, -10f), 0.2f));
            seq.Append(besom.DOLocalRotate(new Vector3(0, 0, 10f), 0.2f));
            seq.Append(besom.DOLocalRotate(new Vector3(0, 0, -10f), 0.2f));
            seq.Play();

            tool.HideDraggingTip();
            besom.GetComponentInChildren<ParticleSystem>().Play();
            // Input stays blocked during the sweep, and the BlockLayer.Remove call in the
            // completion callback below releases it.
            BlockLayer.Show("HUGS1006/BlockLayer2");
            // The callback is attached in the same frame the sequence starts, so it is set before
            // the 1.2s sequence can finish.
            seq.OnComplete(delegate ()
            {
                // The collider's position is read for the particle before the collider object is
                // destroyed below.
                Level1PageManager.Instance.quanpingsmallParticle.transform.position = tool.currentCollider.transform.position;
                Level1PageManager.Instance.quanpingsmallParticle.Play();
                AudioManager.Instance.PlaySoundEffect("UI/shiny");
                target.GetComponentInChildren<ParticleSystem>().Stop();
                GameObject.Destroy(tool.currentCollider.gameObject);
                tool.enabled = false;
                tool.SetDragEnable(true);
                tool.enabled = true;
                tool.drager.BackPosition();
                m_BeginSweep = false;
                besom.gameObject.SetActive(false);
                rubbish.GetComponent<Image>().enabled = false;
                m_RubbishCount++;
                // Only the third cleared pile arms OnRubbishToolBack, so step 2 completes on the
                // return after it.
                if (m_RubbishCount == 3)
                {
                    tool.drager.OnTweenOverAction -= OnRubbishToolBack;
                    tool.drager.OnTweenOverAction += OnRubbishToolBack;
                }
                BlockLayer.Remove();
            });
        });
    }
    private void OnRubbishToolBack(UGUIDrag drager)
    {
        drager.OnTweenOverAction -= OnRubbishToolBack;
        drager.enabled = false;
        if (!Level1PageManager.Instance.STEP_2)
        {
            Level1PageManager.Instance.quanpingParticle.Play();
            Level1PageManager.Instance.STEP_2 = true;
            Level1PageManager.Instance.CheckLevelComplete();
            Level1PageManager.Instance.viewController.yes[1].gameObject.SetActive(true);
            AudioManager.Instance.PlaySoundEffect("UI/magic");
            OnCheckClean();
        }
    }
    public void StartSweep(Transform besom)
    {
        // EndSweep does not hide the broom while m_BeginSweep is set; the sweep's completion
        // callback hides it instead.
        besom.gameObject.SetActive(true);
    }
    public void EndSweep(Transform besom)
    {
        if (!m_BeginSweep)
        {
            besom.gameObject.SetActive(false);
        }
    }
    public void OnHoverDuster(CollisionTriggerTool tool)
    {
        // Each call makes the target 0.015 smaller and adds 0.005 to cleanCompleteRate. A target
        // at scale 0.1 reaches 0.01 on the sixth call, passes the 0.0136 check and is destroyed.
        AudioManager.Instance.PlayMusic("Tool/swab",1,false,false,true);
        float newScale = tool.currentCollider.transform.localScale.x-0.015f;
        tool.currentCollider.transform.localScale = new Vector3(newScale, newScale, newScale);
        cleanCompleteRate += 0.005f;
        if (newScale <= 0.0136f)
        {
            Level1PageManager.Instance.togetherParticle.transform.position = tool.currentCollider.transform.position;
            Level1PageManager.Instance.togetherParticle.Play();
            AudioManager.Instance.PlaySoundEffect("UI/shiny");
            GameObject.Destroy(tool.currentCollider.gameObject);
            m_cleanCount++;
            // The step-3 callback is armed only when the count is exactly 3.
            if (m_cleanCount == 3)
            {
                tool.drager.OnTweenOverAction -= OnToolDusterBack;
                tool.drager.OnTweenOverAction += OnToolDusterBack;
            }
        }
    }
    private void OnToolDusterBack(UGUIDrag drager)
    {
        drager.OnTweenOverAction -= OnToolDusterBack;
        drager.enabled = false;
        if (!Level1PageManager.Instance.STEP_3)
        {
            Level1PageManager.Instance.quanpingParticle.Play();
            Level1PageManager.Instance.STEP_3 = true;
            Level1PageManager.Instance.CheckLevelComplete();
            Level1PageManager.Instance.viewController.yes[2].gameObject.SetActive(true);
            AudioManager.Instance.PlaySoundEffect("UI/magic");
            OnCheckClean();
        }
    }

    public void StopCleanWater()
    {
        AudioManager.Instance.StopMusicByPath("Tool/swab");
    }

    public void OnHoverBesmirch(CollisionTriggerTool tool)
    {
        // Each call lowers the smudge's alpha by 0.01 and adds 0.01 to sweepCompleteRate, so a
        // smudge starting at alpha 1 takes about 99 calls to clear. Any single cleared smudge arms
        // step 4.
        AudioManager.Instance.PlayMusic("Tool/Clean Window",1,true,false,true);
        SpriteRenderer spriteRenderer = tool.currentCollider.transform.GetComponent<SpriteRenderer>();
        Color color = spriteRenderer.color;
        color.a -= 0.01f;
        spriteRenderer.color = color;
        sweepCompleteRate += 0.01f; 
        if(color.a <= 0.01f)
        {
            Level1PageManager.Instance.togetherParticle.transform.position = tool.currentCollider.transform.position;
            Level1PageManager.Instance.togetherParticle.Play();
            AudioManager.Instance.PlaySoundEffect("UI/shiny");
            GameObject.Destroy(tool.currentCollider.gameObject);
            tool.drager.OnTweenOverAction -= OnToolBesmirchBack;
            tool.drager.OnTweenOverAction += OnToolBesmirchBack;
        }
    }
    private void OnToolBesmirchBack(UGUIDrag drager)
    {
        drager.OnTweenOverAction -= OnToolBesmirchBack;
        drager.enabled = false;
        if (!Level1PageManager.Instance.STEP_4)
        {
            Level1PageManager.Instance.quanpingParticle.Play();
            Level1PageManager.Instance.STEP_4 = true;
            Level1PageManager.Instance.CheckLevelComplete();
            Level1PageManager.Instance.viewController.yes[3].gameObject.SetActive(true);
            AudioManager.Instance.PlaySoundEffect("UI/magic");
            OnCheckClean();
        }
    }

    public void StopCleanGlassSound()
    {
        AudioManager.Instance.StopMusicByPath("Tool/Clean Window");
    }

    public void OnCheckClean()
    {
        // Each of the step 2 to 4 callbacks calls this, so only the last of the three to finish
        // unlocks Tool5 and plays the girl's "breath_1".
        if (Level1PageManager.Instance.STEP_2 && Level1PageManager.Instance.STEP_3 && Level1PageManager.Instance.STEP_4)
        {
            var tool5 = Level1PageManager.Instance.uiController.firstBar.Find("Tool5");
            tool5.GetComponent<UGUIDrag>().enabled = true;
            tool5.Find("Image").GetComponent<Image>().color = Color.white;
            Level1PageManager.Instance.storyController.girl.Play("breath_1");
        }
    }

    public void OnHoverCoffee(CollisionTriggerTool tool)
    {
        tool.enabled = false;
        tool.SetDragEnable(false);
        StartCoroutine(HoverCoffeeBack(tool));
    }

    void ToolCoffeeBack(UGUIDrag drager)
    {
        drager.OnTweenOverAction -= ToolCoffeeBack;
        drager.enabled = false;
        BlockLayer.Remove();
        // The count is read before it is increased. Returns 0 to 3 swap sibling Tool(n+5) for
        // Tool(n+6): a count of 0 hides Tool5 and shows Tool6, and a count of 3 hides Tool8 and
        // shows Tool9. The fifth return, at a count of 4, completes step 5.
        if (m_coffeeCount >= 4)
        {
            drager.dragTarget.GetComponent<Image>().enabled = true;
            if (!Level1PageManager.Instance.STEP_5)
            {
                Level1PageManager.Instance.quanpingParticle.Play();

                Level1PageManager.Instance.STEP_5 = true;
                Level1PageManager.Instance.CheckLevelComplete();
                Level1PageManager.Instance.viewController.yes[4].gameObject.SetActive(true);
                AudioManager.Instance.PlaySoundEffect("UI/magic");
            }
        }
        else
        {
            drager.transform.parent.Find("Tool" + (m_coffeeCount + 5)).gameObject.SetActive(false);
            drager.transform.parent.Find("Tool" + (m_coffeeCount + 6)).gameObject.SetActive(true);
        }
        m_coffeeCount++;
    }

    IEnumerator HoverCoffeeBack(CollisionTriggerTool tool)
    {
        yield return new WaitForSeconds(0.1f);
        BlockLayer.Show("HUGS1006/BlockLayer2");
        // The drag image scales and moves onto the collider over 0.2s. The collider's own sprite
        // is then shown and the drag image hidden, so the scene object takes the icon's place.
        tool.drager.dragTarget.DOScale(tool.currentCollider.transform.localScale, 0.2f);
        tool.drager.dragTarget.DOMove(tool.currentCollider.transform.position, 0.2f).OnComplete(delegate
        {
            tool.currentCollider.GetComponent<SpriteRenderer>().enabled = true;
            tool.drager.dragTarget.GetComponent<Image>().enabled = false;
            tool.drager.OnTweenOverAction -= ToolCoffeeBack;
            tool.drager.OnTweenOverAction += ToolCoffeeBack;
            tool.drager.BackPosition();
            tool.SetDragEnable(true);
            tool.enabled = true;
            Level1PageManager.Instance.togetherParticle.transform.position = tool.currentCollider.transform.position;
            Level1PageManager.Instance.togetherParticle.Play();
            AudioManager.Instance.PlaySoundEffect("UI/shiny");
        });
    }
}

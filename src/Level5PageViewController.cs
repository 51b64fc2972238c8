/*
 * Runs the level 5 dress-up scene. Drag tools report hovers here, and each handler animates the
 * tool, changes Bones2D slots on the model, and sends the tool back. A handler subscribed to
 * OnTweenOverAction unsubscribes itself when it runs. Finishing a step sets a STEP flag on the
 * page manager once, plays effects, shows the matching yes marker and calls CheckLevelComplete.
 * OnRefreshButton picks a makeup category and reloads its eight button icons. ChangeShin then
 * loads the chosen texture into the shared material and the armature.
 */
using UnityEngine;
using System.Collections;
using DG.Tweening;
using UnityEngine.UI;
using System.Collections.Generic;
using UnityEngine.EventSystems;

public class Level5PageViewController : BaseView
{
	[Space(10)]
	public SpriteRenderer bg1, bg2;
	public Transform model;
	public Transform slots;
	public Animator girl;
	public Material mat;

	public Button[] makeupButton;
	public Transform[] yes;

	/// <summary>
	/// Grows by 0.005 per comb hover and is not reset here; four rounds of 50 hovers bring it to
	/// about 1.0, a full progress bar.
	/// </summary>
	public float combCompleteRate = 0;
	/// <summary>
	/// Counts hovers within the current round of 50.
	/// </summary>
	int m_combTick = 0;

	/// <summary>
	/// Which of the four hair stages the next finished round applies.
	/// </summary>
	int m_hairIndex = 0;
	/// <summary>
	/// 1-based index of the highlighted makeup button; 0 means none, so no earlier highlight is
	/// cleared.
	/// </summary>
	int m_SelectIndex = 0;
	int m_TypeIndex = 0;
	/// <summary>
	/// Folder names per category. m_Skinname holds the matching slot and texture names, parallel by
	/// index with m_TypeIndex.
	/// </summary>
	string[] m_Toolname = {"eyeshadow", "mascara", "blusher", "rouge"};
	string[] m_Skinname = {"eyeshadw", "mascara", "blush", "lip"};

	public void Init()
    {
        //init bg
		bg1.sprite = BasePageManager.loadedSprite["HUGS1006/Lv5/bg.jpg"];
		bg2.sprite = BasePageManager.loadedSprite["HUGS1006/Lv5/restroom.png"];
    }

	public void ShowLisa()
	{
	}

	public void ZoomInModel()
	{
		model.DOScale(2, 1);
		model.DOMoveY(-5, 1);
	}

	public void ZoomOutModel()
	{
		// Stops a running zoom-in so both tweens don't drive scale and position at once.
		model.DOKill();
		model.DOScale(1, 1);
		model.DOMoveY(0, 1);
	}

	public void OnHoverComb(CollisionTriggerTool tool)
	{
		m_combTick++;
		combCompleteRate += 0.005f;
		AudioManager.Instance.PlayMusic("Tool/comb_use", 1f, true, false, true);

		// Every 50th tick moves the hair one stage. Stage 0 switches three slots. Stages 1 and 2
		// step hair_1 to displays 1 and 0, and stage 3 hides hair_1 and ends combing.
		if(m_combTick == 50) {
			m_combTick = 0;

			if(m_hairIndex == 0) {
				slots.Find("hair_hair1").GetComponent<Bones2D.Slot>().displayIndex = 1;
				slots.Find("hair_hair1_1").GetComponent<Bones2D.Slot>().displayIndex = 1;
				slots.Find("hair_1").GetComponent<Bones2D.Slot>().displayIndex = 2;
			} else if(m_hairIndex == 1) {
				slots.Find("hair_1").GetComponent<Bones2D.Slot>().displayIndex = 1;
			} else if(m_hairIndex == 2) {
				slots.Find("hair_1").GetComponent<Bones2D.Slot>().displayIndex = 0;
			} else if(m_hairIndex == 3) {
				slots.Find("hair_1").gameObject.SetActive(false);

				// Removing before adding leaves exactly one OnCombBack subscribed even if this
				// runs again.
				tool.drager.OnTweenOverAction -= OnCombBack;
				tool.drager.OnTweenOverAction += OnCombBack;
				tool.drager.BackPosition();
				ZoomOutModel();

				// Deactivating the collider stops further comb hovers. The progress bar is hidden
				// at the same time.
				tool.currentCollider.gameObject.SetActive(false);
				Level5PageManager.Instance.uiController.ToolProcessEnd();

				Level5PageManager.Instance.quanpingsmallParticle.transform.position = tool.currentCollider.transform.position;
				Level5PageManager.Instance.quanpingsmallParticle.Play();
				AudioManager.Instance.StopMusicByPath("Tool/comb_use");
			}

			AudioManager.Instance.PlaySoundEffect("UI/shiny");
			m_hairIndex++;
		}
	}

	void OnCombBack(UGUIDrag drager)
	{
		// Runs once the comb is back. Disabling the drag keeps the comb from being used again, and
		// the STEP_1 check keeps the reward from firing twice.
		drager.OnTweenOverAction -= OnCombBack;
		drager.enabled = false;
		
		if(!Level5PageManager.Instance.STEP_1) {
			Level5PageManager.Instance.quanpingParticle.Play();
			Level5PageManager.Instance.STEP_1 = true;
			Level5PageManager.Instance.CheckLevelComplete();
			Level5PageManager.Instance.viewController.yes[0].gameObject.SetActive(true);
			AudioManager.Instance.PlaySoundEffect("UI/magic");
		}
	}

	public void StopToolSound()
	{
		AudioManager.Instance.StopMusicByPath("Tool/comb_use");
	}

	public void OnHoverZone(CollisionTriggerTool tool)
	{
		// The tool is frozen while a sequence moves it through the zone's first four children, 0.4
		// s each, 1.6 s in all. The zone needs at least four children.
		tool.enabled = false;
		tool.SetDragEnable(false);

		Sequence seq = DOTween.Sequence();
		Transform zone = tool.currentCollider.transform;
		seq.Append(tool.drager.dragTarget.DOMove(zone.GetChild(0).position, 0.4f));
		seq.Append(tool.drager.dragTarget.DOMove(zone.GetChild(1).position, 0.4f));
		seq.Append(tool.drager.dragTarget.DOMove(zone.GetChild(2).position, 0.4f));
		seq.Append(tool.drager.dragTarget.DOMove(zone.GetChild(3).position, 0.4f));
		seq.Play();
		BlockLayer.Show("HUGS1006/BlockLayer2");
		// On completion the tool is sent back and re-enabled, the blusher sound stops, and the
		// model zooms in.
		seq.OnComplete(() =>
		{
			tool.drager.OnTweenOverAction -= OnZoneToolBack;
			tool.drager.OnTweenOverAction += OnZoneToolBack;
			tool.drager.BackPosition();
			tool.SetDragEnable(true);
			tool.enabled = true;
			AudioManager.Instance.StopMusicByPath("Tool/blusher_use");
			ZoomInModel();
		});
	}

	void OnZoneToolBack(UGUIDrag drager)
	{
		// Once the tool is back, the block layer from OnHoverZone is removed and the second bar
		// opens.
		drager.OnTweenOverAction -= OnZoneToolBack;
		BlockLayer.Remove(0);
		Level5PageManager.Instance.uiController.ShowSecondBar();
	}

	public void OnHoverDress(CollisionTriggerTool tool)
	{
		tool.enabled = false;
		tool.SetDragEnable(false);
		StartCoroutine(HoverDressBack(tool));
	}

	void ToolDressBack(UGUIDrag drager)
	{
		// Shows the tool image again, lifts the block layer, and swaps Tool6 for Tool7 on the
		// first bar. Unlike the bag, it marks no step.
		drager.OnTweenOverAction -= ToolDressBack;
		drager.enabled = false;
		drager.dragTarget.GetComponent<Image>().enabled = true;
		BlockLayer.Remove(0);
		Level5PageManager.Instance.uiController.firstBar.Find("Tool6").gameObject.SetActive(false);
		Level5PageManager.Instance.uiController.firstBar.Find("Tool7").gameObject.SetActive(true);
	}

	IEnumerator HoverDressBack(CollisionTriggerTool tool)
	{
		// After 0.1 s, the changfu slot is set to display 0 and the tool's image is hidden while
		// it flies back under a block layer.
		yield return new WaitForSeconds(0.1f);

		BlockLayer.Show("HUGS1006/BlockLayer2");
		slots.Find("changfu").GetComponent<Bones2D.Slot>().displayIndex = 0;
		tool.drager.dragTarget.GetComponent<Image>().enabled = false;
		tool.drager.OnTweenOverAction -= ToolDressBack;
		tool.drager.OnTweenOverAction += ToolDressBack;
		tool.drager.BackPosition();
		tool.SetDragEnable(true);
		tool.enabled = true;
	}

	public void OnHoverBag(CollisionTriggerTool tool)
	{
		tool.enabled = false;
		tool.SetDragEnable(false);
		StartCoroutine(HoverBagBack(tool));
	}

	void ToolBagBack(UGUIDrag drager)
	{
		// Same return path as the dress, but it also completes step 6 once and shows yes marker 5.
		drager.OnTweenOverAction -= ToolBagBack;
		drager.enabled = false;
		drager.dragTarget.GetComponent<Image>().enabled = true;
		BlockLayer.Remove(0);

		if(!Level5PageManager.Instance.STEP_6) {
			Level5PageManager.Instance.quanpingParticle.Play();
			Level5PageManager.Instance.STEP_6 = true;
			Level5PageManager.Instance.CheckLevelComplete();
			Level5PageManager.Instance.viewController.yes[5].gameObject.SetActive(true);
			AudioManager.Instance.PlaySoundEffect("UI/magic");
		}
	}

	IEnumerator HoverBagBack(CollisionTriggerTool tool)
	{
		yield return new WaitForSeconds(0.1f);

		// Shows the bag on the model, then sends the hidden tool back with ToolBagBack subscribed
		// once.
		BlockLayer.Show("HUGS1006/BlockLayer2");
		slots.Find("bag_u").gameObject.SetActive(true);
		tool.drager.dragTarget.GetComponent<Image>().enabled = false;
		tool.drager.OnTweenOverAction -= ToolBagBack;
		tool.drager.OnTweenOverAction += ToolBagBack;
		tool.drager.BackPosition();
		tool.SetDragEnable(true);
		tool.enabled = true;
	}

	public void OnRefreshButton(int index)
	{
		m_TypeIndex = index;

		if(m_SelectIndex > 0) {
			makeupButton[m_SelectIndex - 1].transform.parent.Find("select").gameObject.SetActive(false);
		}

		// Ids come from the category and even numbers in child order. With index 2 they are
		// Level5_list2_btn2, _btn4, _btn6 and so on, and each icon re-checks its lock.
		int id = 0;
		ToolIconButton[] ToolIcons = Level5PageManager.Instance.uiController.content.GetComponentsInChildren<ToolIconButton>();
		foreach(ToolIconButton ToolIcon in ToolIcons) {
			if(ToolIcon)
			{
				id += 2;
				ToolIcon.id = "Level5_list" + m_TypeIndex + "_btn" + id;
				ToolIcon.OnSetLock();
			}
		}

		StartCoroutine(LoadButtonTexture());
	}

	public void ChangeShin(int index)
	{
		AudioManager.Instance.PlaySoundEffect("UI/button_common2");

		if(m_SelectIndex > 0) {
			makeupButton[m_SelectIndex - 1].transform.parent.Find("select").gameObject.SetActive(false);
		}

		// index is 1-based. Category 1, index 3 highlights button 2 and loads
		// HUGS1006/Lv5/mascara/3.png under the streaming assets path.
		makeupButton[index - 1].transform.parent.Find("select").gameObject.SetActive(true);

		m_SelectIndex = index;
		var url = ResManager.streamingAssetPath + "HUGS1006/Lv5/" + m_Toolname[m_TypeIndex] + "/" + index + ".png";
		// The first pick in each category completes its step: STEP_2 to STEP_5 for categories 0 to
		// 3. Categories 0 to 2 also turn on their slot, category 3 doesn't, and later picks only
		// swap the texture.
		if(m_TypeIndex == 0 && !Level5PageManager.Instance.STEP_2) {
			Level5PageManager.Instance.quanpingParticle.Play();
			Level5PageManager.Instance.STEP_2 = true;
			Level5PageManager.Instance.CheckLevelComplete();
			yes[1].gameObject.SetActive(true);
			slots.Find(m_Skinname[m_TypeIndex]).gameObject.SetActive(true);
			AudioManager.Instance.PlayMusic("Level5/2. Just a little make up", 1f, false, false, true);
		} else if(m_TypeIndex == 1 && !Level5PageManager.Instance.STEP_3) {
			Level5PageManager.Instance.quanpingParticle.Play();
			Level5PageManager.Instance.STEP_3 = true;
			Level5PageManager.Instance.CheckLevelComplete();
			yes[2].gameObject.SetActive(true);
			slots.Find(m_Skinname[m_TypeIndex]).gameObject.SetActive(true);
			AudioManager.Instance.PlayMusic("Level5/3. Not too bad", 1f, false, false, true);
		} else if(m_TypeIndex == 2 && !Level5PageManager.Instance.STEP_4) {
			Level5PageManager.Instance.quanpingParticle.Play();
			Level5PageManager.Instance.STEP_4 = true;
			Level5PageManager.Instance.CheckLevelComplete();
			yes[3].gameObject.SetActive(true);
			slots.Find(m_Skinname[m_TypeIndex]).gameObject.SetActive(true);
			AudioManager.Instance.PlayMusic("Level5/4. Looks great", 1f, false, false, true);

		} else if(m_TypeIndex == 3 && !Level5PageManager.Instance.STEP_5) {
			Level5PageManager.Instance.quanpingParticle.Play();
			Level5PageManager.Instance.STEP_5 = true;
			Level5PageManager.Instance.CheckLevelComplete();
			yes[4].gameObject.SetActive(true);
			AudioManager.Instance.PlayMusic("Level5/5. This color is good", 1f, false, false, true);
		}
		// Started on the story controller, so the load runs as that component's coroutine.
		Level5PageManager.Instance.storyController.StartCoroutine(ChangeSkin(m_Skinname[m_TypeIndex], url));
	}

	IEnumerator LoadButtonTexture(System.Action callBack = null)
    {
		// Loads icons 1 to 8 of the current category one after another, so makeupButton needs at
		// least eight entries.
		for(int i = 1; i <= 8; i++)
        {
			var url = ResManager.streamingAssetPath + "HUGS1006/Lv5/" + m_Toolname[m_TypeIndex] + "/icon/" + i + ".png";

            var www = new WWW(url);

            yield return www;

            if (www.isDone)
            {
                // A previous unpacked sprite and its texture are destroyed before being replaced,
                // so textures from earlier loads are freed.
                if (makeupButton[i - 1].image.sprite && !makeupButton[i - 1].image.sprite.packed && makeupButton[i - 1].image.sprite.texture)
                {
                    DestroyImmediate(makeupButton[i - 1].image.sprite.texture);
                    DestroyImmediate(makeupButton[i - 1].image.sprite);
                }

                Texture2D tempTexture = www.textureNonReadable;
                // Centre pivot at 100 pixels per unit; the button is resized to the texture's
                // pixel size.
                makeupButton[i - 1].image.sprite = Sprite.Create(tempTexture, new Rect(0, 0, tempTexture.width, tempTexture.height), Vector2.one * 0.5f, 100);
                makeupButton[i - 1].GetComponent<RectTransform>().sizeDelta = new Vector2(tempTexture.width, tempTexture.height);
            }

			// The callback, if given, runs after each of the eight icons, not once at the end.
			if(callBack != null) {
				callBack();
			}

			www.Dispose();
        }
    }

	public IEnumerator ChangeSkin(string meshName, string url, System.Action callBack = null)
    {
        var www = new WWW(url);

        yield return www;

        if (www.isDone)
        {
            Texture2D tempTexture = www.textureNonReadable;
			// The texture is set on the shared material under the slot name, then passed to the
			// armature for that mesh; the callback runs after the isDone check either way.
			mat.SetTexture(meshName, tempTexture);
			Bones2D.Armature arm = girl.transform.GetComponent<Bones2D.Armature>();
			arm.ChangeSpriteFrame(meshName, tempTexture, mat, true);
        }

		if(callBack != null) {
			callBack();
		}

        www.Dispose();
    }
}

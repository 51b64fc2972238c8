/*
 * Drives the level's main scene view. Init assigns the background sprites from the page manager's
 * preloaded sprite table, then starts loading eight paper images from streaming assets onto the
 * makeup buttons. OnCreamComplete fades out a scribble tool's painted layer and hooks the tool's
 * return tween. When that tween ends, the handler shows the complete button, a particle burst and
 * the first yes marker. OnRefreshButton renames the tool list buttons for the chosen type and
 * reloads the button textures.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class Level7PageViewController : BaseView
{
    [Space]
    public SpriteRenderer bg;
    [Space]
    public SpriteRenderer popbg;
    [Space]
    public SpriteRenderer back;
    public Transform model;
    public Button[] makeupButton;
    public Transform[] yes;
    /// <summary>
    /// Paper image index that the photo popup reads when it builds its paper file path; nothing in
    /// this file changes it.
    /// </summary>
    public int m_PaperIndex = 0;
    int m_SelectIndex;
    int m_TypeIndex;

    public void Init()
    {
        bg.sprite = BasePageManager.loadedSprite["HUGS1006/Lv7/bg.jpg"];
        popbg.sprite = BasePageManager.loadedSprite["HUGS1006/Lv7/popbg.png"];
        back.sprite = BasePageManager.loadedSprite["HUGS1006/Lv7/back.png"];
        StartCoroutine(LoadButtonTexture());
    }

    public void ShowLisa()
    {
    }

    public void OnCreamComplete(ScribbleTool tool)
    {
        Level7PageManager.Instance.quanpingsmallParticle.transform.position = new Vector3(0.71f, 1.7f, 0);
        Level7PageManager.Instance.quanpingsmallParticle.Play();
        AudioManager.Instance.PlaySoundEffect("UI/shiny");
        // Alpha is forced to 1 so the fade loop starts from full opacity.
        tool.painterCanvas.canvasAlpha = 1;
        StartCoroutine(SunScreanFadeOut(tool));
    }

    IEnumerator SunScreanFadeOut(ScribbleTool tool)
    {
        if (tool.painterCanvas.isInited)
        {
            // Removing before adding keeps a single subscription when this runs more than once for
            // the same tool.
            tool.drager.OnTweenOverAction -= OnToolSunScreanBack;
            tool.drager.OnTweenOverAction += OnToolSunScreanBack;

            // Lowers alpha by 0.01 per step, so step 30 sets 0.7. A step waits a frame only when
            // it actually lowers the alpha, and the loop stops at 0.01, not 0.
            for (int step = 0; step < 100; step++)
            {
                if (tool.painterCanvas.canvasAlpha > (1 - step * 0.01f))
                {
                    tool.painterCanvas.canvasAlpha = 1 - step * 0.01f;
                    yield return new WaitForEndOfFrame();
                }
            }
        }
    }

    void OnToolSunScreanBack(UGUIDrag drager)
    {
        // Unsubscribes itself so a later return tween of this drager does not fire it again.
        drager.OnTweenOverAction -= OnToolSunScreanBack;
        drager.enabled = false;
        Level7PageManager.Instance.uiController.btnComplete.gameObject.SetActive(true);
        Level7PageManager.Instance.quanpingParticle.Play();
        Level7PageManager.Instance.viewController.yes[0].gameObject.SetActive(true);
        AudioManager.Instance.PlaySoundEffect("UI/magic");
    }

    public void OnRefreshButton(int index)
    {
        m_TypeIndex = index;
        // m_SelectIndex is 1-based here: a value of 3 clears the select marker beside
        // makeupButton[2], and 0 means there is nothing to clear.
        if (m_SelectIndex > 0)
        {
            makeupButton[m_SelectIndex - 1].transform.parent.Find("select").gameObject.SetActive(false);
        }
        int num = 0;
        ToolIconButton[] btns = Level7PageManager.Instance.uiController.content.GetComponentsInChildren<ToolIconButton>();
        foreach (ToolIconButton btn in btns)
        {
            if (btn)
            {
                // Ids take even numbers in child order, so for type 3 the buttons become
                // Level7_list3_btn2, Level7_list3_btn4 and so on. Null entries are skipped and use
                // no number.
                num += 2;
                btn.id = "Level7_list" + m_TypeIndex + "_btn" + num;
                btn.OnSetLock();
            }
        }

        StartCoroutine(LoadButtonTexture());
    }


    IEnumerator LoadButtonTexture(System.Action callBack = null)
    {
        // Loads paper/1.png to paper/8.png in order into makeupButton[0] to [7], waiting for each
        // request in turn, so the array needs at least eight entries.
        for (int i = 1; i <= 8; i++)
        {
            string url = ResManager.streamingAssetPath + "HUGS1006/Lv7/paper/" + i + ".png";
            WWW www = new WWW(url);
            yield return www;
            if (www.isDone)
            {
                // Destroys the previous runtime-created sprite and texture before replacing them;
                // packed sprites are left alone.
                if (makeupButton[i - 1].image.sprite && !makeupButton[i - 1].image.sprite.packed && makeupButton[i - 1].image.sprite.texture)
                {
                    DestroyImmediate(makeupButton[i - 1].image.sprite.texture, false);
                    DestroyImmediate(makeupButton[i - 1].image.sprite, false);
                }

                Texture2D tex = www.textureNonReadable;
                makeupButton[i - 1].image.sprite = Sprite.Create(tex, new Rect(0, 0, tex.width, tex.height), Vector2.one * 0.5f, 100, 0, SpriteMeshType.FullRect);
                // Sizes the button to the image's pixel dimensions.
                makeupButton[i - 1].GetComponent<RectTransform>().sizeDelta = new Vector2(tex.width, tex.height);
            }
            // The callback runs after each of the eight loads, not once at the end.
            if (callBack != null)
            {
                callBack();
            }
            www.Dispose();
        }
    }
}

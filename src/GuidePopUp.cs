/*
 * Runs a two-page guide pop-up. OnStart loads the background and both text images. OnClickNext
 * hides the first text and shows the second. OnClickClose starts the phone ring, has the level 6
 * UI controller change the model and start the game, then closes.
 */
using UnityEngine;
using UnityEngine.UI;

public class GuidePopUp : BasePopUp
{
    public Image bg;
    public Image text1, text2;

    protected override void OnStart()
    {
        base.OnStart();
        
        bg.sprite = loadedSprite["HUGS1006/Lv7/popbg.png"];
        text1.sprite = loadedSprite["HUGS1006/Lv6/text1.png"];
        text2.sprite = loadedSprite["HUGS1006/Lv6/text2.png"];
    }

	public void OnClickNext()
	{
		AudioManager.Instance.PlaySoundEffect("UI/button_common");
		// Nothing in this class shows text1 again, so clicking again leaves text2 on screen.
		text1.gameObject.SetActive(false);
		text2.gameObject.SetActive(true);
	}

    public void OnClickClose()
    {
        AudioManager.Instance.PlaySoundEffect("UI/button_common");
		AudioManager.Instance.PlayMusic("Tool/phone ring", 1f, true, false, true);
		Level6PageManager.Instance.uiController.ChangeModel(true);
		Level6PageManager.Instance.uiController.OnGameStart();
		Close();
    }

    public override void Close()
    {
        base.Close();
    }
}

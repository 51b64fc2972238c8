/*
 * Shows the phone's text messages in three groups. m_msgIndex, counting from 1, picks both the
 * child of message to scroll to and the voice clip to play, and indexes m_timeInterval one lower.
 * After messages 3, 6 and 10 the popup shrinks away and resumes the story; after any other
 * message, btnNext waits for a tap. ZoomIn, called on the next answered call, scales the popup
 * back and continues with the following message.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using DG.Tweening;

public class PhonePopUp : BasePopUp
{
    public Image bg;
    public RectTransform message;
    public Button btnNext;
    public RectTransform handTip;

    int m_msgIndex = 1;

    /// <summary>
    /// Time to wait for each message's voice clip: entry n-1 is for message n, and the ten entries
    /// cover messages 1 to 10.
    /// </summary>
    float[] m_timeInterval = new float[] { 0.8f, 2.8f, 8f, 0.9f, 6.1f, 3.7f, 1f, 2f, 5.9f, 1.7f};

    protected override void OnStart()
    {
        base.OnStart();

        bg.sprite = loadedSprite["HUGS1006/Lv6/phone.png"];

        StartCoroutine(ShowMessage());
    }

    public void OnClickNext()
    {
        handTip.gameObject.SetActive(false);
        btnNext.gameObject.SetActive(false);
        StartCoroutine(ShowMessage());
    }

    IEnumerator ShowMessage()
    {
        yield return new WaitForSeconds(0.75f);

        // Scrolls the list so the current message sits at a fixed spot; for a child at y = -400
        // the list moves to 400 - 285 = 115.
        message.DOLocalMoveY(message.GetChild(m_msgIndex).localPosition.y * -1 - 285, 0.25f);

        AudioManager.Instance.PlaySoundEffect("Tool/EMail");
        yield return new WaitForSeconds(0.25f);

        AudioManager.Instance.PlayMusic("Level6/msg" + m_msgIndex);

        // For message 3 the whole step takes 0.75 + 0.25 + 8 + 0.8 = 9.8 seconds before the next
        // prompt.
        yield return new WaitForSeconds(m_timeInterval[m_msgIndex-1]);
        yield return new WaitForSeconds(0.8f);

        if(m_msgIndex == 1 && handTip)
        {
            handTip.gameObject.SetActive(true);
            handTip.DORotate(new Vector3(0, 0, 20), 1f).SetLoops(-1, LoopType.Restart);
        }
        handTip.gameObject.SetActive(true);
        if(m_msgIndex == 3 || m_msgIndex == 6 || m_msgIndex == 10)
        {
            ZoomOut();
        }
        else
        {
            btnNext.gameObject.SetActive(true);
        }

        m_msgIndex++;
    }

    public void ZoomIn()
    {
        AudioManager.Instance.PlaySoundEffect("UI/pop_up_open");
        transform.DOScale(Vector3.one, 0.8f).SetEase(Ease.OutQuart);
        btnNext.gameObject.SetActive(false);
        StartCoroutine(ShowMessage());
    }

    public void ZoomOut()
    {
        handTip.gameObject.SetActive(false);
        btnNext.gameObject.SetActive(false);
        AudioManager.Instance.PlaySoundEffect("UI/pop_up_close");
        // The story resumes only once the shrink finishes, with the characters scaled back before
        // ShowAnim runs its next step.
        transform.DOScale(Vector3.zero, 0.35f).SetEase(Ease.OutQuart).OnComplete(() =>
        {
            Level6PageManager.Instance.uiController.ChangeModel(false);
            Level6PageManager.Instance.storyController.StartCoroutine(Level6PageManager.Instance.storyController.ShowAnim());
        });
    }

    public override void Close()
    {
        base.Close();
    }

}

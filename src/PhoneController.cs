/*
 * Plays a ringing phone pop-up. Half a second after it shows, a ringtone loops and the ringing
 * phone wobbles with a pulsing signal. Tapping it stops the ring and the effects, then closes the
 * pop-up and starts the story animation on Level6PageManager.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class PhoneController : BasePopUp
{
    public RectTransform phone1, signal, handTip;
    public Button phone2;

    protected override void OnStart()
    {
        base.OnStart();
    }

    protected override void OnShow()
    {
        base.OnShow();
        StartCoroutine(Init());
    }

    IEnumerator Init()
    {
        yield return new WaitForSeconds(0.5f);
        AudioManager.Instance.PlayMusic("Tool/phone ring", 1, true, false, true);
        phone1.gameObject.SetActive(false);
        phone2.gameObject.SetActive(true);
        phone2.transform.DORotate(new Vector3(0, 0, 5), 0.5f).SetLoops(-1, LoopType.Yoyo);
        signal.gameObject.SetActive(true);
        signal.DOScale(Vector3.one * 1.1f, 1f).SetLoops(-1, LoopType.Restart);
    }

    public void HideHandTip() {
        handTip.DOKill();
        handTip.gameObject.SetActive(false);
    }

    public void OnBtnPhone()
    {
        AudioManager.Instance.StopMusicByPath("Tool/phone ring");
        phone2.transform.DOKill();
        signal.gameObject.SetActive(false);
        // Disabling the button stops a second tap from starting another Complete.
        phone2.enabled = false;
        StartCoroutine(Complete());
    }

    IEnumerator Complete()
    {
        yield return new WaitForSeconds(0.5f);
        onCloseEvent.AddListener(() =>
        {
			// The coroutine is started on storyController so it keeps running after this pop-up
			// goes away.
			Level6PageManager.Instance.storyController.StartCoroutine(Level6PageManager.Instance.storyController.ShowAnim());
        });
        Close();
    }
}

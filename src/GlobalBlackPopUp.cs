/*
 * Keeps at most one full-screen cover, reached through a static reference that Awake sets when the
 * prefab is instantiated. Show puts up a black cover, either at once or by fading it in.
 * ShowLoading puts up a loading image instead. Remove destroys whichever cover exists and clears
 * the reference.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using System;

public class GlobalBlackPopUp : MonoBehaviour
{
    private static GlobalBlackPopUp _Instance;
    public Image img;

    public Sprite loadingSprite;

    void Awake()
    {
        _Instance = this;
    }

    public static void Show(bool isFade = false, Action callBack = null)
    {
        if (_Instance == null)
        {
            // Instantiate runs Awake on the new copy, which sets _Instance, so the lines below act
            // on this copy. If a cover already exists, Show does nothing and callBack is not run.
            var pop = GameObject.Instantiate<GlobalBlackPopUp>(Resources.Load<GlobalBlackPopUp>("HUGS1006/Black"));
            if (isFade)
            {
                _Instance.img.DOKill();
                _Instance.img.color = Color.clear;

                var seq = DOTween.Sequence();
                seq.Append(_Instance.img.DOFade(1, 0.3f));
                // With a fade, the callback fires 0.8 seconds after the call: 0.3 seconds of fade
                // plus 0.5 seconds of hold.
                seq.AppendInterval(0.5f);
                seq.OnComplete(() =>
                {
                    if (callBack != null)
                    {
                        callBack();
                    }
                });
                seq.Play();
            }
            else
            {
                _Instance.img.DOKill();
                _Instance.img.color = Color.black;
                if (callBack != null)
                {
                    callBack();
                }
            }
        }
    }

    public static void Remove()
    {
        if (_Instance)
        {
            GameObject.Destroy(_Instance.gameObject);
            _Instance = null;
        }
    }

    public static void ShowLoading(Action callBack = null)
    {
        if (_Instance == null)
        {
            var pop = GameObject.Instantiate<GlobalBlackPopUp>(Resources.Load<GlobalBlackPopUp>("HUGS1006/Black"));
            _Instance.img.color = Color.white;
            _Instance.img.sprite = _Instance.loadingSprite;
            pop.img.DOFade(1.1f, 1).OnComplete(() =>
            {
                if (callBack != null)
                {
                    callBack();
                }
            });
        }
        else
        {
            // An existing cover has its running tweens stopped and is faded to full opacity over
            // 0.4 seconds before the callback runs.
            _Instance.img.DOKill();
            _Instance.img.DOFade(1, 0.4f).OnComplete(() =>
            {
                if (callBack != null)
                {
                    callBack();
                }
            });
        }
    }
}

/*
 * Gives the logo a squash-and-stretch wobble with a sound when tapped, using the x scale read in
 * Start as the base size.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.EventSystems;

public class LogoController : MonoBehaviour, IPointerClickHandler
{
    private float m_scale;

    // Use this for initialization
    void Start()
    {
        m_scale = transform.localScale.x;
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        // With the component disabled, the event system sends no more clicks until the 0.5 s
        // wobble ends. With a base of 1, the scale goes 1.05 by 0.95, then 0.95 by 1.05, then 1 by
        // 1.
        enabled = false;

        AudioManager.Instance.PlayMusic("Home/breakup", fadeIn: true);

        var seq = DOTween.Sequence();
        seq.Append(transform.DOScale(new Vector3(m_scale + 0.05f, m_scale - 0.05f, 1), 0.15f));
        seq.Append(transform.DOScale(new Vector3(m_scale - 0.05f, m_scale + 0.05f, 1), 0.2f));
        seq.Append(transform.DOScale(new Vector3(m_scale, m_scale, 1), 0.15f));
        seq.Play();
        seq.OnComplete(() =>
        {
            enabled = true;
        });
    }
}

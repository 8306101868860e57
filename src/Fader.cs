/*
 * Full-screen image fade: FadeIn snaps alpha to 1 and tweens to 0, FadeOut does the reverse, and
 * both return the tween so callers can chain OnComplete, as the elevator does to load the next
 * level.
 */
using DG.Tweening;
using DG.Tweening.Core;
using DG.Tweening.Plugins.Options;
using UnityEngine;
using UnityEngine.UI;

public class Fader : MonoBehaviour
{
    public static Fader singleton;

    public float duration = 1f;

    private Image img;

    private void Awake()
    {
        singleton = this;
    }

    private void Start()
    {
        img = GetComponent<Image>();
        FadeIn().SetDelay(0.2f);
    }

    private void SetAlpha(float a)
    {
        Color col = img.color;
        col.a = a;
        img.color = col;
    }

    public TweenerCore<Color, Color, ColorOptions> FadeIn()
    {
        SetAlpha(1f);
        return img.DOFade(0f, duration);
    }

    public TweenerCore<Color, Color, ColorOptions> FadeOut()
    {
        SetAlpha(0f);
        return img.DOFade(1f, duration);
    }
}

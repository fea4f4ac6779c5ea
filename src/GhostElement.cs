/*
 * Fades the alpha of the object's UI Graphic in or out over fadeTime seconds of scaled time, one
 * step per frame in Update, and stops once the alpha reaches 0 or 1. SetAlpha cancels any fade and
 * sets the alpha at once.
 */
using UnityEngine;
using UnityEngine.UI;

public class GhostElement : MonoBehaviour
{
    [Header("Fade")]
    public float fadeTime = 1f;
    float _fadeDirection; //1 showing, -1 hiding, 0 still

    void Update()
    {
        if (_fadeDirection != 0)
        {
            Graphic graphic = GetComponent<Graphic>();
            Color color = graphic.color;
            color.a = Mathf.Clamp01(color.a + _fadeDirection * Time.deltaTime / fadeTime);
            graphic.color = color;

            if (color.a == 0 || color.a == 1)
                _fadeDirection = 0;
        }
    }

    public void ShowElement()
    {
        _fadeDirection = 1;
    }

    public void HideElement()
    {
        _fadeDirection = -1;
    }

    public void SetAlpha(float alpha)
    {
        _fadeDirection = 0;
        Graphic graphic = GetComponent<Graphic>();
        Color color = graphic.color;
        color.a = alpha;
        graphic.color = color;
    }
}

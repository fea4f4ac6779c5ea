/*
 * Swaps the button's Image between two sprites on each click. RestoreButton puts it back on the
 * first sprite and state.
 */
using UnityEngine;
using UnityEngine.UI;

public class ToggleButton : MonoBehaviour
{
    [Header("Sprites")]
    public Sprite firstSprite;
    public Sprite secondSprite;
    bool _second;

    //Click del botón: cambia de sprite
    public void ClickOnToggle()
    {
        _second = !_second;
        GetComponent<Image>().sprite = _second ? secondSprite : firstSprite;
    }

    public void RestoreButton()
    {
        _second = false;
        GetComponent<Image>().sprite = firstSprite;
    }
}

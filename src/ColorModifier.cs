/*
 * Tints the sprite in three layers: a base color set by SetColor, moved toward warningColor by
 * ScaleColor, and a short blink on top whose color SetBlinkColor or SetHealingBlinkColor picks
 * before Blink shows it. Update counts the blink down in scaled time and then repaints the scaled
 * color, not the base one. ScaleColor repaints only while no blink is running, so a warning change
 * does not cut a blink short. SetColor resets the scale and paints at once, even during a blink.
 */
using UnityEngine;

public class ColorModifier : MonoBehaviour
{
    [Header("Blink")]
    public float blinkTime = 0.15f;
    public Color physicBlinkColor = Color.red;
    public Color energyBlinkColor = Color.blue;
    public Color pureBlinkColor = Color.grey;
    public Color healingBlinkColor = Color.green;
    Color _blinkColor;
    float _blinkTimer;

    [Header("Warning")]
    public Color warningColor = Color.red;
    Color _baseColor = Color.white;
    Color _color = Color.white; //Base color, scaled toward the warning one

    void Update()
    {
        if (_blinkTimer > 0)
        {
            _blinkTimer -= Time.deltaTime;

            if (_blinkTimer <= 0)
                Paint(_color);
        }
    }

    //Iluminación de la zona
    public void SetColor(Color color)
    {
        _baseColor = color;
        _color = color;
        Paint(_color);
    }

    public void SetBlinkColor(CharacterStats.DamageType damageType)
    {
        switch (damageType)
        {
            case CharacterStats.DamageType.Physic:
                _blinkColor = physicBlinkColor;
                break;
            case CharacterStats.DamageType.Energy:
                _blinkColor = energyBlinkColor;
                break;
            // Any damage type other than Physic and Energy blinks in the pure color.
            default:
                _blinkColor = pureBlinkColor;
                break;
        }
    }

    public void SetHealingBlinkColor()
    {
        _blinkColor = healingBlinkColor;
    }

    public void Blink()
    {
        Paint(_blinkColor);
        _blinkTimer = blinkTime;
    }

    //0 base color, 1 warning color
    public void ScaleColor(float factor)
    {
        _color = Color.Lerp(_baseColor, warningColor, factor);

        if (_blinkTimer <= 0)
            Paint(_color);
    }

    void Paint(Color color)
    {
        GetComponent<SpriteRenderer>().color = color;
    }
}

/*
 * Keeps Inspector-set colors for text and for character lighting by zone. It converts a color to a
 * six-digit hex string and picks the lighting color from the current level.
 */
using UnityEngine;

public class ColorDatabase : MonoBehaviour
{
    [Header("Texts")]
    public Color red;
    public Color blue;
    public Color green;

    [Header("Characters ilumination")]
    public Color jungleColor;
    public Color caveColor;
    public Color ruinsColor;
    public Color templeColor;

    //Convierte un color en formato "nnnnnn"
    public static string RGBToHex(Color c)
    {
        // Truncates rather than rounds and drops alpha: a channel of 0.5 gives 127, or 7F, and
        // pure red gives FF0000.
        int r = (int)(c.r * 255);
        int g = (int)(c.g * 255);
        int b = (int)(c.b * 255);

         return r.ToString("X2") + g.ToString("X2") + b.ToString("X2");

    }

    public Color GetIluminationColor()
    {
        int currentLevel = Managers.gameManager.currentLevel;

        // Levels fall into bands of ten: up to 10 is jungle, 11–20 cave, 21–30 ruins, and 31 and
        // above temple.
        if (currentLevel < 11)
        {
            return jungleColor;
        }
        else if (currentLevel < 21)
        {
            return caveColor;
        }
        else if (currentLevel < 31)
        {
            return ruinsColor;
        }
        else
        {
            return templeColor;
        }
    }

}

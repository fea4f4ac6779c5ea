using UnityEngine;

public class AspectRatio
{
    //Screen size reduced to its ratio: 1920x1080 gives 16x9
    public static Vector2 GetAspectRatio(Vector2 size)
    {
        int a = (int)size.x;
        int b = (int)size.y;

        //Greatest common divisor
        while (b != 0)
        {
            int rest = a % b;
            a = b;
            b = rest;
        }

        return new Vector2(size.x / a, size.y / a);
    }
}

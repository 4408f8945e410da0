/*
 * Screen helpers: a DPI reading that falls back to 200, and scale factors between the screen and
 * an 800 by 480 reference, computed once by init.
 */
using UnityEngine;

public class MyGlobalDefine
{
    public static bool bInit=false;
    public const float SCREEN_X=800;
    public const float SCREEN_Y=480;
    public static float GetScreenDPI()
    {
        float dpi = Screen.dpi;
        if (dpi <= 0)
            dpi = 200f;
        return dpi;
    }
    public static Vector2 GetScreenScaleRec()
    {
        if (!bInit)
            init();
        return vec2rec;
    }
    public static Vector2 GetScreenScale()
    {
        if (!bInit)
            init();
        return vec2;
    }
    public static Vector2 vec2;
    public static Vector2 vec2rec;
public static void init()
    {
        // Each factor is clamped separately to 0.6..1.8: a 1920-wide screen gives 2.4, clamped to
        // 1.8, and its reciprocal 0.4167 is clamped to 0.6.
        vec2.x = Mathf.Clamp(Screen.width /SCREEN_X, 0.6f, 1.8f);
        vec2.y = Mathf.Clamp(Screen.height /SCREEN_Y, 0.6f, 1.8f);
        vec2rec.y =Mathf.Clamp( SCREEN_Y / Screen.height, 0.6f, 1.8f);
        vec2rec.x = Mathf.Clamp(SCREEN_X/ Screen.width, 0.6f, 1.8f);
        bInit = true;

    }

}

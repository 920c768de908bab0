/*
 * The display's dots per inch, across and down, as the engine reports them.
 */
using UnityEngine;

public static class DisplayMetricsAndroid
{
    public static float XDPI { get { return Screen.dpi; } }
    public static float YDPI { get { return Screen.dpi; } }
}

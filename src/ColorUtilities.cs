/*
 * Maps a block color and an on/off status to the tint for its indicator. Pink, Blue and Orange
 * each have a bright "on" and a dark "off" Color32 value, converted to Color on assignment. None,
 * or any value not matched, falls through to noneColor.
 */
using UnityEngine;

public static class ColorUtilities
{
    public enum BlockColor
    {
        None,
        Pink,
        Blue,
        Orange
    }

    /// <summary>
    /// These fields are public static and not readonly, so code anywhere can reassign them and
    /// change what every later lookup returns.
    /// </summary>
    public static Color pinkIdicatorOn = new Color32(236, 120, 120, 255);
    public static Color pinkIndicatorOff = new Color32(109, 41, 41, 255);

    public static Color blueIdicatorOn = new Color32(154, 223, 255, 255);
    public static Color blueIdicatorOff = new Color32(41, 86, 128, 255);

    public static Color orangeIdicatorOn = new Color32(179, 113, 245, 255);
    public static Color orangeIdicatorOff = new Color32(106, 67, 130, 255);

    public static Color noneColor = new Color32(1, 1, 1, 255);

    /// <summary>
    /// Example: (Blue, false) fails the Pink check, matches Blue and returns blueIdicatorOff.
    /// </summary>
    public static Color GetColorFromBlockColorAndStatus(BlockColor bColor, bool onStatus)
    {
        if(bColor == BlockColor.Pink)
        {
            if(onStatus == false )
            {
                return pinkIndicatorOff;
            }
            else
            {
                return pinkIdicatorOn;
            }
        }

        if (bColor == BlockColor.Blue)
        {
            if (onStatus == false)
            {
                return blueIdicatorOff;
            }
            else
            {
                return blueIdicatorOn;
            }
        }

        if (bColor == BlockColor.Orange)
        {
            if (onStatus == false)
            {
                return orangeIdicatorOff;
            }
            else
            {
                return orangeIdicatorOn;
            }
        }

        return noneColor;
    }
}

/*
 * Holds the five shades used for one game colour; with no equality override, ColorType values
 * compare by reference.
 */
using UnityEngine;

[System.Serializable]
public class ColorType
{
    public Color mainColor;
    public Color dimColor;
    public Color transColor;
    public Color halfTransColor;
    public Color glowColor;

    public ColorType(Color main, Color dim, Color trans, Color halfTrans, Color glow)
    {
        mainColor = main;
        dimColor = dim;
        transColor = trans;
        halfTransColor = halfTrans;
        glowColor = glow;
        
    }
}

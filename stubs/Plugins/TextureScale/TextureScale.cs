// Stand-in for the TextureScale script: the engine stand-in's Texture2D has no Resize, so a scaled texture keeps its size (a blank placeholder either way).
using UnityEngine;

public static class TextureScale
{
    public static void Point(Texture2D tex, int newWidth, int newHeight) { }
    public static void Bilinear(Texture2D tex, int newWidth, int newHeight) { }
}

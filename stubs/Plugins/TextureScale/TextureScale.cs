// Stand-in for the TextureScale script: resizes a texture in place to the new size, sampling its pixels by nearest point or bilinearly.
using UnityEngine;

public static class TextureScale
{
    public static void Point(Texture2D tex, int newWidth, int newHeight) => Scale(tex, newWidth, newHeight, false);
    public static void Bilinear(Texture2D tex, int newWidth, int newHeight) => Scale(tex, newWidth, newHeight, true);

    static void Scale(Texture2D tex, int newWidth, int newHeight, bool bilinear)
    {
        Color32[] source = tex.GetPixels32(), scaled = new Color32[newWidth * newHeight];
        int w = tex.width, h = tex.height;
        // Bilinear sampling uses the same ratio as point sampling here. The TextureScale script
        // instead divides width − 1 by the new width for bilinear.
        float ratioX = (float)w / newWidth, ratioY = (float)h / newHeight;
        for (int y = 0; y < newHeight; y++)
            for (int x = 0; x < newWidth; x++)
            {
                float fx = x * ratioX, fy = y * ratioY;
                int x0 = (int)fx, y0 = (int)fy, x1 = System.Math.Min(x0 + 1, w - 1), y1 = System.Math.Min(y0 + 1, h - 1);
                scaled[y * newWidth + x] = !bilinear ? source[y0 * w + x0] : Color.Lerp(
                    Color.Lerp(source[y0 * w + x0], source[y0 * w + x1], fx - x0),
                    Color.Lerp(source[y1 * w + x0], source[y1 * w + x1], fx - x0), fy - y0);
            }
        tex.Resize(newWidth, newHeight);
        tex.SetPixels32(scaled);
        tex.Apply();
    }
}

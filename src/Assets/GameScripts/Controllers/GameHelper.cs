using UnityEngine;

public static class GameHelper
{
    /// <summary>
    /// Setting sprite size depending on the specified height with compensation of width relative to height
    /// </summary>
    public static void SetSpriteSizeByHeight(UISprite sprite, int height)
    {
        sprite.MakePixelPerfect();
        UISprite sp = sprite;
        float k = height / (float)sp.height;
        sprite.height = height;
        float width = sp.width * k;
        sprite.width = (int)width;
    }
}

using System;
using UnityEngine;

namespace Assets.Scripts.UI
{
    public static class GameHelper
    {
        public static void SetSpriteSizeByHeight(UISprite sprite, int height, int maxWidth = 0)
        {
            sprite.MakePixelPerfect();
            int oldHeight = sprite.height;

            var heightK = (float)height/(float)oldHeight;

            sprite.height = height;
            float oldWidth = sprite.width;
            sprite.width = (int)(oldWidth*heightK);

            if (maxWidth > 0 && sprite.width > maxWidth)
            {
                var widthK = (float)sprite.width / (float)maxWidth;
                sprite.width = maxWidth;

                var tmp = (int)((float)sprite.height/widthK);
                sprite.height = tmp;
            }
        }

        public static string GetLocalizedTimeSpan(TimeSpan timeSpan)
        {
            return "h: " + timeSpan.Hours + " m: " + timeSpan.Minutes + " s: " + timeSpan.Seconds;
        }

        public static float ConstrainToPlusMinusOne(float inputValue)
        {
            if (inputValue < -1f)
                inputValue = -1f;

            if (inputValue > 1f)
                inputValue = 1f;

            return inputValue;
        }

        public static void DrawLinedCube(Vector3 pos, float size, Color color)
        {
            var halfSize = size / 2f;

            Debug.DrawLine(new Vector3(pos.x - halfSize, pos.y - halfSize, pos.z - halfSize), new Vector3(pos.x - halfSize, pos.y + halfSize, pos.z - halfSize), color);
            Debug.DrawLine(new Vector3(pos.x + halfSize, pos.y - halfSize, pos.z - halfSize), new Vector3(pos.x + halfSize, pos.y + halfSize, pos.z - halfSize), color);
            Debug.DrawLine(new Vector3(pos.x - halfSize, pos.y - halfSize, pos.z + halfSize), new Vector3(pos.x - halfSize, pos.y + halfSize, pos.z + halfSize), color);
            Debug.DrawLine(new Vector3(pos.x + halfSize, pos.y - halfSize, pos.z + halfSize), new Vector3(pos.x + halfSize, pos.y + halfSize, pos.z + halfSize), color);

            Debug.DrawLine(new Vector3(pos.x - halfSize, pos.y + halfSize, pos.z - halfSize), new Vector3(pos.x + halfSize, pos.y + halfSize, pos.z - halfSize), color);
            Debug.DrawLine(new Vector3(pos.x + halfSize, pos.y + halfSize, pos.z - halfSize), new Vector3(pos.x + halfSize, pos.y + halfSize, pos.z + halfSize), color);
            Debug.DrawLine(new Vector3(pos.x + halfSize, pos.y + halfSize, pos.z + halfSize), new Vector3(pos.x - halfSize, pos.y + halfSize, pos.z + halfSize), color);
            Debug.DrawLine(new Vector3(pos.x - halfSize, pos.y + halfSize, pos.z + halfSize), new Vector3(pos.x - halfSize, pos.y + halfSize, pos.z - halfSize), color);

            Debug.DrawLine(new Vector3(pos.x - halfSize, pos.y - halfSize, pos.z - halfSize), new Vector3(pos.x + halfSize, pos.y - halfSize, pos.z - halfSize), color);
            Debug.DrawLine(new Vector3(pos.x + halfSize, pos.y - halfSize, pos.z - halfSize), new Vector3(pos.x + halfSize, pos.y - halfSize, pos.z + halfSize), color);
            Debug.DrawLine(new Vector3(pos.x + halfSize, pos.y - halfSize, pos.z + halfSize), new Vector3(pos.x - halfSize, pos.y - halfSize, pos.z + halfSize), color);
            Debug.DrawLine(new Vector3(pos.x - halfSize, pos.y - halfSize, pos.z + halfSize), new Vector3(pos.x - halfSize, pos.y - halfSize, pos.z - halfSize), color);
        }
    }
}

/*
 * Static helpers for the UI and scene code. They resize NGUI sprites from their native size, turn
 * icon references into sprite names, map a 0–1 slider position to an integer range, format time
 * spans, pick random points on a terrain, clamp values to ±1 and draw a debug cube. None of them
 * keep state, so they can be called in any order.
 */
using System;
using UnityEngine;

namespace UI
{
    public static class GameHelper
    {
        /// <summary>
        /// Scales a sprite to a target height while keeping its native aspect ratio, then shrinks
        /// both sides if the width exceeds a positive maxWidth. For example, a native 50x200 sprite
        /// with height 100 becomes 400 wide; with maxWidth 90 it becomes 90 wide and 22 high,
        /// because 100 / (400/90) = 22.5 is truncated.
        /// </summary>
        public static void SetSpriteSizeByHeight(UISprite sprite, int height, int maxWidth = 0)
        {
            // Resets the sprite to its native pixel size first, so the ratio below is taken from
            // the source image and not from any earlier resize.
            sprite.MakePixelPerfect();
            int oldHeight = sprite.height;

            var heightK = (float)height/(float)oldHeight;

            sprite.height = height;
            float oldWidth = sprite.width;
            // The int cast truncates toward zero, so widths lose their fractional part.
            sprite.width = (int)(oldWidth*heightK);

            if (maxWidth > 0 && sprite.width > maxWidth)
            {
                var widthK = (float)sprite.width / (float)maxWidth;
                sprite.width = maxWidth;

                var tmp = (int)((float)sprite.height/widthK);
                sprite.height = tmp;
            }
        }

        /// <summary>
        /// Name of the sprite that an icon reference names: the icon may carry a path, the sprite is its last part.
        /// </summary>
        public static string GetSpriteName(string icon)
        {
            if (string.IsNullOrEmpty(icon))
            {
                return string.Empty;
            }

            // With no '/', LastIndexOf gives -1 and the +1 makes the substring start at 0, so the
            // whole string is returned; "a/b/c" gives "c".
            return icon.Substring(icon.LastIndexOf('/') + 1);
        }

        /// <summary>
        /// Shows the icon's sprite on the widget.
        /// </summary>
        public static void SetSprite(this UISprite sprite, string icon)
        {
            sprite.spriteName = GetSpriteName(icon);
        }

        /// <summary>
        /// Value between min and max (rounded) for a slider position from 0 to 1.
        /// </summary>
        public static int InterpolateIntValue(int minValue, int maxValue, float position)
        {
            // Mathf.Lerp clamps position to 0..1, so out-of-range positions give min or max; for
            // example, 10..20 at 0.33 gives 13.3, which rounds to 13.
            return Mathf.RoundToInt(Mathf.Lerp(minValue, maxValue, position));
        }

        /// <summary>
        /// Uses only the hours, minutes and seconds components of the span; for example, 3725
        /// seconds gives "h: 1 m: 2 s: 5".
        /// </summary>
        public static string GetLocalizedTimeSpan(TimeSpan timeSpan)
        {
            return "h: " + timeSpan.Hours + " m: " + timeSpan.Minutes + " s: " + timeSpan.Seconds;
        }

        /// <summary>
        /// Same text for a time given in seconds.
        /// </summary>
        public static string GetLocalizedTimeSpan(float seconds)
        {
            return GetLocalizedTimeSpan(TimeSpan.FromSeconds(seconds));
        }

        /// <summary>
        /// A random point of the terrain's area, on the terrain's surface.
        /// </summary>
        public static Vector3 GetRandomPosition(Terrain terrain)
        {
            Vector3 origin = terrain.transform.position;
            Vector3 size = terrain.terrainData.size;
            // X and Z are drawn uniformly inside the terrain's footprint, starting from its corner
            // at transform.position.
            var position = new Vector3(origin.x + UnityEngine.Random.Range(0f, size.x), 0f, origin.z + UnityEngine.Random.Range(0f, size.z));
            // SampleHeight returns a height relative to the terrain, so the terrain's own Y is
            // added to get a world height.
            position.y = origin.y + terrain.SampleHeight(position);
            return position;
        }

        public static float ConstrainToPlusMinusOne(float inputValue)
        {
            // NaN passes through unchanged, because both comparisons are false for it.
            if (inputValue < -1f)
                inputValue = -1f;

            if (inputValue > 1f)
                inputValue = 1f;

            return inputValue;
        }

        /// <summary>
        /// Draws the 12 edges of an axis-aligned cube centred on pos with Debug.DrawLine. With the
        /// default duration the lines last one frame, so this must be called every frame to stay
        /// visible.
        /// </summary>
        public static void DrawLinedCube(Vector3 pos, float size, Color color)
        {
            var halfSize = size / 2f;

            // The four vertical edges, from bottom to top at each corner.
            Debug.DrawLine(new Vector3(pos.x - halfSize, pos.y - halfSize, pos.z - halfSize), new Vector3(pos.x - halfSize, pos.y + halfSize, pos.z - halfSize), color);
            Debug.DrawLine(new Vector3(pos.x + halfSize, pos.y - halfSize, pos.z - halfSize), new Vector3(pos.x + halfSize, pos.y + halfSize, pos.z - halfSize), color);
            Debug.DrawLine(new Vector3(pos.x - halfSize, pos.y - halfSize, pos.z + halfSize), new Vector3(pos.x - halfSize, pos.y + halfSize, pos.z + halfSize), color);
            Debug.DrawLine(new Vector3(pos.x + halfSize, pos.y - halfSize, pos.z + halfSize), new Vector3(pos.x + halfSize, pos.y + halfSize, pos.z + halfSize), color);

            // The four top edges, walking around the top face.
            Debug.DrawLine(new Vector3(pos.x - halfSize, pos.y + halfSize, pos.z - halfSize), new Vector3(pos.x + halfSize, pos.y + halfSize, pos.z - halfSize), color);
            Debug.DrawLine(new Vector3(pos.x + halfSize, pos.y + halfSize, pos.z - halfSize), new Vector3(pos.x + halfSize, pos.y + halfSize, pos.z + halfSize), color);
            Debug.DrawLine(new Vector3(pos.x + halfSize, pos.y + halfSize, pos.z + halfSize), new Vector3(pos.x - halfSize, pos.y + halfSize, pos.z + halfSize), color);
            Debug.DrawLine(new Vector3(pos.x - halfSize, pos.y + halfSize, pos.z + halfSize), new Vector3(pos.x - halfSize, pos.y + halfSize, pos.z - halfSize), color);

            // The four bottom edges, walking around the bottom face.
            Debug.DrawLine(new Vector3(pos.x - halfSize, pos.y - halfSize, pos.z - halfSize), new Vector3(pos.x + halfSize, pos.y - halfSize, pos.z - halfSize), color);
            Debug.DrawLine(new Vector3(pos.x + halfSize, pos.y - halfSize, pos.z - halfSize), new Vector3(pos.x + halfSize, pos.y - halfSize, pos.z + halfSize), color);
            Debug.DrawLine(new Vector3(pos.x + halfSize, pos.y - halfSize, pos.z + halfSize), new Vector3(pos.x - halfSize, pos.y - halfSize, pos.z + halfSize), color);
            Debug.DrawLine(new Vector3(pos.x - halfSize, pos.y - halfSize, pos.z + halfSize), new Vector3(pos.x - halfSize, pos.y - halfSize, pos.z - halfSize), color);
        }
    }
}

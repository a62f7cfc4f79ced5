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

    /// <summary>
    /// Moves the value towards the target value with the given speed (units per second)
    /// </summary>
    public static float LeadFloatToFloat(float current, float target, float deltaTime, float speed)
    {
        return Mathf.MoveTowards(current, target, speed * deltaTime);
    }

    /// <summary>
    /// Brings an angle in degrees to the range -180..180
    /// </summary>
    public static float ClampToPlusMinus180Degrees(float angle)
    {
        angle %= 360f;
        if (angle > 180f)
            angle -= 360f;
        else if (angle < -180f)
            angle += 360f;
        return angle;
    }

    /// <summary>
    /// Brings each euler angle of a rotation to the range -180..180
    /// </summary>
    public static Vector3 ConstrainRotationTo180Deg(Vector3 rotation)
    {
        return new Vector3(ClampToPlusMinus180Degrees(rotation.x), ClampToPlusMinus180Degrees(rotation.y), ClampToPlusMinus180Degrees(rotation.z));
    }

    /// <summary>
    /// The material of the renderer with the given name (instanced materials carry the suffix " (Instance)"); null when it has none
    /// </summary>
    public static Material GetMaterialByName(Renderer renderer, string materialName)
    {
        foreach (Material material in renderer.materials)
        {
            if (material != null && (material.name == materialName || material.name.StartsWith(materialName + " ")))
                return material;
        }
        return null;
    }
}

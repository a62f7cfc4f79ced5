/*
 * On start, resizes the UISprite on the same object to be pixel-perfect, and does nothing if there
 * is none.
 */
using UnityEngine;

public class MakePixelPerfect : MonoBehaviour {
    private void Start()
    {
        UISprite sprite = gameObject.GetComponent<UISprite>();

        if (sprite != null)
        {
            sprite.MakePixelPerfect();
        }
    }
}

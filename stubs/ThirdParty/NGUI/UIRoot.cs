// Stand-in for NGUI (third-party Unity asset): UIRoot, the root of the interface and its virtual screen height.
using System.Collections.Generic;
using UnityEngine;

public class UIRoot : MonoBehaviour
{
    public static List<UIRoot> list = new List<UIRoot>();

    public int manualHeight = 720;

    public int activeHeight
    {
        get { return manualHeight; }
    }

    public float pixelSizeAdjustment
    {
        get { return Screen.height > 0 ? (float)activeHeight / Screen.height : 1f; }
    }

    private void OnEnable()
    {
        list.Add(this);
    }

    private void OnDisable()
    {
        list.Remove(this);
    }
}

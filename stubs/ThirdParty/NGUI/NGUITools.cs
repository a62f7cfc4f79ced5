// Stand-in for NGUI (third-party Unity asset): NGUITools helpers used by the game.
using UnityEngine;

public static class NGUITools
{
    // Instantiates the prefab under the parent, with a reset local transform and the parent's layer.
    public static GameObject AddChild(GameObject parent, GameObject prefab)
    {
        GameObject go = Object.Instantiate(prefab);
        if (go != null && parent != null)
        {
            Transform t = go.transform;
            t.SetParent(parent.transform, false);
            t.localPosition = Vector3.zero;
            t.localRotation = Quaternion.identity;
            t.localScale = Vector3.one;
            go.layer = parent.layer;
        }
        return go;
    }

    // Adds the adjustment to the depth of every widget under the object (the stand-in has no panels):
    // returns 2 when widgets were adjusted, 0 when there were none.
    public static int AdjustDepth(GameObject go, int adjustment)
    {
        if (go == null)
        {
            return 0;
        }
        UIWidget[] widgets = go.GetComponentsInChildren<UIWidget>(true);
        foreach (UIWidget widget in widgets)
        {
            widget.depth += adjustment;
        }
        return widgets.Length > 0 ? 2 : 0;
    }

    // Marks an object changed for the editor; nothing to do at run time.
    public static void SetDirty(Object obj)
    {
    }
}

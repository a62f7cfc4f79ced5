// Stand-in for NGUI (third-party Unity asset): UIButton. NGUI sends OnClick to the object that was clicked; an enabled
// button runs its onClick list (set in the prefab: a target behaviour and its method), as NGUI does.
using System.Collections.Generic;
using UnityEngine;

public class UIButton : MonoBehaviour
{
    public List<EventDelegate> onClick = new List<EventDelegate>();

    private void OnClick()
    {
        if (enabled)
        {
            EventDelegate.Execute(onClick);
        }
    }
}

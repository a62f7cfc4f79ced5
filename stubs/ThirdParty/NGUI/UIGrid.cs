// Stand-in for NGUI (third-party Unity asset): UIGrid lays out its active children in cells, row by row
// (or column by column), maxPerLine cells per line (0: one line).
using System.Collections.Generic;
using UnityEngine;

public class UIGrid : MonoBehaviour
{
    public enum Arrangement
    {
        Horizontal,
        Vertical
    }

    public Arrangement arrangement = Arrangement.Horizontal;
    public int maxPerLine;
    public float cellWidth = 200f;
    public float cellHeight = 200f;
    public bool repositionNow;

    private void Start()
    {
        Reposition();
    }

    private void Update()
    {
        if (repositionNow)
        {
            Reposition();
        }
    }

    public void Reposition()
    {
        repositionNow = false;
        List<Transform> children = new List<Transform>();
        for (int i = 0; i < transform.childCount; i++)
        {
            Transform child = transform.GetChild(i);
            if (child.gameObject.activeSelf)
            {
                children.Add(child);
            }
        }
        for (int i = 0; i < children.Count; i++)
        {
            int along = maxPerLine > 0 ? i % maxPerLine : i;
            int across = maxPerLine > 0 ? i / maxPerLine : 0;
            float z = children[i].localPosition.z;
            if (arrangement == Arrangement.Horizontal)
            {
                children[i].localPosition = new Vector3(cellWidth * along, -cellHeight * across, z);
            }
            else
            {
                children[i].localPosition = new Vector3(cellWidth * across, -cellHeight * along, z);
            }
        }
    }
}

/*
 * Finds a walking path from Start to Target by A* over square cells of StepSize metres on the
 * horizontal plane, creating cells only as the search reaches them. FindPathToTarget expands the
 * cheapest open node until it stands on the target cell or the node budget runs out, links the
 * chain forward and reports through OnPathFound. PostProcessNodeList turns that chain into
 * waypoints.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Ai.Pathfinder
{
    /// <summary>
    /// A* search on a grid laid out on the fly ("ad hoc") around Start and Target: a step between two cells is
    /// free when no collider but the Target's own stands on the line between them. OnPathFound tells whether the Target was reached;
    /// the path then runs from FirstNode along PathNode.Next.
    /// </summary>
    public class AStarAdHocPathfinder : MonoBehaviour
    {
        public Vector3 Start;
        public Vector3 Target;
        public Action<bool> OnPathFound;

        public float StepSize = 2f;
        public int MaxSearchNodes = 4000;
        public float ObstacleCheckHeight = 0.5f;

        public PathNode FirstNode { get; private set; }

        /// <summary>
        /// Open nodes are created but not yet expanded; _visitedNodes holds every created node,
        /// open or closed, keyed by cell.
        /// </summary>
        private readonly List<PathNode> _openList = new List<PathNode>();
        private readonly Dictionary<Vector2Int, PathNode> _visitedNodes = new Dictionary<Vector2Int, PathNode>();

        private static readonly Vector2Int[] NeighbourOffsets =
        {
            new Vector2Int(1, 0), new Vector2Int(-1, 0), new Vector2Int(0, 1), new Vector2Int(0, -1),
            new Vector2Int(1, 1), new Vector2Int(1, -1), new Vector2Int(-1, 1), new Vector2Int(-1, -1)
        };

        public void Reset()
        {
            _openList.Clear();
            _visitedNodes.Clear();
        }

        public void FindPathToTarget()
        {
            Reset();
            FirstNode = null;

            Vector2Int startCell = ToCell(Start);
            Vector2Int targetCell = ToCell(Target);
            PathNode startNode = new PathNode(startCell, Start) { H = Heuristic(startCell, targetCell) };
            _openList.Add(startNode);
            _visitedNodes[startCell] = startNode;

            PathNode reached = null;
            // The cap counts every created node, not only the expanded ones, so the search stops
            // once MaxSearchNodes is passed even while open nodes remain.
            while (_openList.Count > 0 && _visitedNodes.Count <= MaxSearchNodes)
            {
                PathNode current = TakeCheapestOpenNode();
                current.Closed = true;
                if (current.Cell == targetCell)
                {
                    reached = current;
                    break;
                }

                foreach (Vector2Int offset in NeighbourOffsets)
                {
                    Vector2Int cell = current.Cell + offset;
                    PathNode neighbour;
                    if (_visitedNodes.TryGetValue(cell, out neighbour) && neighbour.Closed)
                    {
                        continue;
                    }

                    // Stepping onto the target cell uses the exact Target, so the path ends on it
                    // rather than on the cell centre.
                    Vector3 position = cell == targetCell ? Target : ToPosition(cell);
                    if (!IsStepFree(current.Position, position))
                    {
                        continue;
                    }

                    float g = current.G + (position - current.Position).magnitude;
                    if (neighbour == null)
                    {
                        neighbour = new PathNode(cell, position) { H = Heuristic(cell, targetCell) };
                        _visitedNodes[cell] = neighbour;
                        _openList.Add(neighbour);
                    }
                    else if (g >= neighbour.G)
                    {
                        continue;
                    }

                    // New nodes also fall through here to get their first G and parent; an open
                    // node that gets a shorter route is already in the open list and needs no
                    // re-adding.
                    neighbour.G = g;
                    neighbour.Parent = current;
                }
            }

            if (reached != null)
            {
                FirstNode = LinkPath(reached);
            }

            if (OnPathFound != null)
            {
                OnPathFound(reached != null);
            }
        }

        /// <summary>
        /// The positions of the path from the given node on, without the middle points of straight runs.
        /// </summary>
        public ArrayList PostProcessNodeList(PathNode firstNode)
        {
            ArrayList positions = new ArrayList();
            for (PathNode node = firstNode; node != null; node = node.Next)
            {
                // A node is dropped when the cell step into it equals the step out of it: for
                // cells (0,0),(1,0),(2,0),(2,1) the node at (1,0) goes and (2,0) stays as a turn.
                bool keep = node.Previous == null || node.Next == null ||
                            node.Cell - node.Previous.Cell != node.Next.Cell - node.Cell;
                if (keep)
                {
                    positions.Add(node.Position);
                }
            }

            return positions;
        }

        private PathNode TakeCheapestOpenNode()
        {
            // Linear scan for the lowest F; on ties the earliest node in the list wins.
            int best = 0;
            for (int i = 1; i < _openList.Count; i++)
            {
                if (_openList[i].F < _openList[best].F)
                {
                    best = i;
                }
            }

            PathNode node = _openList[best];
            _openList.RemoveAt(best);
            return node;
        }

        /// <summary>
        /// Walks Parent links back from the last node, filling Next and Previous, and returns the
        /// start node; if the target was the start cell it returns that single node.
        /// </summary>
        private static PathNode LinkPath(PathNode lastNode)
        {
            PathNode node = lastNode;
            while (node.Parent != null)
            {
                node.Parent.Next = node;
                node.Previous = node.Parent;
                node = node.Parent;
            }

            return node;
        }

        private bool IsStepFree(Vector3 from, Vector3 to)
        {
            Vector3 lift = Vector3.up * ObstacleCheckHeight;
            Vector3 step = to - from;
            float distance = step.magnitude;
            RaycastHit hit;
            // The ray starts ObstacleCheckHeight above the step, so lower obstacles are not hit. A
            // zero-length step is free, and a hit still counts as free when the hit collider's
            // bounds contain Target.
            return distance <= 0f || !Physics.Raycast(new Ray(from + lift, step / distance), out hit, distance) ||
                   hit.collider.bounds.Contains(Target);
        }

        private Vector2Int ToCell(Vector3 position)
        {
            // With StepSize 2, position x 5.1 and z -2.9 give cell (3, -1).
            return new Vector2Int(Mathf.RoundToInt(position.x / StepSize), Mathf.RoundToInt(position.z / StepSize));
        }

        private Vector3 ToPosition(Vector2Int cell)
        {
            Vector3 position = new Vector3(cell.x * StepSize, Start.y, cell.y * StepSize);
            if (Terrain.activeTerrain != null)
            {
                position.y = Terrain.activeTerrain.SampleHeight(position);
            }

            return position;
        }

        private float Heuristic(Vector2Int from, Vector2Int to)
        {
            Vector2Int difference = to - from;
            // Straight-line cell distance in metres: a difference of (3,4) cells with StepSize 2
            // gives 10.
            return Mathf.Sqrt(difference.x * difference.x + difference.y * difference.y) * StepSize;
        }
    }

    /// <summary>
    /// G is the cost from the start, H the estimate to the target, Closed marks an expanded node;
    /// Parent is set during the search, Previous and Next only by LinkPath.
    /// </summary>
    public class PathNode
    {
        public readonly Vector2Int Cell;
        public readonly Vector3 Position;
        public float G;
        public float H;
        public bool Closed;
        public PathNode Parent;
        public PathNode Previous;
        public PathNode Next;

        public PathNode(Vector2Int cell, Vector3 position)
        {
            Cell = cell;
            Position = position;
        }

        public float F
        {
            get { return G + H; }
        }
    }
}

using System;

namespace Controllers.World.SpacePartitioning
{
    /// <summary>
    /// A pair of integer coordinates, used as the key of a space cluster.
    /// </summary>
    public struct IntVector2 : IEquatable<IntVector2>
    {
        public readonly int X;
        public readonly int Y;

        public IntVector2(int x, int y)
        {
            X = x;
            Y = y;
        }

        public bool Equals(IntVector2 other)
        {
            return X == other.X && Y == other.Y;
        }

        public override bool Equals(object obj)
        {
            return obj is IntVector2 && Equals((IntVector2)obj);
        }

        public override int GetHashCode()
        {
            return X * 397 ^ Y;
        }
    }
}

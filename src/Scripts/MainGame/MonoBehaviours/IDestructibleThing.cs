using Controllers.World.Base;

namespace Models
{
    // A thing in the world that hits wear down and that breaks when its strength is gone.
    public interface IDestructibleThing
    {
        void Hit(ItemHolder item);

        float GetHp();

        float GetMaxHp();
    }
}

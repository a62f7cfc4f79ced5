using Models;
using Models.Items;
using UnityEngine;

namespace Controllers.World.Base
{
    // Anything in the world that a weapon, a tool, an arrow or an explosion can hit.
    public interface IHitable
    {
        void Hit(ItemBase item, float damageCoeff = 1f, Vector3? hitPos = null);

        MaterialType GetMaterialType();

        void SetMaxHp(float newHp);

        float GetMaxHp();

        float GetCurrentHp();

        void SetCurrentHp(float hp);

        bool NeedShowDamage();

        TemplateBase GetTemplate();
    }
}

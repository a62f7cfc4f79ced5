namespace Models.Items
{
    public enum CraftCategory
    {
        /// <summary> Инструменты </summary>
        Tools,

        /// <summary> Оружие </summary>
        Weapons,

        /// <summary> Ресурсы </summary>
        Resource,

        /// <summary> Одежда </summary>
        Clothing,

        /// <summary> Общее </summary>
        Common,

        /// <summary> Строительство </summary>
        Construction,
        
        /// <summary> Декорирование </summary>
        Decor
    }
}

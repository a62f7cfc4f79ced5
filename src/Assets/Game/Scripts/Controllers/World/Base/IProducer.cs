using System.Collections.Generic;
using Models.Items;

namespace Controllers.World.Base
{
    // A world object that gives items (wood from a tree, stone from a rock) when it is worked on.
    public interface IProducer
    {
        List<KeyValuePair<ItemBase, int>> Products { get; set; }

        int ProductSize { get; set; }

        ItemHolder Produce(KeyValuePair<ItemBase, int> item, int idx, int count);
    }
}

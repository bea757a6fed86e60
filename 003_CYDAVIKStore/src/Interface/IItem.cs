/*
 * Describes a store item: id, name, ticket count, new and hair flags, its SKU list, and selection
 * state.
 */
using System.Collections.Generic;

namespace CYDAVIK.Store.Interface
{
    public interface IItem
    {
        ICategory category { get; set; }
        int id { get; set; }
        string name { get; set; }
        int tickets { get; set; }
        bool isNew { get; set; }
        bool removeHair { get; set; }
        List<IItemSku> skus { get; set; }

        int currentSku { get; set; }

        bool isSelected { get; set; }

        /// <summary>
        /// Takes the long SKU value type used by IItemSku.sku.
        /// </summary>
        void SelectBySku(long sku);

        void CleanUp();
    }
}

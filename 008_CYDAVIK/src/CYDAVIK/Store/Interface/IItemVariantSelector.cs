/*
 * Variant picker for a store item. Setup takes the image service, a scroll controller and the
 * item, SelectVariant takes an index, OnVariantSelected reports an int, and OnShow reports a bool.
 */
using CYDAVIK.Shopping.V1.Interface;
using CYDAVIK.Store.IOC.Interface;
using System;

namespace CYDAVIK.Store.Interface
{
    public interface IItemVariantSelector
    {
        event Action<int> OnVariantSelected;
        event Action<bool> OnShow;

        void Show();
        void Hide();
        void SetEnabled(bool enabled);
        void Setup(IStoreImageService imageService, IScrollController scrollController, IItem item);
        void Clear();
        void UpdateHighLight();
        void SelectVariant(int variantIndex);
    }
}

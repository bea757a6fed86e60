/*
 * Declares a scroll list that is bound to a container GameObject, filled with a list of items, and
 * reports scroll movement and item interactions through events. It also tracks which item's SKU
 * has its swatch selector shown.
 */
using System.Collections.Generic;
using CYDAVIK.Store.Interface;
using UnityEngine;
using System;

namespace CYDAVIK.Store.IOC.Interface
{

    public interface IScrollController
    {

        void SetData( List< IItem > itemList ) ;

        event Action<Vector2> OnValueChanged;

        event Action<IItemSku> OnItemClicked;
        event Action<IItemSku> OnItemHold;
        event Action<IItemSku> OnItemTicketClicked;
        event Action<IItemSku> OnVariantClicked;

        event Action<IItemSku> OnItemWithDisplayedSwatchSelectorUpdated;
        /// <summary>
        /// Sets the SKU whose swatch selector is shown, and pairs by name with the
        /// OnItemWithDisplayedSwatchSelectorUpdated event above.
        /// </summary>
        void setItemWithDisplayedSwatchSelector(IItemSku itemSku);
            
        void Initialize( GameObject scrollContainer );

        float ScrollPosition { get; set; }

        Vector2 Velocity { get; set; }

        void CleanUp();

    }

}

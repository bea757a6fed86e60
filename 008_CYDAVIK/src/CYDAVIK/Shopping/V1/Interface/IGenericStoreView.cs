/*
 * Store screen view contract. It exposes the items, categories and cart GameObjects, a back Button
 * with a ButtonBackPressed event, and a ticket count label.
 */
using CYDAVIK.IOC.V1.UI;
using CYDAVIK.Store.Interface;
using System;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace CYDAVIK.Shopping.V1.Interface
{
    public interface IGenericStoreView : IView, IStoreView
    {
        event Action ButtonBackPressed;

        GameObject GameObjectItems { get; set; }
        GameObject GameObjectCategories { get; set; }
        GameObject GameObjectCart { get; set; }

        Button ButtonBack { get; set; }

        TextMeshProUGUI TextTicketCount { get; set; }
    }
}

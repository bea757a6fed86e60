/*
 * Cart view with only a parameterless constructor and no behavior.
 */
using UnityEngine;
using UnityEngine.UI;

namespace CYDAVIK.Store {
public class CartView : Interface.ICartView
{
    public CartView() {}
}
}

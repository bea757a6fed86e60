/*
 * Creates a ticket controller on a given GameObject, tied to a clothing cart controller.
 */
using UnityEngine;

namespace CYDAVIK.Shopping.V1.Interface
{
    public interface IClothingCartTicketFactory
    {
        IClothingCartTicketController Create(GameObject addToGameObject, IClothingCartController cartController);
        void CleanUp();
    }
}

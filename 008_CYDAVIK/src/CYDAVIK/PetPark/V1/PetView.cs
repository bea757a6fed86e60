/*
 * Holds the pet GameObject for a pet view; the property is set directly and not bound by path.
 */
using UnityEngine;
using CYDAVIK.UIServices.V1.Core;
using CYDAVIK.PetPark.V1.Interfaces;

namespace CYDAVIK.PetPark.V1
{
    public class PetView : View, IPetView
    {
        public GameObject Pet { get; set; }
    }
}

/*
 * Base click action whose OnClick does nothing; subclasses override it, and DDPSButton subscribes
 * it to the Button.
 */
using UnityEngine;
using Newtonsoft.Json;

namespace CYDAVIK.DDPS
{
    [System.Serializable]
    public class DDPSClickAction
    {
        public virtual void OnClick() {}
    }
}

/*
 * Gives MonoBehaviour-based views the IView contract. Destroying the object raises Destroyed,
 * which ViewController subscribes to in OnViewSetup. The explicit interface properties return
 * Unity's own gameObject and transform.
 */
using System;

using UnityEngine;

namespace CYDAVIK.IOC.V1.UI
{
    [Obsolete("Relocated to CYDAVIK.UIServices.V1.Core. When transitioning, update all usages within a context.")]
    [ExecuteInEditMode]
    public class View : MonoBehaviour, IView
    {
        public event Action Destroyed;

        protected virtual void OnDestroy()
        {
            if (Destroyed != null) Destroyed();
        }

        public virtual void Init()
        {
        }

        GameObject IView.gameObject
        {
            get { return base.gameObject; }
        }

        Transform IView.transform
        {
            get { return base.transform; }
        }
    }
}

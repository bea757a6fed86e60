/*
 * MonoBehaviour base for views that raises Destroyed from Unity's OnDestroy, which ViewController
 * listens to; because of ExecuteInEditMode, this also happens in the editor.
 */
namespace CYDAVIK.UIServices.V1.Core
{
    using CYDAVIK.UIServices.V1.Events;
    using CYDAVIK.UIServices.V1.Interfaces;
    using UnityEngine;

    [ExecuteInEditMode]
    public class View : MonoBehaviour, IView
    {
        public event ViewDestroyedHandler Destroyed;

        public GameObject GameObject {
            get
            {
                // Unity's overloaded equality makes a destroyed object compare equal to null, so
                // both accessors return null after destruction instead of touching a dead object.
                if (this != null)
                {
                    return gameObject;
                }

                return null;
            }
        }

        public Transform Transform {
            get
            {
                if (this != null)
                {
                    return transform;
                }

                return null;
            }
        }

        protected virtual void OnDestroy()
        {
            Destroyed?.Invoke(this, new ViewDestroyedEventArgs());
        }

        public virtual void Init()
        {
        }
    }
}

/*
 * Extension helpers that look up a child by path with Transform.Find and then add a component, get
 * a component, or return the child's GameObject. Each one logs an error and returns null when the
 * child is missing, so callers must null-check the result.
 */
using UnityEngine;

namespace CYDAVIK.Shopping.V1
{
    public static class ShoppingTransformExtensions
    {
        /// <summary> Finds child with name and add component. Returns added component. Null if error </summary>
        public static T FindObjectAddComponent <T>(this Transform transform, string objectToFind) where T : Component
        {
            T addedComponent = null;
            // Find takes a slash-separated path relative to this transform, e.g.
            // "Content/BackButton", and searches only below it.
            Transform found = transform.Find(objectToFind);

            if (found == null)
            {
                Debug.LogError("Could not Find and Setup up Object - " + objectToFind);
            }
            else
            {
                addedComponent = found.gameObject.AddComponent<T>();
            }

            return addedComponent;
        }


        public static T FindObjectGetComponent<T>(this Transform transform, string objectToFind) where T : Component
        {
            T gotComponent = null;
            Transform found = transform.Find(objectToFind);

            if (found == null)
            {
                Debug.LogError("Could not Find and Setup up Object - " + objectToFind);
            }
            else
            {
                // A child that exists but lacks the component still yields null, though without
                // the error log.
                gotComponent = found.gameObject.GetComponent<T>();
            }

            return gotComponent;
        }

        public static GameObject FindGameObject(this Transform transform, string objectToFind)
        {
            GameObject found = null;
            Transform foundTransform = transform.Find(objectToFind);

            if (foundTransform == null)
            {
                Debug.LogError("Could not Find and Setup up Object - " + objectToFind);
            }
            else
            {
                found = foundTransform.gameObject;
            }

            return found;
        }
    }
}

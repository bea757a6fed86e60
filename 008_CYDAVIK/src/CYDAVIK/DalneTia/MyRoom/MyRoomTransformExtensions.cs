/*
 * Both helpers look up a descendant by path with Transform.Find, relative to the transform they
 * extend, and return a component of type T from it. One adds a new component and the other fetches
 * an existing one. When the path matches nothing they log an error naming the path and return null
 * instead of throwing.
 */
using UnityEngine;

namespace CYDAVIK.DalneTia.MyRoom
{
    public static class MyRoomTransformExtensions
    {
        public static T FindObjectAddComponent<T> ( this Transform transform, string objectToFind ) where T : Component
        {
            T objToReturn = null;

            Transform t = transform.Find ( objectToFind );
            if ( t == null )
            {
                UnityEngine.Debug.LogError ( "Could not Find and Setup up Object - " + objectToFind );
            }
            else
            {
                objToReturn = t.gameObject.AddComponent<T>();
            }

            return (objToReturn);
        }

        public static T FindObjectGetComponent<T> ( this Transform transform, string objectToFind ) where T : Component
        {
            T objToReturn = null;

            Transform t = transform.Find ( objectToFind );
            if ( t == null )
            {
                UnityEngine.Debug.LogError ( "Could not Find and Setup up Object - " + objectToFind );
            }
            else
            {
                // Unlike the Add variant, this also returns null when the object exists but
                // carries no T.
                objToReturn = t.gameObject.GetComponent<T>();
            }

            return ( objToReturn );
        }
    }
}

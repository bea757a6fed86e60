/*
 * Extension methods on MonoBehaviour for setting up persistent objects and creating prefabs.
 * PersitentObjectStartAndDisable checks that the component has a parent. If it does, it starts a
 * coroutine on that same component which hides the parent at the end of the current frame. If it
 * has none, it only logs an error. The two instantiate helpers clone a prefab, either loaded from
 * Resources by name or passed in, and can attach the clone under the caller, stretched to fill it.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace CYDAVIK.Core.V1.Scenes
{
    public static class PersistentExtention
    {
        public static void DisableParentInFixedUpdate(this MonoBehaviour monoBeh)
        {
            monoBeh.StartCoroutine(DisableInFixedUpdateCoroutine(monoBeh));
        }

        public static IEnumerator DisableInFixedUpdateCoroutine(this MonoBehaviour monoBeh)
        {
            // Waiting until the end of the frame lets this frame's other work run before the
            // parent is hidden. The parent is checked again here because this coroutine can also
            // be started directly, without the check in PersitentObjectStartAndDisable.
            yield return new WaitForEndOfFrame();
            if (monoBeh.transform.parent != null)
            {
                monoBeh.transform.parent.gameObject.SetActive(false);
            }
        }

        public static void PersitentObjectStartAndDisable(this MonoBehaviour monoBeh)
        {
            if (monoBeh.transform.parent != null)
            {
                // The coroutine runs on monoBeh itself, so it stops if that component's GameObject
                // is deactivated or destroyed before the frame ends.
                DisableParentInFixedUpdate(monoBeh);
            }
            else
            {
                Debug.LogError("If you see this message probably you use old scene with new script. This object is not separated scene now, but persistent object, it should be in persistent container");
            }
        }

        public static GameObject InstantiatePrefabByName(this MonoBehaviour monoBeh, string prebabName, bool useThisAsParent)
        {
            GameObject newObj = UnityEngine.Object.Instantiate(Resources.Load(prebabName) as GameObject);

            if (useThisAsParent)
            {
                // Scale is reset to one after reparenting, and both offsets are zeroed so the
                // RectTransform's edges sit exactly on its anchors inside the new parent.
                newObj.transform.SetParent(monoBeh.gameObject.transform);
                newObj.transform.localScale = Vector3.one;
                RectTransform rect = newObj.GetComponent<RectTransform>();
                rect.offsetMin = Vector2.zero;
                rect.offsetMax = Vector2.zero;
            }

            return newObj;
        }

        public static GameObject InstantiatePrefab(this MonoBehaviour monoBeh, GameObject prebab, bool useThisAsParent)
        {
            // A null prefab logs the caller's GameObject name and returns null, so callers must
            // check the result before using it.
            if (prebab == null)
            {
                Debug.LogError("Instantiate Prefab prebab == null this MonoBehaviour = " + monoBeh.gameObject.name);
                return null;
            }

            GameObject newObj = UnityEngine.Object.Instantiate(prebab);

            if (useThisAsParent)
            {
                newObj.transform.SetParent(monoBeh.gameObject.transform);
                newObj.transform.localScale = Vector3.one;
                RectTransform rect = newObj.GetComponent<RectTransform>();
                rect.offsetMin = Vector2.zero;
                rect.offsetMax = Vector2.zero;
            }

            return newObj;
        }
    }
}

/*
 * Singleton gate for room input, holding two locks. The first is at most one dragged object,
 * together with the touch id that owns it; the second is one process key that marks a busy
 * operation. Buttons can be clicked only while neither lock is held. Dragging also needs the
 * location selector to be closed and the current location to be acquired. A Set call takes effect
 * only when its slot is empty, and a Release call only when the caller passes the same object and
 * touch id, or the same key. This means the first claimant holds a lock until it releases it.
 */
using UnityEngine;

namespace CYDAVIK.DalneTia.MyRoom
{
    public class InputManager : MonoBehaviour
    {
        public static InputManager Instance = null;

        public RoomObjectMoveable objectDrag;
        public string processKey;

        /// <summary>
        /// -1 means no touch owns a drag; it is reset to -1 on a matching release.
        /// </summary>
        public int currentTouchId = -1;

        //--------------------------------------
        // INITIALIZE
        //--------------------------------------

        void Awake()
        {
            Setup();
        }

        public bool CanButtonBeClicked()
        {
            bool result = true;

            if (IsItemDrag())
            {
                result = false;
            }

            if (IsProcess())
            {
                result = false;
            }

            return result;
        }

        public bool CanItemBeDragged()
        {
            bool result = true;

            if (IsItemDrag())
            {
                result = false;
            }

            if (IsProcess())
            {
                result = false;
            }

            if (LocationSelector.Instance.IsOpen())
            {
                result = false;
            }

            Location currentLocation = LocationSelector.Instance.LocationCurrentGet();
            if (!currentLocation.IsAcquired())
            {
                result = false;
            }

            return result;
        }

        //--------------------------------------

        public bool IsItemDrag()
        {
            bool result = false;

            if (objectDrag != null)
            {
                result = true;
            }

            return result;
        }

        public RoomObjectMoveable ItemDragGet()
        {
            return objectDrag;
        }

        public int CurrentTouchIdGet()
        {
            return currentTouchId;
        }

        public void ItemDragRelease(RoomObjectMoveable item_drag, int touchID)
        {
            // Both the object and the touch id must match. A release from another finger, or for
            // another object, leaves the drag held.
            if (objectDrag == item_drag)
            {
                if (touchID == currentTouchId)
                {
                    objectDrag = null;
                    currentTouchId = -1;
                }
            }
        }

        public void ItemDragSet(RoomObjectMoveable item_drag, int touchID)
        {
            // The first claim wins. A later claim is ignored without any signal, so callers should
            // check ItemDragGet or IsItemDrag afterwards.
            if (objectDrag == null)
            {
                objectDrag = item_drag;
                currentTouchId = touchID;
            }
        }

        //--------------------------------------

        public string ProcessGet()
        {
            return processKey;
        }

        public bool IsProcess()
        {
            bool result = false;

            if (processKey != null)
            {
                result = true;
            }

            return result;
        }

        public void ProcessRelease(string process_key)
        {
            // String == compares values, so any equal key string releases the process; a different
            // key leaves it held.
            if (processKey == process_key)
            {
                processKey = null;
            }
        }

        public void ProcessSet(string process_key)
        {
            if (processKey == null)
            {
                processKey = process_key;
            }
        }

        //--------------------------------------
        // SETUP
        //--------------------------------------

        private void Setup()
        {
            SetupInstance();
            SetupVars();
        }

        private void SetupInstance()
        {
            if (Instance == null)
            {
                Instance = this;
            }
            else
            {
                // Destroy(this) removes only this component and leaves its GameObject in place, so
                // the first registered instance stays the singleton.
                Destroy(this);
            }
        }

        private void SetupVars()
        {
            objectDrag = null;
            processKey = null;
        }

    }
}

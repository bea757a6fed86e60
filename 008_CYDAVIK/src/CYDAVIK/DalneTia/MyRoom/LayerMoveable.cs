/*
 * Layer that holds the moveable room objects. Setup must run first, because it destroys existing
 * children, creates the object list and caches the required CanvasGroup. Items come from the
 * ItemManager pool, get this layer's location and join the list. StackByZ orders siblings by
 * zIndex, and ItemMoved lifts a moved item above the last stacked one. Unload returns items to the
 * pool, while CleanUp destroys them.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace CYDAVIK.DalneTia.MyRoom
{
    [RequireComponent(typeof(CanvasGroup))]
    public class LayerMoveable : LayerBase
    {
        private List<RoomObjectMoveable> objects;
        private CanvasGroup canvasGroup;
        private RoomObjectMoveable lastMovedObject;

        //--------------------------------------

        private void Clean()
        {
            // Destroy takes effect at the end of the frame, so children stay valid while this loop
            // walks the transform.
            foreach (Transform child in gameObject.transform)
            {
                Destroy(child.gameObject);
            }
        }

        //--------------------------------------
        // ITEMS
        //--------------------------------------

        public virtual void ItemLoad(long itemId, long roomId)
        {
            RoomItem roomItem = ItemManager.Instance.ItemPoolGet();
            // Passing false keeps the item's local transform values relative to this layer.
            roomItem.gameObject.transform.SetParent(transform, false);
            roomItem.LocationSet(location);

            roomItem.Load(itemId, roomId, this);
            ItemAdd(roomItem);
        }

        public void ItemAdd(RoomObjectMoveable roomObject)
        {
            objects.Add(roomObject);
        }

        public void ItemRemove(RoomObjectMoveable roomObject)
        {
            objects.Remove(roomObject);
        }

        //--------------------------------------
        // SETUP / Z INDEX / RAYCAST
        //--------------------------------------

        public void Setup()
        {
            Clean();
            objects = new List<RoomObjectMoveable>();
            canvasGroup = transform.GetComponent<CanvasGroup>();
        }

        public void StackByZ()
        {
            // OrderBy is stable, so items with equal zIndex keep their list order. The lowest
            // zIndex gets sibling index 0 and is drawn first. lastMovedObject ends up as the
            // highest item; on an empty list it stays unchanged.
            List<RoomObjectMoveable> sortedObjects = objects.OrderBy(o => o.zIndex).ToList();

            for(int i = 0; i < sortedObjects.Count; i++)
            {
                RoomObjectMoveable movedObject = sortedObjects[i];
                movedObject.gameObject.transform.SetSiblingIndex(i);
                lastMovedObject = movedObject;
            }

        }

        public void ItemMoved(RoomObjectMoveable item)
        {
            // Example: the top item has zIndex 5, so a different moved item becomes the last
            // sibling with zIndex 6. Until StackByZ or an earlier move has set lastMovedObject,
            // moves change nothing. Moving the current top item again also changes nothing.
            if(item != lastMovedObject && lastMovedObject != null)
            {
                item.transform.SetAsLastSibling();
                item.zIndex = lastMovedObject.zIndex + 1;
                lastMovedObject = item;
            }
        }

        public void BlocksRaycasts(bool isEnabled)
        {
            // With false, pointer events pass through every object in this layer.
            canvasGroup.blocksRaycasts = isEnabled;
        }

        //--------------------------------------
        // REMOVE
        //--------------------------------------

        public void CleanUp()
        {
            for (int i = objects.Count - 1; 0 <= i; i--)
            {
                objects[i].CleanUp();
                Destroy(objects[i].gameObject);
                objects.RemoveAt(i);
            }
        }

        //--------------------------------------

        public void Unload()
        {
            // Items go back through PoolAdd, which keeps only RoomItem instances. Other moveables
            // are dropped from the list but left in the scene.
            lastMovedObject = null;

            for (int i = objects.Count - 1; 0 <= i; i--)
            {
                ItemManager.Instance.PoolAdd(objects[i]);
                objects.RemoveAt(i);
            }
        }

    }
}

/*
 * Singleton that keeps reuse pools of room avatars and room items, and can lift one moveable
 * object out of its parent for a while. A pooled object is unloaded and placed under an inactive
 * "POOL" child, which hides it. The Get methods take the most recently pooled entry or create a
 * new one when the pool is empty. MoveToFront and ReturnToParent work as a pair around a single
 * remembered object and its original parent. CleanUp destroys everything pooled and sets both
 * lists to null, after which the pool methods cannot be used until SetupPool runs again.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

namespace CYDAVIK.DalneTia.MyRoom
{
    public class ItemManager : MonoBehaviour
    {
        private const string GAMEOBJECT_POOL = "POOL";

        public static ItemManager Instance = null;

        private List<RoomAvatar> avatarPool;
        private List<RoomItem> itemPool;
        private GameObject poolParent;
        /// <summary>
        /// Only one object is remembered. A second MoveToFront before ReturnToParent overwrites
        /// this record and the saved parent of the first object.
        /// </summary>
        private RoomObjectMoveable currentObject;
        private Transform originalParent;

        //--------------------------------------
        // SETUP
        //--------------------------------------

        public void Awake()
        {
            Setup();
        }

        //--------------------------------------

        public void Setup()
        {
            SetupInstance();
            SetupPool();
        }

        private void SetupInstance()
        {
            if(Instance == null)
            {
                Instance = this;
            }
            else
            {
                Destroy(this);
            }
        }

        private void SetupPool()
        {
            itemPool = new List<RoomItem>();
            avatarPool = new List<RoomAvatar>();

            poolParent = new GameObject(GAMEOBJECT_POOL);
            poolParent.transform.SetParent(transform, false);
            // An inactive parent makes every child inactive in the hierarchy, so pooled objects
            // are hidden without toggling each one.
            poolParent.SetActive(false);
        }

        //--------------------------------------
        // MOVEABLE OBJECTS
        //--------------------------------------

        public void MoveToFront(RoomObjectMoveable movaebleObject)
        {
            currentObject = movaebleObject;
            originalParent = currentObject.transform.parent;
            // Passing true keeps the world position, so the object does not jump on screen. It is
            // appended as the last child of this manager's transform, and in a UI hierarchy later
            // siblings draw over earlier ones.
            currentObject.transform.SetParent(transform, true);
        }

        public void ReturnToParent()
        {
            if(currentObject != null)
            {
                currentObject.transform.SetParent(originalParent, true);
                Vector3 localPosition = currentObject.transform.localPosition;
                // Reparenting while keeping the world position can leave a nonzero local z, so z
                // is forced back to 0 under the original parent.
                localPosition.z = 0;
                currentObject.transform.localPosition = localPosition;
                currentObject = null;
                originalParent = null;
            }
        }
        //--------------------------------------
        // POOLS: AVATAR
        //--------------------------------------

        public void AvatarPoolAdd(RoomAvatar avatar)
        {
            // Without this check, the same instance could sit in the pool twice and be handed out
            // to two callers.
            if(avatarPool.Contains(avatar))
            {
                return;
            }

            avatar.Unload();
            // Passing false keeps the local position, rotation and scale values while the object
            // sits hidden in the pool.
            avatar.transform.SetParent(poolParent.transform, false);

            avatarPool.Add(avatar);
        }

        //--------------------------------------

        public RoomAvatar AvatarPoolRemove()
        {
            // Takes the last index, so the pool hands out entries last-in first-out, and RemoveAt
            // at the end shifts nothing. On an empty pool the index is -1 and the list access
            // throws, which is why AvatarPoolGet checks Count first.
            int random = avatarPool.Count - 1;
            RoomAvatar avatar = avatarPool[random];
            avatarPool.RemoveAt(random);
            // Scale is reset so a reused avatar does not keep a scale from its previous use.
            avatar.gameObject.transform.localScale = Vector3.one;
            return avatar;
        }

        //--------------------------------------

        public RoomAvatar AvatarPoolGet()
        {
            RoomAvatar result;

            if(avatarPool.Count > 0)
            {
                result = AvatarPoolRemove();
            }
            else
            {
                result = RoomAvatar.Create();
            }

            return result;
        }

        //--------------------------------------
        // POOLS: ROOM OBJECTS
        //--------------------------------------

        public void PoolAdd(RoomObjectMoveable moveableObject)
        {
            // Only RoomItem instances are pooled; any other moveable passed here is left
            // untouched.
            if (moveableObject is RoomItem)
            {
                ItemPoolAdd((RoomItem)moveableObject);
            }
        }

        //--------------------------------------

        public void ItemPoolAdd(RoomItem item)
        {
            if (itemPool.Contains(item))
            {
                return;
            }

            item.Unload();
            item.transform.SetParent(poolParent.transform, false);

            itemPool.Add(item);
        }

        //--------------------------------------

        public RoomItem ItemPoolRemove()
        {
            // Same last-in first-out removal as the avatar pool; an empty pool throws here, so go
            // through ItemPoolGet.
            int random = itemPool.Count - 1;

            RoomItem item = itemPool[random];
            itemPool.RemoveAt(random);
            item.gameObject.transform.localScale = Vector3.one;

            return item;
        }

        //--------------------------------------

        public RoomItem ItemPoolGet()
        {
            RoomItem result;

            if (itemPool.Count > 0)
            {
                result = ItemPoolRemove();
            }
            else
            {
                result = RoomItem.Create();
            }

            return result;
        }

        //--------------------------------------
        // CLEAN UP
        //--------------------------------------

        public void CleanUp()
        {
            // Iterating from the end lets RemoveAt run without shifting entries that have not been
            // visited yet. Both the GameObject and the component are destroyed.
            for (int i = avatarPool.Count - 1; 0 <= i; i--)
            {
                avatarPool[i].Unload();
                Destroy(avatarPool[i].gameObject);
                Destroy(avatarPool[i]);
                avatarPool.RemoveAt(i);
            }
            // After this, AvatarPoolAdd and AvatarPoolGet would throw until SetupPool creates the
            // list again.
            avatarPool = null;

            for (int j = itemPool.Count - 1; 0 <= j; j--)
            {
                itemPool[j].Unload();
                Destroy(itemPool[j].gameObject);
                Destroy(itemPool[j]);
                itemPool.RemoveAt(j);
            }
            itemPool = null;
        }

    }
}

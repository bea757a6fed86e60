/*
 * Caches downloaded textures in three ordered tables keyed by URL: a preload set for a whole room,
 * a room cache and a drawer cache. The room and drawer caches are kept in recency order, with the
 * newest entry at index 0. Loading a known URL either queues the caller's callbacks on the pending
 * download or moves the entry to the front and answers at once. A new URL first trims the oldest
 * entries. Cancelling withdraws one caller's callbacks and aborts the request once none are left.
 * Preloading starts every queued download and polls each update until every remaining entry has a
 * texture.
 */
using System;
using System.Collections.Specialized;
using UnityEngine;

namespace CYDAVIK.DalneTia.MyRoom
{
	public class ImageManager
	{
		/// <summary>
		/// Filled by PreloadRoomAdd; LoadImageRoom checks it before the room cache.
		/// </summary>
		private OrderedDictionary preloadedRoomImageData;
		private Action PreloadRoomCallback;

		public OrderedDictionary roomImages;
		public OrderedDictionary drawerImages;

		/// <summary>
		/// The limits are checked before each insert, and trimming stops at the limit, so a table
		/// can hold one entry more than this right after an insert.
		/// </summary>
		private int roomMaxLoad = 200;
		private int drawerMaxLoad = 15;

		public ImageManager()
		{
			Setup();
		}

		public void LoadImageDrawer(string path, bool readable=false, Action<Texture2D> callback=null, Action failureCallback=null)
		{
			ImageDrawerLoad(path, readable, callback, failureCallback);
		}

		public bool ImageDrawerExists(string path)
		{
			bool exists = false;
			if(this.drawerImages.Contains(path))
			{
				exists = true;
			}
			return exists;
		}

		public Texture2D ImageDrawerGet(string path)
		{
			Texture2D texture = null;
			if(drawerImages.Contains(path))
			{
				texture = (drawerImages[path] as ImageData).texture;
			}
			else
			{
				Debug.LogError(" no image in image cache for " + path);
			}
			return texture;
		}

		public void ImageDrawerLoadCancel(string path, Action<Texture2D> callback=null, Action failureCallback=null)
		{
			if(this.drawerImages.Contains(path))
			{
				ImageData image = this.drawerImages[path] as ImageData;
				// Only a pending download can be cancelled; a loaded texture stays cached.
				if(image.texture == null)
				{
					image.callback -= callback;
					image.failureCallback -= failureCallback;
					// The empty ImageDrawerLoadDone handler is the first callback on every new
					// entry, so a list equal to it alone means no caller is waiting. The request
					// is then aborted and the entry dropped, so a later load starts fresh.
					if(image.callback == this.ImageDrawerLoadDone)
					{
						image.callback -= this.ImageDrawerLoadDone;
						image.failureCallback -= this.ImageDrawerLoadFail;
						MyRoomWebServicesWrapper.CancelRequest(path);
						drawerImages.Remove(path);
					}
				}
			}
		}

		public void ImageDrawerLoad(string path, bool readable = false, Action<Texture2D> callback = null, Action failureCallback = null)
		{
			if(this.drawerImages.Contains(path))
			{
				ImageData image = this.drawerImages[path] as ImageData;
				if(image.texture == null)
				{
					// A download in flight gains another listener instead of a second request.
					image.callback += callback;
					image.failureCallback += failureCallback;
				}
				else if(callback != null)
                {
					// Moving the entry to index 0 marks it most recent, so trimming evicts it
					// last; this happens only when a callback is given.
					ImageDrawerUsed(path);
					callback(image.texture);
				}
			}
			else
			{
				// Trimming runs before the insert; for example, with 16 entries and a limit of 15,
				// index 15 is removed, and the new entry brings the count back to 16.
				ImageDrawerTrim();
				ImageData image = new ImageData();
				image.path = path;
				image.readable = readable;
				image.callback += ImageDrawerLoadDone;
				image.callback += callback;
				image.failureCallback += ImageDrawerLoadFail;
				// The guard removes only this entry, and never one stored later under the same
				// path, when a late failure arrives.
				image.failureCallback += () => { if (this.drawerImages[path] == image) this.drawerImages.Remove(path); };
				image.failureCallback += failureCallback;
				// The entry is stored as most recent before the request starts, so a reply that
				// comes at once still finds it cached.
				this.drawerImages.Insert(0, path, image);
                (this.drawerImages[path] as ImageData).ImageRequest();
            }
		}

		/// <summary>
		/// Left empty; it serves as the marker that ImageDrawerLoadCancel compares against.
		/// </summary>
		public void ImageDrawerLoadDone(Texture2D texture)
        {
		}

		public void ImageDrawerLoadFail()
        {
		}

		public void ImageDrawerUsed(string path)
        {
			ImageData image = this.drawerImages[path] as ImageData; ;
			drawerImages.Remove(path);
			drawerImages.Insert(0, path, image);
		}

		public void ImageDrawerTrim()
		{
			int count = drawerImages.Count;
			if(count > drawerMaxLoad)
			{
				// Walks from the tail, so RemoveAt does not shift indexes still to be visited.
				for(int i = count-1; i >= drawerMaxLoad; i--)
				{
					ImageData image = this.drawerImages[i] as ImageData;
					// Strips the entry's own pending callbacks, so a download that finishes after
					// eviction reaches no cell.
					ImageDrawerLoadCancel(image.path, image.callback, image.failureCallback);
					image.Unload();
					drawerImages.RemoveAt(i);
				}
			}
		}

		public void LoadImageRoom(string path, bool readable=false, Action<Texture2D> callback = null, Action failureCallback = null)
		{
			// A preloaded URL is answered from the preload set: the callback gets whatever texture
			// the entry holds, null if its download has not finished, and the room cache is not
			// touched.
			if(this.preloadedRoomImageData.Contains(path))
			{
                Texture2D texture = (this.preloadedRoomImageData[path] as ImageData).texture;
				if(callback != null)
				{
					callback(texture);
				}
                texture = null;
			}
			else
			{
                ImageRoomLoad(path, readable, callback, failureCallback);
			}
		}

        public bool ImageRoomExists(string path)
        {
            bool exists = false;
            if (this.roomImages.Contains(path))
            {
                exists = true;
            }
            return exists;
        }

        public Texture2D ImageRoomGet(string path)
        {
            Texture2D texture = null;
            if (roomImages.Contains(path))
            {
                texture = (roomImages[path] as ImageData).texture;
            }
            else
            {
                Debug.LogError(" no image in image cache for " + path);
            }
            return texture;
        }

        public void ImageRoomLoadCancel(string path, Action<Texture2D> callback = null, Action failureCallback = null)
        {
            if (this.roomImages.Contains(path))
            {
                ImageData image = this.roomImages[path] as ImageData;
                if (image.texture == null)
                {
                    image.callback -= callback;
                    image.failureCallback -= failureCallback;
                    // Same marker test as for drawer images, using the empty ImageRoomLoadDone
                    // handler.
                    if (image.callback == this.ImageRoomLoadDone)
                    {
                        image.callback -= this.ImageRoomLoadDone;
                        image.failureCallback -= this.ImageRoomLoadFail;
                        MyRoomWebServicesWrapper.CancelRequest(path);
                        roomImages.Remove(path);
                    }
                }
            }
        }

        public void ImageRoomLoad(string path, bool readable = false, Action<Texture2D> callback = null, Action failureCallback = null)
        {
            if (this.roomImages.Contains(path))
            {
                ImageData image = this.roomImages[path] as ImageData;
                if (image.texture == null)
                {
                    image.callback += callback;
                    image.failureCallback += failureCallback;
                }
                else if (callback != null)
                {
                    ImageRoomUsed(path);
                    callback(image.texture);
                }
            }
            else
            {
                ImageRoomTrim();
                ImageData image = new ImageData();
                image.path = path;
                image.readable = readable;
                image.callback += ImageRoomLoadDone;
                image.callback += callback;
                image.failureCallback += ImageRoomLoadFail;
                image.failureCallback += () => { if (this.roomImages[path] == image) this.roomImages.Remove(path); };
                image.failureCallback += failureCallback;
                this.roomImages.Insert(0, path, image);
                (this.roomImages[path] as ImageData).ImageRequest();
            }
        }

        public void ImageRoomLoadDone(Texture2D texture)
        {
        }

        public void ImageRoomLoadFail()
        {
        }

        public void ImageRoomUsed(string path)
        {
            ImageData image = this.roomImages[path] as ImageData; ;
            roomImages.Remove(path);
            roomImages.Insert(0, path, image);
        }

        public void ImageRoomTrim()
        {
            int count = roomImages.Count;
            if (count > roomMaxLoad)
            {
				// Unload clears the entry's callback and path, so a reply that arrives later
				// reaches nobody.
				for (int i = count - 1; i >= roomMaxLoad; i--)
				{
					ImageData image = this.roomImages[i] as ImageData;
					image.Unload();
					roomImages.RemoveAt(i);
				}
            }
        }

		// for preloading entire room image set before rendering room
		public void PreloadRoom(Action preloadCallback)
		{
			// Replaces any earlier completion callback, so only the latest caller is told.
			PreloadRoomCallback = preloadCallback;

			int count = this.preloadedRoomImageData.Count;
			for(int i = 0; i < count; i++)
			{
				ImageData image = (ImageData)this.preloadedRoomImageData[i];
				image.ImageRequest();
			}
			// Completion is found by polling the textures, because preload entries carry no
			// success callback.
			MyRoomManager.Instance.updateCallback += PreloadRoomCheck;
		}

		public void PreloadRoomCheck()
		{
			// Unsubscribes before calling back, so the completion callback fires once.
			if(PreloadRoomIsDone())
			{
				MyRoomManager.Instance.updateCallback -= PreloadRoomCheck;
				PreloadRoomDone();
			}
		}

		public void PreloadRoomAdd(string path, bool readable = false)
		{
			if(this.preloadedRoomImageData.Contains(path) == false)
			{
				ImageData image = new ImageData();
				image.path = path;
				image.readable = readable;
				// A failed download removes its entry from the preload set, so PreloadRoomIsDone
				// does not wait on it.
				image.failureCallback += () => { if (this.preloadedRoomImageData[path] == image) this.preloadedRoomImageData.Remove(path); };
				this.preloadedRoomImageData.Insert(0, path, image);
			}
		}

		public bool PreloadRoomIsDone()
		{
			// With no entries, this reports done at once.
			bool isDone = true;
			int count = this.preloadedRoomImageData.Count;
			for (int i = 0; i < count; i++)
			{
				ImageData image = this.preloadedRoomImageData[i] as ImageData;
				if(image.texture == null)
				{
					isDone = false;
					break;
				}
			}
			return isDone;
		}

		private void PreloadRoomDone()
		{
			PreloadRoomCallback();
		}

		public bool PreloadRoomExists(string path)
		{
			bool exists = false;
			if(this.preloadedRoomImageData.Contains(path))
			{
				exists = true;
			}
			return exists;
		}

		public Texture2D PreloadRoomGet(string path)
		{
			Texture2D texture = null;
			if(this.preloadedRoomImageData.Contains(path))
			{
				texture = (this.preloadedRoomImageData[path] as ImageData).texture;
			}
			else
			{
				Debug.LogError(" no image in preload cache for " + path);
			}
			return texture;
		}

		private void Setup()
		{
			preloadedRoomImageData = new OrderedDictionary();
			roomImages = new OrderedDictionary();
			drawerImages = new OrderedDictionary();
		}

		public void CleanUp()
        {
			Unload();
        }

		public void Unload()
        {
			int preloadCount = preloadedRoomImageData.Count;
			for (int i = preloadCount - 1; i >= 0; i--)
			{
				ImageData image = this.preloadedRoomImageData[i] as ImageData;
				image.Unload();
				preloadedRoomImageData.RemoveAt(i);
			}
			// The tables are set to null, so any later call on this manager throws
			// NullReferenceException.
			preloadedRoomImageData = null;
			PreloadRoomCallback = null;

			int roomCount = roomImages.Count;
			for (int i = roomCount - 1; i >= 0; i--)
			{
				ImageData image = this.roomImages[i] as ImageData;
				image.Unload();
			}
			roomImages.Clear();
			roomImages = null;

			int drawCount = drawerImages.Count;
			for (int i = drawCount - 1; i >= 0; i--)
			{
				ImageData image = this.drawerImages[i] as ImageData;
				image.Unload();
				drawerImages.RemoveAt(i);
			}
			drawerImages = null;
		}
	}
}

using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace CYDAVIK.Sprites 
{
    public class SpritesManager : MonoBehaviour
    {
        static Dictionary<string, SpritesManager> instances;
        public bool doNotDestroy;

		Dictionary<string, Sprite> sprites = new Dictionary<string, Sprite>();

		public List<Sprite> spritesList = new List<Sprite>();

		public void SetSprites(Dictionary<string, Sprite> sprites, List<Sprite> spritesList)
		{
			this.sprites = sprites;
			this.spritesList = spritesList;
		}

        /// <summary>
        /// This finds a handle to an instance of this manager via it's key.
        /// </summary>
        /// <param name="key"> A key represented by the instance of the manager.
        /// </param>
        public static SpritesManager Find(string key)
        {
            SpritesManager manager = null;
            if (instances == null || !instances.TryGetValue(key, out manager))
           {
                Log($"key {key} does not exist in SpritesManager.instances");
           }
            return manager;
        }

        public Sprite GetSprite(string key)
        {
            Sprite sprite = null;

            if (!sprites.TryGetValue(key, out sprite))
            {
                LogError($"SpritesManager {gameObject.name} does not contain a sprite for key {key}.");
            }

            return sprite;
        }

        private void Awake()
        {
            if (instances == null)
            {
                instances = new Dictionary<string, SpritesManager>();
            }
            gameObject.name = gameObject.name.Replace("(Clone)", string.Empty);
            if (instances.ContainsKey(gameObject.name))
            {
                LogError($"key {gameObject.name} already exists in SpritesManager.instances");
                Destroy(gameObject);
                return;
            }
            else
            {
                instances.Add(gameObject.name, this);
                if (doNotDestroy)
                {
                    DontDestroyOnLoad(this.gameObject);
                }
                for (int i = 0; i < spritesList.Count; i++)
                {
                    var sprite = spritesList[i];
                    if (sprite != null)
                    {
                        if (sprites.ContainsKey(sprite.name))
                        {
                            LogWarning($"Multiple instances of Sprite {sprite.name} found in SpritesManager {gameObject.name}");
                        }
                        else
                        {
                            sprites.Add(sprite.name, sprite);
                        }
                    }
                }
            }
        }

        private void OnDestroy()
        {
            if (instances != null)
            {
                if (instances.ContainsKey(gameObject.name) && instances[gameObject.name] == this)
                {
                    instances.Remove(gameObject.name);
                }
            }
        }
		
		#region logging
		private static void Log(string log)
        {
#if UNITY_DEBUG && CYDAVIK_SPRITES_DEBUG
            Debug.Log($"Sprites: {log}");
#endif
		}

		private static void LogWarning(string log)
		{
#if UNITY_DEBUG && CYDAVIK_SPRITES_DEBUG
            Debug.LogWarning($"Sprites: {log}");
#endif
		}

		private static void LogError(string log)
		{
#if UNITY_DEBUG && CYDAVIK_SPRITES_DEBUG
            Debug.LogError($"Sprites: {log}");
#endif
		}
		#endregion
	}
}

/*
 * Maps a prize's shop string to the scene key and button text used for a "go to" button. Two room
 * shops share the same destination. Unknown shops get null, so the caller can tell when no button
 * applies.
 */
using System.Collections.Generic;
using UnityEngine;

namespace CYDAVIK.LearningPath.V2
{
    public static class PrizeGoToButtonHelper
    {
        public class NavInfo
        {
            public NavInfo(string sceneKey, string buttonText)
            {
                this.SceneKey = sceneKey;
                this.ButtonText = buttonText;
            }

            public string SceneKey { get; set; }
            public string ButtonText { get; private set; }
        }

        /// <summary>
        /// The NavInfo objects are shared. SceneKey has a public setter, so changing it on a
        /// returned object changes the entry that every later lookup returns.
        /// </summary>
        private static readonly Dictionary<string, NavInfo> _lookup = new Dictionary<string, NavInfo>()
        { { "pet", new NavInfo("MyPetPark", "Go to My Pet Park") }
          , { "avatar", new NavInfo("MyAvatar", "Go to My Avatar") }
          , { "hamster", new NavInfo("MyHamster", "Go to My Hamster") }
          , { "room_all", new NavInfo("html5/abc/myroom", "Go to My Room") }
          , { "fish", new NavInfo("MyAquarium", "Go to My Aquarium") }
          , { "room_bedroom", new NavInfo("html5/abc/myroom", "Go to My Room") }
        };

        /// <summary>
        /// Returns null for any shop not in the table. Like any Dictionary lookup, a null prizeShop
        /// throws an ArgumentNullException instead of returning null.
        /// </summary>
        public static NavInfo GetNavScene(string prizeShop)
        {
            if (PrizeGoToButtonHelper._lookup.ContainsKey(prizeShop))
            {
                return PrizeGoToButtonHelper._lookup[prizeShop];
            }
            else
            {
                return null;
            }
        }
    }
}

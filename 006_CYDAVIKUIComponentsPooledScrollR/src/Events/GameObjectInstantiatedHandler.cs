using System;
using UnityEngine;

namespace CYDAVIK.UIComponents.PooledScrollRect.V1.Events {
    /// <summary>
    /// Event handler thing
    /// </summary>
    public delegate void GameObjectInstantiatedHandler(object sender, GameObjectInstantiatedEventArgs e);

    /// <summary>
    /// Event handler args that forwards a GameObject.
    /// </summary>
    public class GameObjectInstantiatedEventArgs : EventArgs {
        /// <summary>GameObject</summary>
        public GameObject GameObject;
        /// <summary>Constructor</summary>
        public GameObjectInstantiatedEventArgs(GameObject gameObject) {
            // This is the newly instantiated item's GameObject, passed on before it is positioned
            // or filled with data.
            GameObject = gameObject;
        }
    }

}

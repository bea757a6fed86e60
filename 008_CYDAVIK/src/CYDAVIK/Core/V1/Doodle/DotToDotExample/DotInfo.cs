/*
 * Holds one dot's id and position; the Vector2 passed to the constructor widens implicitly to a
 * Vector3 with z set to zero.
 */
using CYDAVIK.Core.V1.Frameworks.MonoMVC;
using UnityEngine;
namespace CYDAVIK.Core.V1.Doodle.DotToDotExample {
    public class DotInfo : SerializableObject {
        public DotInfo() {
        }
        public DotInfo(int id, Vector2 position) {
            this.id = id;
            this.position = position;
        }

        public Vector3 position { get; set; }
    } 
}

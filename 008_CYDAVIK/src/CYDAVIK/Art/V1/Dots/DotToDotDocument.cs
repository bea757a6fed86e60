/*
 * Holds the state of a dot-to-dot drawing on top of an ordinary drawing document: the numbered dot
 * positions, which dot is current, the base layer, level info and the dot shape.
 */
using CYDAVIK.Core.V1.Doodle;
using CYDAVIK.Core.V1.Frameworks.MonoMVC;
using DG.Tweening;

namespace CYDAVIK.Art.V1.Dots
{
    public class DotInfo : SerializableObject
    {
        public DotInfo() { }

        /// <summary>
        /// The id goes to an inherited member, since DotInfo itself declares only position.
        /// </summary>
        public DotInfo(int id, UnityEngine.Vector2 position)
        {
            this.id = id;
            this.position = position;
        }

        public UnityEngine.Vector2 position { get; set; }
    }

    public class DotInfoContainer : SerializableContainer<DotInfo>
    {
        public DotInfoContainer()
        {

        }

        /// <summary>
        /// Replaces any existing entries with five fixed dots, ids 0 to 4 in order, so the lowest
        /// id is 0.
        /// </summary>
        public void TestInit()
        {
            ClearChildren();
            Add(new DotInfo(0, new UnityEngine.Vector2(-201, -117)));
            Add(new DotInfo(1, new UnityEngine.Vector2(44, -153)));
            Add(new DotInfo(2, new UnityEngine.Vector2(67, -27)));
            Add(new DotInfo(3, new UnityEngine.Vector2(-188, 38)));
            Add(new DotInfo(4, new UnityEngine.Vector2(-52, 84)));
        }
    }

    public class DotToDotDocument : DrawingDocument
    {
        public enum DotShapes
        {
            DOT, STAR
        };

        public DotToDotDocument() { }

        public DotInfoContainer dots
        {
            get; set;
        }

        public int currentDotIndex
        {
            get; set;
        }

        public int baseLayerID
        {
            get; set;
        }

        public LevelInfo levelInfo
        {
            get; set;
        }
        
        public DotShapes dotShapes
        {
            get; set;
        }

        /// <summary>
        /// Rewinds to the lowest id in dots rather than to 0, so numbering that starts at 1 still
        /// begins at its first dot. dots must be assigned before this call.
        /// </summary>
        public void ResetCurrentDotIndex()
        {
            currentDotIndex = dots.GetMinId();
        }
    }
}

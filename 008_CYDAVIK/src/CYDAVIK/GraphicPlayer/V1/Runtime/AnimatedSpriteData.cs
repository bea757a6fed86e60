/*
 * Pairs a SpriteData with its TRS matrix; Material and Mesh read straight through SpriteData,
 * which must be set first.
 */
using UnityEngine;

namespace CYDAVIK.GraphicPlayer.V1.Runtime
{
    public class AnimatedSpriteData
    {
        public SpriteData SpriteData;
        public Matrix4x4 TRSMatrix;
        
        public Material Material { get { return SpriteData.Material; } }
        public Mesh Mesh { get { return SpriteData.Mesh; } }
    }
}

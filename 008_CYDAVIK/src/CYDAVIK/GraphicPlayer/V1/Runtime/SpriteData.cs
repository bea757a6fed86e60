using UnityEngine;

namespace CYDAVIK.GraphicPlayer.V1.Runtime
{
    /// <summary>
    /// The drawing resources one sprite image shares between draws: a quad mesh and a material
    /// holding the image.
    /// </summary>
    public class SpriteData
    {
        public Material Material;
        public Mesh Mesh;
    }
}

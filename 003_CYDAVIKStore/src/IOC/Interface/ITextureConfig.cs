/*
 * Describes how a texture is placed. Trim offset and scale are float x/y pairs, the sprite
 * rectangle uses integer coordinates, and the original width and height are kept as integers. Only
 * the root config has CleanUp.
 */
using UnityEngine;
namespace CYDAVIK.Store.IOC.Interface
{
    public interface ITextureConfig
    {
        ITextureConfigOffset trimOffset { get; set; }
        ITextureConfigRect spriteRect { get; set; }
        ITextureConfigScale scale { get;set; }
        int originalWidth { get; set; }
        int originalHeight { get; set; }

        //Cleanup
        void CleanUp();
   
    }

    public interface ITextureConfigOffset {

        float x { get; set; }
        float y { get; set; }

    }
    /// <summary>
    /// Integer rectangle, unlike the float-valued offset and scale.
    /// </summary>
    public interface ITextureConfigRect{
        int x { get; set; }
        int y { get; set; }
        int width { get; set; }
        int height { get; set; }
    }
    public interface ITextureConfigScale {
        float x { get; set; }
        float y { get; set; }
    }
}

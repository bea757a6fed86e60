/*
 * Manages one swatch cell in a variant picker. LoadImage finds the child Image and outlines on
 * first use, adds a Button and requests a texture from the image service; on success the sprite is
 * shown and the cell is activated. A click reports the stored variant index, and
 * OnSiblingSwatchSelected compares each cell's index against a broadcast index to switch its
 * outline and scale. ResetSwatch undoes LoadImage so the cell can be loaded again.
 */
using UnityEngine;
using UnityEngine.UI;
using CYDAVIK.Shopping.V1.Interface;
using System;
using CYDAVIK.Store.Interface;

namespace CYDAVIK.Shopping.V1
{
    public class ItemSwatchCell : MonoBehaviour
    {
        private Image SwatchImage;
        private Button SwatchButton;
        private IStoreImageService ImageService;
        private Action OnLoadComplete;
        private Action<int> OnClick;

        private const string IMAGE_PATH = "Swatch";
        private const string UNSELECT_PATH = "Unselected";
        private const string SELECTED_PATH = "Selected";
        private string FullImagePath = string.Empty;

        /// <summary>
        /// Stays -1 until LoadImage assigns the SKU index. It is both the value passed to the click
        /// callback and the key compared in OnSiblingSwatchSelected.
        /// </summary>
        private int VariantIndex = -1;
        private GameObject SelectedOutline;
        private GameObject UnselectedOutline;
        private Vector3 SelectScale = new Vector3(1f, 1f, 1f);
        /// <summary>
        /// An unselected swatch draws its image at 87% size, so the selected one stands out at full
        /// scale.
        /// </summary>
        private Vector3 UnselectScale = new Vector3(0.87f, 0.87f, 1f);

        /// <summary>
        /// Acts only when the outline for the requested state is inactive, so repeating the same
        /// value does nothing. A change toggles both outlines together, which leaves exactly one of
        /// them active.
        /// </summary>
        public void SetSelected(bool value)
        {
            if (value)
            {
                if (!SelectedOutline.activeSelf)
                {
                    SelectedOutline.SetActive(true);
                    UnselectedOutline.SetActive(false);
                    SwatchImage.transform.localScale = SelectScale;
                }
            }
            else
            {
                if (!UnselectedOutline.activeSelf)
                {
                    UnselectedOutline.SetActive(true);
                    SelectedOutline.SetActive(false);
                    SwatchImage.transform.localScale = UnselectScale; 
                }
            }
        }

        public void LoadImage(IStoreImageService imageService, string relativeImagePath, int variantIndex, System.Action<int> onClickCallback, Action onLoadCompleteCallback)
        {
            // Child lookups and the Button happen once per cell; a pooled cell that is loaded
            // again keeps them.
            if(SwatchImage == null)
            {
                Initialize();
            }
            // ResetSwatch removes this listener, so each LoadImage needs a ResetSwatch before the
            // next load, or clicks fire twice.
            SwatchButton.onClick.AddListener(OnSwatchClick);
            // The image stays hidden until a texture arrives, so a reused cell never shows its
            // previous sprite.
            SwatchImage.enabled = false;
            ImageService = imageService;
            VariantIndex = variantIndex;
            OnLoadComplete = onLoadCompleteCallback;
            OnClick = onClickCallback;
            // Callbacks and the path are stored before the request because the load callbacks and
            // ResetSwatch read them.
            FullImagePath = ImageService.GetFullPath(relativeImagePath);
            ImageService.LoadTexture(FullImagePath, SwatchImage, OnSwatchImageLoadSuccess, OnSwatchImageLoadFail);
        }

        public void OnSiblingSwatchSelected(int swatchIndex)
        {
            if(swatchIndex == VariantIndex)
            {
                SetSelected(true);
            }
            else
            {
                SetSelected(false);
            }
        }

        private void Initialize()
        {
            SwatchImage = transform.Find(IMAGE_PATH).GetComponent<Image>();
            SelectedOutline = transform.Find(SELECTED_PATH).gameObject;
            UnselectedOutline = transform.Find(UNSELECT_PATH).gameObject;
            SwatchButton = gameObject.AddComponent<Button>();
        }

        private void OnSwatchClick()
        {
            if(OnClick != null)
            {
                OnClick(VariantIndex);
            }
        }

        private void OnSwatchImageLoadSuccess(Texture2D swatchTexture)
        {
            SwatchImage.enabled = true;
            // The sprite covers the whole texture with its pivot at (0, 0), the bottom-left
            // corner; a 64×64 texture gives a 64×64 rect.
            SwatchImage.sprite = Sprite.Create(swatchTexture, new Rect(0, 0, swatchTexture.width, swatchTexture.height), new Vector2());
            gameObject.SetActive(true);
            if(OnLoadComplete != null)
            {
                OnLoadComplete();
            }
        }

        private void OnSwatchImageLoadFail(string url)
        {
            // On failure the texture is released through the same path and callbacks, and the
            // image stays disabled.
            if(ImageService != null)
            {
                ImageService.UnloadTexture(FullImagePath, SwatchImage, OnSwatchImageLoadSuccess, OnSwatchImageLoadFail);
            }
        }

        public void ResetSwatch()
        {
            // Unloading runs first, while ImageService and FullImagePath still hold the values set
            // by LoadImage.
            if(ImageService != null)
            {
                ImageService.UnloadTexture(FullImagePath, SwatchImage, OnSwatchImageLoadSuccess, OnSwatchImageLoadFail);
            }
            SelectedOutline.SetActive(false);
            UnselectedOutline.SetActive(true);
            SwatchImage.transform.localScale = UnselectScale;
            FullImagePath = string.Empty;
            SwatchImage.enabled = false;
            ImageService = null;
            OnLoadComplete = null;
            SwatchButton.onClick.RemoveListener(OnSwatchClick);
            OnClick = null;

        }
    }
}

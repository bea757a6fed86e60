/*
 * Sets up a UI background image and a back button, and turns each back-button click into a
 * NativeBackButtonPressedSC message sent through Transmitter. References assigned in the Inspector
 * are used as they are. Start fills any that are missing by looking up children by name under the
 * UILayer's transform, then subscribes the click handler, and OnDestroy unsubscribes it.
 * Initialize loads two textures from Resources by their constant names and builds full-texture
 * sprites from them; each setter destroys the sprite it replaces and that sprite's texture.
 */
namespace CYDAVIK.Art.V1
{
    using UnityEngine;
    using UnityEngine.Events;
    using UnityEngine.UI;

	using CYDAVIK.Core.V1.UI;
	using CYDAVIK.Core.Synapse.V1;

    public class BackgroundController : MonoBehaviour
    {
        /// <summary>
        /// These names are looked up with Transform.Find under the UI layer. A name without a slash
        /// matches only direct children.
        /// </summary>
        public const string BACKGROUND_NAME = "Background";
        public const string BACKBUTTON_NAME = "BackButton";
        /// <summary>
        /// These are paths for Resources.Load in Initialize, so the textures must sit under a
        /// Resources folder.
        /// </summary>
        public const string BACKGROUND_TEXTURE_NAME = "bg_pattern_icons";
        public const string BACKBUTTON_TEXTURE_NAME = "backbutton_puzzle";
        public const string BUNDLE_ID = "activitiesbg";

        [SerializeField]
        private Image m_background = null;
        [SerializeField]
        private Button m_backButton = null;

        private void Start() 
        {
            var UIlayer = UILayer.Find();
            if (m_background == null)
            {
                var backgroundTransform = UIlayer.transform.Find(BACKGROUND_NAME);
                if (backgroundTransform != null)
                {
                    m_background = backgroundTransform.gameObject.GetComponent<Image>();
                }
            }

            if (m_backButton == null)
            {
                var backButtonTransform = UIlayer.transform.Find(BACKBUTTON_NAME);
                if (backButtonTransform != null)
                {
                    m_backButton = backButtonTransform.gameObject.GetComponent<Button>();
                }
            }

            // By this point the button must exist, either assigned in the Inspector or found as a
            // BackButton child, because the listener is added to it without a check.
            m_backButton.onClick.AddListener(OnBackButtonClick);
        }

        private void OnDestroy()
        {
            // Removes the same delegate that Start added, so the button stops calling into this
            // component once it is destroyed.
            m_backButton.onClick.RemoveListener(OnBackButtonClick);
        }

        private void OnBackButtonClick()
        {
			var sc = new NativeBackButtonPressedSC();
			Transmitter.instance.Send<NativeBackButtonPressedSC>(sc);
        }

        void SetBackground(Texture2D tex)
        {
            if (m_background != null)
            {
                // Freeing the old sprite and its texture first means repeated calls do not leave
                // earlier textures in memory.
                DestroySprite(m_background.sprite);
            }
            // The sprite spans the whole texture with a centred pivot. The local scale is then
            // reset to one so the image shows at its laid-out size.
            m_background.sprite = Sprite.Create(tex, new Rect(0, 0, tex.width, tex.height), new Vector2(0.5f, 0.5f));
            m_background.sprite.name = "background_" + tex.name;
            m_background.gameObject.transform.localScale = Vector3.one;
        }

        void SetBackButton(Texture2D tex)
        {
            if (m_backButton != null)
            {
                DestroySprite(m_backButton.image.sprite);
            }

            m_backButton.image.sprite = Sprite.Create(tex, new Rect(0, 0, tex.width, tex.height), new Vector2(0.5f, 0.5f));
            m_backButton.image.sprite.name = "backbutton_" + tex.name;
            // Moving the button to the last sibling makes it draw above the siblings that come
            // before it under the same parent.
            m_backButton.transform.SetAsLastSibling();
        }

        /// <summary>
        /// Destroys the sprite's texture as well as the sprite itself. A null sprite, such as an
        /// image that has none yet, is skipped.
        /// </summary>
        private void DestroySprite(Sprite sprite)
        {
            if (sprite != null)
            {
                Destroy(sprite.texture);
                Destroy(sprite);
            }
        }


        private void Initialize()
        {
            Texture2D backgroundTexture = null;
            Texture2D backButtonTexture = null;
            backgroundTexture = Resources.Load<Texture2D>(BACKGROUND_TEXTURE_NAME);
            backButtonTexture = Resources.Load<Texture2D>(BACKBUTTON_TEXTURE_NAME);
            // The back button is set before the background. Each call destroys whatever sprite it
            // replaces.
            SetBackButton(backButtonTexture);
            SetBackground(backgroundTexture);
        }
    }
}

/*
 * Builds the layered carousel art for a homepage button. On Init it destroys any earlier pages and
 * creates one blank background per carousel dot, and it can also place a character image over each
 * background. Subclasses provide per-page image URLs through GetBackgroundImageUrl and
 * GetCharacterImageUrl. When the shared payload is valid, those URLs are downloaded by the base
 * class coroutines, and an empty background URL falls back to a serialized sprite. When the
 * payload is not valid, characters come from the serialized list. The background and character
 * lists stay index-aligned, with null entries for pages that have no character, so Update can copy
 * each background's position onto its character every frame.
 */
using System;
using System.Collections.Generic;
using CYDAVIK.Core.Synapse.V1;
using CYDAVIK.UnityAudio.V1;
using UnityEngine;
using UnityEngine.Analytics;
using UnityEngine.UI;
using CYDAVIK.Analytics.V1;
using CYDAVIK.Core.V1.Utils;
using CYDAVIK.WebServices.V1;
using CYDAVIK.Classroom.V1;
using CYDAVIK.Core.Utils.V2;

namespace CYDAVIK.StudentHomepage.V1
{
    public class MultiplyConditionsButtonBehaviour : StudentHomepageButtonBehaviour
    {
        private bool m_imageObjectsInstantiated = false;

        /// <summary>
        /// Holds one root Image per page, in page order; ClearImages destroys and empties it.
        /// </summary>
        private List<Image> m_instantiatedBackgrounds = new List<Image>();
        /// <summary>
        /// Index i belongs to the same page as background i; a null entry marks a page without a
        /// character and keeps the indexes aligned.
        /// </summary>
        private List<Image> m_instantiatedCharacters = new List<Image>();

        /// <summary>
        /// Returns null here, which makes Init2 use additionalBackgrounds for the page; subclasses
        /// override it to read the page's image from the payload.
        /// </summary>
        public virtual string GetBackgroundImageUrl(int index)
        {
            return null;
        }

        /// <summary>
        /// Returns null, so with a valid payload each page gets a null character placeholder unless
        /// this is overridden.
        /// </summary>
        public virtual string GetCharacterImageUrl(int index)
        {
            return null;
        }

        public override LinkType linkType
        {
            get
            {
                // Any navigation id containing "/curricgroup" becomes an activity group link, so
                // ProcessNavigation opens the group popup instead of sending a navigation event;
                // e.g. "x/curricgroup/5" gives ACTIVITY_GROUP.
                if (navigationId.Contains("/curricgroup"))
                {
                    return LinkType.ACTIVITY_GROUP;
                }
                else
                {
                    return base.linkType;
                }
            }
        }

        public override void Init(MarketLocation location)
        {
            // The base Init destroys textures from earlier downloads before Init2 recreates the
            // page objects and starts new downloads.
            base.Init(location);
            Init2(location);
        }

        private void Init2(MarketLocation location)
        {
            // Removes the objects from a previous Init so repeated calls don't stack duplicate
            // pages.
            ClearImages();
            // Runs once per page from the virtual carouselDotNumber; e.g. a payload with 3 entries
            // in a subclass gives 3 backgrounds.
            for (int i = 0; i < carouselDotNumber; i++)
            {
                Image background;

                if (location == MarketLocation.INTERNATIONAL)
                {
                    background = (UnityEngine.Object.Instantiate(ResourceLoader.Load("Views/Button/Components/BackgroundIntBlank")) as GameObject).GetComponent<Image>();
                }
                else
                {
                    background = (UnityEngine.Object.Instantiate(ResourceLoader.Load("Views/Button/Components/BackgroundUsBlank")) as GameObject).GetComponent<Image>();
                }

                RectTransform backgroundTransform = background.transform as RectTransform;
                view.SetParentToBackgroundLimiter(backgroundTransform);
                m_instantiatedBackgrounds.Add(background);
                // GetComponentsInChildren lists the root's own Image first, so index 1 is the
                // first Image below it, the layer that receives the downloaded or fallback sprite.
                Image backgroundImage = backgroundTransform.GetComponentsInChildren<Image>(true)[1];


                if (isPayloadValid)
                {
                    if (!string.IsNullOrEmpty(GetBackgroundImageUrl(i)))
                    {
                        StartDownloadBackgroundImage(GetBackgroundImageUrl(i), backgroundImage);
                    }
                    else
                    {
                        // The payload is valid but this page has no URL, so the serialized sprite
                        // at the same index is used.
                        backgroundImage.sprite = additionalBackgrounds[i];
                    }
                }

                // Character spawn

                if (isPayloadValid)
                {
                    if (string.IsNullOrEmpty(GetCharacterImageUrl(i)))
                    {
                        // No character for this page; the null keeps character index i matched to
                        // background i.
                        m_instantiatedCharacters.Add(null);
                    }
                    else
                    {
                        // SpawnCharacter already appends the new Image to
                        // m_instantiatedCharacters, so nothing is added here.
                        GameObject character = SpawnCharacter();
                        Image characterImage = character.GetComponent<Image>();
                        if (characterImage != null)
                        {
                            StartDownloadBackgroundImage(GetCharacterImageUrl(i), characterImage);
                        }
                    }
                }
                else if (additionalCharacters.Count > 0)
                {
                    // Without a valid payload, a page with a serialized sprite gets a character
                    // sized to that sprite and placed over its background; a page without a sprite
                    // gets a null placeholder.
                    if (additionalCharacters[i].m_sprite != null)
                    {
                        var character = SpawnCharacter();
                        var characterTransform = character.transform as RectTransform;

                        // Sizes the character rect to the sprite's pixel rectangle, e.g. a 200×300
                        // sprite gives a 200×300 rect.
                        characterTransform.sizeDelta = new Vector2(additionalCharacters[i].m_sprite.rect.width,
                            additionalCharacters[i].m_sprite.rect.height);

                        m_instantiatedCharacters[i].sprite = additionalCharacters[i].m_sprite;

                        // Sets the position once now; Update keeps it in step afterwards.
                        SetCharacterPositionAsBackgroundPosition(characterTransform, backgroundTransform);
                    }
                    else
                    {
                        m_instantiatedCharacters.Add(null);
                    }
                }
            }

            m_imageObjectsInstantiated = true;
        }

        private void ReplaceImages()
        {
            if (isPayloadValid)
            {
                for (int i = 0; i < m_instantiatedBackgrounds.Count; i++)
                {
                    if (!string.IsNullOrEmpty(GetBackgroundImageUrl(i)) && m_instantiatedBackgrounds[i] != null)
                    {
                        var graphics = m_instantiatedBackgrounds[i].GetComponentsInChildren<Image>(true);
                        if (graphics != null && graphics.Length > 1)
                        {
                            StartDownloadBackgroundImage(GetBackgroundImageUrl(i), graphics[1]);
                        }
                    }
                }
                for (int i = 0; i < m_instantiatedCharacters.Count; i++)
                {
                    if (!string.IsNullOrEmpty(GetCharacterImageUrl(i)))
                    {
                        StartDownloadBackgroundImage(GetCharacterImageUrl(i), m_instantiatedCharacters[i]);
                    }
                }
            }
        }

        private void ClearImages()
        {
            ClearImages(ref m_instantiatedBackgrounds);
            ClearImages(ref m_instantiatedCharacters);
        }

        /// <summary>
        /// Destroys the GameObject behind each non-null entry, skipping character placeholders, and
        /// then empties the list in place.
        /// </summary>
        private void ClearImages(ref List<Image> images)
        {
            foreach (var image in images)
            {
                if (image != null)
                {
                    Destroy(image.gameObject);
                }
            }
            images.Clear();
        }

        private GameObject SpawnCharacter()
        {
            // Instantiates the blank character prefab and records its Image as the next character
            // entry before parenting it under the view's character limiter.
            GameObject character = UnityEngine.Object.Instantiate(ResourceLoader.Load("Views/Button/Components/CharacterBlank")) as GameObject;

            m_instantiatedCharacters.Add(character.GetComponent<Image>());
            RectTransform characterTransform = character.transform as RectTransform;
            this.view.SetParentToCharacterLimiter(characterTransform, true);
            return character;
        }

        private SoftMaskScript SpawnCharacterMask()
        {
            SoftMaskScript character = (UnityEngine.Object.Instantiate(ResourceLoader.Load("Views/Button/Components/CharacterBlank")) as GameObject).GetComponent<SoftMaskScript>();
            character.SetValues(this.view.characterMaskImage);
            m_instantiatedCharacters.Add(character.GetComponent<Image>());
            RectTransform characterTransform = character.transform as RectTransform;
            this.view.SetParentToCharacterLimiter(characterTransform, true);
            return character;
        }

        /// <summary>
        /// Every frame, each page that has a character gets its background's current position, so
        /// characters follow any movement of their backgrounds.
        /// </summary>
        private void Update()
        {
            if ((m_instantiatedCharacters != null) && (m_instantiatedBackgrounds != null))
            {
                for (int i = 0; i < m_instantiatedBackgrounds.Count; i++)
                {
                    // The Count check covers a character list that is shorter than the background
                    // list, which happens when no character entries were added.
                    if ((m_instantiatedCharacters.Count > i) && (m_instantiatedCharacters[i] != null))
                    {
                        var characterTransform = m_instantiatedCharacters[i].transform as RectTransform;

                        SetCharacterPositionAsBackgroundPosition(characterTransform,
                            m_instantiatedBackgrounds[i].transform as RectTransform);
                    }
                }
            }
        }

        private void SetCharacterPositionAsBackgroundPosition(RectTransform characterTransform, RectTransform backgroundTransform)
        {
            // Adds the background's local position to its parent's; e.g. a background at (100, 0)
            // inside a limiter at (-50, 20) puts the character at (50, 20).
            characterTransform.localPosition = new Vector2(backgroundTransform.localPosition.x + backgroundTransform.parent.localPosition.x,
                backgroundTransform.localPosition.y + backgroundTransform.parent.localPosition.y);
        }
    }
}

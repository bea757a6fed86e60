/*
 * A homepage button whose ChangeSprites picks its background and character sprites by name from
 * the base class's sprite lists.
 */
using CYDAVIK.Core.V1.AppData;
using CYDAVIK.Deeplink.V1;
using CYDAVIK.Classroom.V1;
using CYDAVIK.Avatar.V1;
using UnityEngine;
using System.Collections.Generic;
using CYDAVIK.DalneTia.UserData;

namespace CYDAVIK.StudentHomepage.V1
{
    public class ClassroomButtonBehaviour : StudentHomepageButtonBehaviour
    {
        public override void ChangeSprites(KeyValuePair<string, string> spriteNames)
        {
            // The pair's Key names the background sprite and its Value names the character sprite.
            // The first name match wins; with no match, the current sprite stays.
            if (m_backgroundImage != null)
            {
                foreach (Sprite bgSprite in backgroundSprites)
                {
                    if (bgSprite.name == spriteNames.Key)
                    {
                        m_backgroundImage.sprite = bgSprite;
                        break;
                    }
                }
            }

            foreach (Sprite charSprite in characterSprites)
            {
                if (charSprite.name == spriteNames.Value)
                {
                    m_characterImage.sprite = charSprite;
                    break;
                }
            }
        }
    }
}

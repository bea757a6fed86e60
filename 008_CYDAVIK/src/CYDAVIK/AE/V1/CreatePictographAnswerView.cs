/*
 * Answer view for pictograph cards. OnSetup is overridden to do nothing, so no text, image or
 * listeners are set up by the base class. Instead, SetupSpriteImage picks sprites from a sheet by
 * the answer's Value and passes them to a ConfigurableAnswerDropItem on the same object.
 */
using CYDAVIK.Core.Utils.V2;
using UnityEngine;

namespace CYDAVIK.AE.V1
{
    public class CreatePictographAnswerView : AnswerView
    {
        private ConfigurableAnswerDropItem _dropItem;
        
        //*********************************
        public override void OnSetup()
        {
            
        }
        
        //*********************************
        public virtual void SetupSpriteImage(Sprite[] spriteSheet)
        {
            if (spriteSheet == null || spriteSheet.Length < 8)
            {
                CYDAVIKLog.LogWarning("Invalid Sprite Sheet");
                return;
            }

            var displayModel = modelObject as AnswerDisplayModel;
            var v = ViewExtensions.ToInt(displayModel.Value);
            _dropItem = GetComponent<ConfigurableAnswerDropItem>();
            if (_dropItem != null)
            {
                // Value is converted with ViewExtensions.ToInt to v; for example, v = 1 uses index
                // 5 for the second argument and index 9 for the other three.
                _dropItem.SetSprites(spriteSheet[v + 8], spriteSheet[v + 4], spriteSheet[v + 8], spriteSheet[v + 8]);
            }
        }
    }
}

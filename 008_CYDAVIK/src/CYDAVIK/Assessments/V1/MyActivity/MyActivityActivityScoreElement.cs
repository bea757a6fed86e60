/*
 * Shows one score: the percentage text, a medallion sprite picked by proficiency level, and a
 * proficiency color on both text fields. It also lets an owner subscribe and unsubscribe a handler
 * for link clicks on the detail text.
 */
using System;
using System.Collections.Generic;
using CYDAVIK.PA.V1;
using UnityEngine;
using UnityEngine.UI;

namespace CYDAVIK.Assessments.V1.MyActivity
{
    public class MyActivityActivityScoreElement : MonoBehaviour
    {

        #region Inspector Properties

        [SerializeField]
        private List<Sprite> _medallionImages;

        [SerializeField]
        private Image _medallionImage;

        [SerializeField]
        private TMPro.TMP_Text _percenText;

        [SerializeField]
        private TMPro.TMP_Text _correctText;

        [SerializeField]
        private TMProLinkProcessor _detailLink;

        #endregion


      public void SetupText(int percent, int proficiencyLevel)
      {
          _percenText.text = percent + "%";
          // Levels count from 1 and are clamped into the sprite list. With 5 sprites, level 3
          // gives index 2, level 0 gives 0 and level 9 gives 4. The list needs at least one
          // sprite.
          int medallionIndex = Mathf.Clamp(proficiencyLevel - 1, 0, _medallionImages.Count - 1);
          _medallionImage.sprite = _medallionImages[medallionIndex];

          _percenText.color = AssessmentCenterConstants.GetColorForProficiency(proficiencyLevel);
          _correctText.color = AssessmentCenterConstants.GetColorForProficiency(proficiencyLevel);
      }

      public void SetupLink(Action<int> linkCallAction)
      {
          if (_detailLink != null)
          {
              _detailLink.OnTMProLinkClick += linkCallAction;
          }
      }

      /// <summary>
      /// Unsubscribes only if given the same delegate that SetupLink added. If no link component is
      /// set, both calls do nothing.
      /// </summary>
      public void RemoveLink(Action<int> linkCallAction)
      {
          if (_detailLink != null)
          {
              _detailLink.OnTMProLinkClick -= linkCallAction;
          }
      }
    }
}

using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using CYDAVIK.Core.V1.Settings;
using CYDAVIK.Core.V1.UI;

namespace CYDAVIK.ParentDashboard.V1
{
public class ParentDashboard_iPhoneXLayoutAdjustor : MonoBehaviour {

        /// <summary>
        /// Both values are applied as minHeight in a vertical group and as minWidth in a horizontal
        /// one. Zero or a negative value adds no spacer.
        /// </summary>
        [SerializeField]
        private float _headerHeightAdjust;
        [SerializeField]
        private float _footerHeightAdjust;
        [SerializeField]
        private Color _headerColor = Color.white;
        [SerializeField]
        private Color _footerColor = Color.white;
        private HorizontalOrVerticalLayoutGroup _horizontalOrVerticalLayoutGroup;
        private bool _hasBeenSet;
        private bool _isVerticalLayoutGroup = true;

        // Use this for initialization
        void Start ()
        {
            // Runs only on devices QualityManager reports as wide phones. _hasBeenSet stops a
            // second adjustment from Start, but each direct call to AdjustLayout adds another
            // spacer pair.
            if(QualityManager.IsWidePhone && !_hasBeenSet)
            {
                _hasBeenSet = true;
                _horizontalOrVerticalLayoutGroup = GetComponent<HorizontalOrVerticalLayoutGroup>();
                if(_horizontalOrVerticalLayoutGroup != null)
                {
                    _isVerticalLayoutGroup = _horizontalOrVerticalLayoutGroup is VerticalLayoutGroup;
                    AdjustLayout();
                }
            }
        }

        /// <summary>
        /// Needs _horizontalOrVerticalLayoutGroup, which only Start assigns. The header goes in as
        /// the first child; the footer goes last, and its position is reasserted a frame later.
        /// </summary>
        public void AdjustLayout()
        {
            Type[] comps = {typeof(RectTransform), typeof(Image), typeof(LayoutElement)};
            if(_headerHeightAdjust > 0)
            {
                GameObject headerObj = new GameObject("iPhoneX - Xtra Header", comps);
                // SetParent keeps the world transform by default, so the scale is reset to one on
                // the next line.
                headerObj.transform.SetParent(_horizontalOrVerticalLayoutGroup.transform);
                headerObj.transform.localScale = Vector3.one;
                headerObj.transform.SetSiblingIndex(0);
                headerObj.GetComponent<Image>().color = _headerColor;
                if(_isVerticalLayoutGroup)
                {
                    headerObj.GetComponent<LayoutElement>().minHeight = _headerHeightAdjust;
                }
                else
                {
                    headerObj.GetComponent<LayoutElement>().minWidth = _headerHeightAdjust;
                }
            }

            if(_footerHeightAdjust > 0)
            {
                GameObject footerObj = new GameObject("iPhoneX - Xtra Footer", comps);
                footerObj.transform.SetParent(_horizontalOrVerticalLayoutGroup.transform);
                footerObj.transform.localScale = Vector3.one;
                footerObj.GetComponent<Image>().color = _footerColor;
                if(_isVerticalLayoutGroup)
                {
                    footerObj.GetComponent<LayoutElement>().minHeight = _footerHeightAdjust;
                }
                else
                {
                    footerObj.GetComponent<LayoutElement>().minWidth = _footerHeightAdjust;
                }
                footerObj.transform.SetAsLastSibling();
                // Waits one frame and then to the end of the next frame before moving the footer
                // to the last index. Children appended in the meantime therefore end up before it.
                StartCoroutine(LateFooterPlacement(footerObj));
            }
        }

        private IEnumerator LateFooterPlacement(GameObject p_footerObj)
        {
            yield return 0;
            yield return new WaitForEndOfFrame();
            p_footerObj.transform.SetSiblingIndex(p_footerObj.transform.parent.childCount - 1);
        }
    }
}

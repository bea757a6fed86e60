/*
 * Drives the intro's next/done button. Awake indexes every child transform by name plus the
 * sibling SkipButton, hooks the click handler and listens for IntroPageChangedSC. Each page change
 * shows Next and Skip, or on the last page shows Done and hides Skip. A click on the last page
 * saves that the intro was seen and reinitialises the dashboard home. Every click then advances
 * the pagination.
 */
using CYDAVIK.Core.Synapse.V1;
using CYDAVIK.ParentDashboard.V1;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace CYDAVIK.ParentDashboard.V1
{
    public class ParentIntroButtonController : MonoBehaviour
    {
        private const string NEXT_LABEL = "Next";
        private const string DONE_LABEL = "Done";
        private const string SKIP_BUTTON_PATH = "SkipButton";

        private Dictionary<string, Transform> m_labelDic;

        private Button m_button;

        private Transform[] ts;

        private int m_lastPageNumber;

        protected virtual void Awake()
        {
            m_button = GetComponent<Button>();

            m_button.onClick.AddListener(OnClick);

            // Includes inactive children and this object itself.
            ts = GetComponentsInChildren<Transform>(true);

            m_labelDic = new Dictionary<string, Transform>();

            foreach (Transform item in ts)
            {
                // Dictionary.Add throws on a repeated key, so child names must be unique and must
                // not include SkipButton.
                m_labelDic.Add(item.name, item);
            }
            // The sibling must exist under the parent, or HandleSC will hit a null entry.
            m_labelDic.Add(SKIP_BUTTON_PATH, transform.parent.Find(SKIP_BUTTON_PATH));

            Transmitter.instance.AddListener<IntroPageChangedSC>(HandleSC);
        }

        protected virtual void OnDestroy()
        {
            Transmitter.instance.RemoveListener<IntroPageChangedSC>(HandleSC);
        }

        public void HandleSC(IntroPageChangedSC command)
        {
            m_lastPageNumber = command.pageNumber;
            // The last page index is m_totalPages-1; e.g. with 3 pages, page 2 shows Done.
            if (command.pageNumber != ScrollPagination.instance.m_totalPages-1)
            {
                m_labelDic[NEXT_LABEL].gameObject.SetActive(true);
                m_labelDic[DONE_LABEL].gameObject.SetActive(false);
                m_labelDic[SKIP_BUTTON_PATH].gameObject.SetActive(true);
            }
            else
            {
                m_labelDic[NEXT_LABEL].gameObject.SetActive(false);
                m_labelDic[DONE_LABEL].gameObject.SetActive(true);
                m_labelDic[SKIP_BUTTON_PATH].gameObject.SetActive(false);
            }
        }

        private void OnClick()
        {
            // m_lastPageNumber is 0 until the first command arrives.
            if(m_lastPageNumber == ScrollPagination.instance.m_totalPages-1)
            {
                ParentDashboardHomeLoader.instance.SaveSeenIntro();
                ParentDashboardHomeLoader.instance.Init(true);
            }

            // Called on every click, including the finishing one.
            ScrollPagination.instance.OnNextButtonClick();
        }

    }
}

/*
 * Slide-in menu that enters from and leaves to the right with DOTween anchored-position tweens;
 * AddItem parents entries into the container and keeps them in a list.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;


    public class GradeSelectorMenu : CYDAVIK.Core.V1.UI.PopInMenu
    {
        [SerializeField]
        private Canvas m_canvas;
        [SerializeField]
        private RectTransform m_container;
        [SerializeField]
        private Vector3 m_offset;

        private const float TWEEN_IN_DURATION = 0.5f;
        private const float TWEEN_OUT_DURATION = 0.5f;

        private List<GameObject> m_contents = new List<GameObject>();

        protected override void Awake()
        {
            base.Awake();
            // Directions are fixed here, and the menu starts parked off-screen to the right.
            m_inDirection = CYDAVIK.Core.V1.UI.PopInMenu.Direction.IN_FROM_RIGHT;
            m_outDirection = CYDAVIK.Core.V1.UI.PopInMenu.Direction.OUT_TO_RIGHT;
            GetComponent<RectTransform>().anchoredPosition3D = GetOutRightPosition();
        }

        void Start()
        {

        }

        public void AddItem(GameObject go)
        {
            go.transform.SetParent(m_container, false);
            m_contents.Add(go);
        }

        protected override void InFromRight()
        {
            base.InFromRight();
            RectTransform rt = GetComponent<RectTransform>();
            // Tweens to anchored (0,0) over half a second.
            rt.DOAnchorPos(new Vector2(0,0), TWEEN_IN_DURATION);
        }

        protected override void OutToRight()
        {
            base.OutToRight();
            RectTransform rt = GetComponent<RectTransform>();
            rt.DOAnchorPos(GetOutRightPosition(), TWEEN_IN_DURATION);
        }

        private Vector3 GetOutRightPosition()
        {
            RectTransform rt = GetComponent<RectTransform>();
            RectTransform parentRT = rt.parent.GetComponent<RectTransform>();
            float parentWidth = parentRT.rect.width*m_canvas.scaleFactor;
            // Converts the parent width to screen pixels, halves the spare screen width, converts
            // back to canvas units and adds 1.2 menu widths. For example, Screen.width 1000, scale
            // 2, parent width 400 and menu width 100 give (1000-800)/2/2 + 120 = 170.
            return new Vector3((Screen.width-parentWidth)/2/m_canvas.scaleFactor+rt.rect.width*1.2f, 0, 0);
        }

    }

/*
 * Builds a breadcrumb row at runtime from two prefabs loaded in Init. The back and home buttons
 * are bound to children through ChildReference paths. AddBreadCrumb puts a divider before every
 * crumb except the first and keeps both in one list, so ClearBreadcrumbs destroys all of them.
 */
using System.Collections.Generic;
using CYDAVIK.UIServices.V1.Core;
using UnityEngine.UI;
using UnityEngine;
using TMPro;

namespace CYDAVIK.Assessments.V1
{
    public class TopBarView : View, ITopBarView
    {
        [ChildReference("BottomBar/Left")]
        private Transform _breadCrumbParent;
        private GameObject _prefabBreadCrumbButton;
        private GameObject _prefabBreadCrumbDivider;

        private List<GameObject> _crumbs = new List<GameObject>();

        [ChildReference("BottomBar/Left/BackButton")]
        public Button BackButton { get; set; }

        [ChildReference("TopBar/HomeButton")]
        public Button HomeButton { get; set; }

        public override void Init()
        {
            _prefabBreadCrumbButton = Resources.Load("Header/Crumb") as GameObject;
            _prefabBreadCrumbDivider = Resources.Load("Header/CrumbDivider") as GameObject;
        }

        public Button AddBreadCrumb(string title)
        {
            // Example: three titles produce crumb, divider, crumb, divider, crumb, which is five
            // objects in _crumbs.
            if(_crumbs.Count > 0)
            {
                GameObject divider = Instantiate(_prefabBreadCrumbDivider, _breadCrumbParent);
                _crumbs.Add(divider);
            }

            GameObject go = Instantiate(_prefabBreadCrumbButton, _breadCrumbParent);
            _crumbs.Add(go);

            TextMeshProUGUI text = go.GetComponentInChildren<TextMeshProUGUI>();
            text.text = title;
            // The Button is taken from the prefab's root object, while the label is the first
            // TextMeshProUGUI found beneath it.
            Button button = go.GetComponent<Button>();
            return button;
        }

        public void ClearBreadcrumbs()
        {
            for (int i = 0; i < _crumbs.Count; i++)
            {
                Destroy(_crumbs[i]);
            }
            _crumbs.Clear();
        }

        private GameObject Instantiate(GameObject prefab, Transform parent)
        {
            // Parents the clone while keeping its world position, then sets only the local z to
            // zero, leaving x and y as they came out.
            GameObject go = GameObject.Instantiate(prefab);
            go.transform.SetParent(parent);
            RectTransform rectTransform = go.GetComponent<RectTransform>();
            rectTransform.localPosition = new Vector3(rectTransform.localPosition.x, rectTransform.localPosition.y, 0);
            return go;
        }
    }
}

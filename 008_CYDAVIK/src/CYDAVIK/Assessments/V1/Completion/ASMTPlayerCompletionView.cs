/*
 * View for the player completion screen. It exposes its encouragement text, banner and three star
 * objects through read-only properties. Each field's ChildReference attribute ties it to a path in
 * the view's object hierarchy. If those children are renamed or moved in the prefab, the paths
 * must be updated to match.
 */
using CYDAVIK.UIServices.V1.Core;
using TMPro;
using UnityEngine;

namespace CYDAVIK.Assessments.V1.Completion {
    public class ASMTPlayerCompletionView : View, IASMTPlayerCompletionView {
        [ChildReference("Offset/SortingLayer30/MainPanel/Middle/Container/Text")]
        private TMP_Text _wordsOfEncouragment;

        /// <summary>
        /// Unlike the other fields, the banner is also serialized, so it can be assigned in the
        /// inspector as well.
        /// </summary>
        [ChildReference("Offset/SortingLayer30/MainPanel/Middle/Container/Banner/Banner")] [SerializeField]
        private GameObject _banner;

        [ChildReference("Offset/SortingLayer30/MainPanel/Middle/Container/Banner/Banner/Left")]
        private GameObject _leftStar;

        [ChildReference("Offset/SortingLayer30/MainPanel/Middle/Container/Banner/Banner/Middle")]
        private GameObject _middleStar;

        [ChildReference("Offset/SortingLayer30/MainPanel/Middle/Container/Banner/Banner/Right")]
        private GameObject _rightStar;

        public TMP_Text WordsOfEncouragment {
            get { return _wordsOfEncouragment; }
        }

        public GameObject Banner {
            get { return _banner; }
        }

        public GameObject LeftStar {
            get { return _leftStar; }
        }

        public GameObject MiddleStar {
            get { return _middleStar; }
        }

        public GameObject RightStar {
            get { return _rightStar; }
        }
    }
}

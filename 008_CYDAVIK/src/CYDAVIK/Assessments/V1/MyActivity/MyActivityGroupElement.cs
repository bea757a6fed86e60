using System;
using System.Collections.Generic;
using CYDAVIK.PA.V1.UI;
using TMPro;
using UnityEngine;

namespace CYDAVIK.Assessments.V1.MyActivity
{
    /// <summary>
    /// One collapsible group of assessments. Filter and sort choices are only recorded by events,
    /// then applied by polling in Update once LoadComplete is set.
    /// </summary>
    public class MyActivityGroupElement : MonoBehaviour
    {
        #region Inspector Properties

        [SerializeField]
        private MyActivitySortingAndFiltering _sortingAndFiltering;

        [SerializeField]
        private TMP_Text _groupNameLabel;

        [SerializeField]
        private Transform _listContent;

        [SerializeField]
        private Transform _disabledListContent;

        [SerializeField]
        private UICollapsibleAccordion _collapsibleAccordion;

        #endregion

        #region Instance Properties


        public bool LoadComplete { get; set; }

        /// <summary>
        /// Starts at the enum default, so the first Update after load sorts whenever that default
        /// differs from LowHigh.
        /// </summary>
        private AssessmentSortingType _previousSortingType;

        private bool _expand;

        private AssessmentSortingType _currentSortingType = AssessmentSortingType.LowHigh;

        private AssessmentFilteringType _currentFilteringType = AssessmentFilteringType.All;

        private AssessmentFilteringType _previousFilteringType = AssessmentFilteringType.All;

        private List<MyActivityAssessmentListElementShell> _assessmentElements = new List<MyActivityAssessmentListElementShell>();

        public string GroupNameLabel
        {
            get
            {
                return _groupNameLabel.text;
            }

            set
            {
                _groupNameLabel.text = value;
            }
        }

        public Transform ListContent
        {
            get { return _listContent; }
        }

        #endregion

        #region Lifecycle
        private void Awake()
        {
            // The handlers only store the choice. Update applies it later, so several changes in
            // one frame cost a single pass.
            _sortingAndFiltering.OnFilterChanged += f => { _currentFilteringType = f; };
            _sortingAndFiltering.OnSortingChanged += s => { _currentSortingType = s; };
        }

        /// <summary>
        /// This seems to be the most reliable place to expand after the component has been initialized
        /// If we do it in Awake or OnEnable, sometimes the expand doesn't happen
        /// </summary>
        private void Start()
        {
            // Also covers Expand being called before the accordion has initialized. The _expand
            // flag replays the request here.
            if (_collapsibleAccordion != null && _expand)
            {
                _collapsibleAccordion.currentState = UICollapsibleAccordion.State.Expanded;
            }
        }

        #endregion

        #region Instance Methods

        public void AddAssessmentElement(MyActivityAssessmentListElementShell element)
        {
            // Every element must know about a content container that is disable.  It's only used when filtering (Moving Math and Literacy Assessments to a disabled container)
            element.DisabledParentTransfom = _disabledListContent;
            _assessmentElements.Add(element);
        }

        public void Expand()
        {
            if (_collapsibleAccordion != null)
            {
                _collapsibleAccordion.currentState = UICollapsibleAccordion.State.Expanded;
            }
            _expand = true;
        }

        // Update just handles filtering and sorting
        // Filter if any change has been made to the filter chooser
        // Sort if a change has been made to the sorting chooser or it was just filtered
        private void Update()
        {
            var hasFiltered = false;
            var hasChanged = false;

            if (!LoadComplete)
            {
                return;
            }

            if (_previousFilteringType != _currentFilteringType)
            {
                hasChanged = hasFiltered = true;
                Filter();
            }

            // A filter reparents rows into _listContent in list order, so the sort must be
            // reapplied after every filter.
            if (hasFiltered || _previousSortingType != _currentSortingType)
            {
                hasChanged = true;
                Sort();
            }

            if (!hasChanged)
            {
                return;
            }


            // Sorting the list does not reorder the hierarchy. Moving each parented element to
            // last sibling in list order makes the on-screen order match the sorted list.
            foreach (var element in _assessmentElements)
            {
                var ourTransform = element.gameObject.transform;

                // If transform has a parent, pull it up to the last sibling
                // (which should force it to refresh)
                if (ourTransform.parent != null)
                {
                    ourTransform.SetAsLastSibling();
                }

            }
        }


        /// <summary>
        /// Filter all assessments based on the type Math or Literacy.
        /// If All is specified, all Assessments are considered
        /// </summary>
        private void Filter()
        {
            _previousFilteringType = _currentFilteringType;
            foreach (var element in _assessmentElements)
            {
                // Must use assessment info to get to the skill tag
                var skillInfo = MyActivityDataExtractor.GetGroupInfoById(element.AssessmentData.GroupId);
                var ourTransform = element.gameObject.transform;

                // The filter only applies to skill assessments
                if (skillInfo.GroupType == AssessmentCenterGroupType.Skill)
                {
                    // If only Math skills should be shown
                    if (_currentFilteringType == AssessmentFilteringType.Math || _currentFilteringType == AssessmentFilteringType.All)
                    {
                        // If it's born to be Math skill, re-activate it and move it to the main container
                        if (skillInfo.Name == "Math")
                        {
                            ourTransform.gameObject.SetActive(true);
                            // worldPositionStays true keeps the world position while reparenting.
                            // The layout of the new parent then repositions the row.
                            ourTransform.SetParent(_listContent, true);
                            continue;
                        }
                    }

                    // If only Literacy skills should be shown
                    if (_currentFilteringType == AssessmentFilteringType.Literacy || _currentFilteringType == AssessmentFilteringType.All)
                    {
                        // If it's born to be Literacy skill, re-activate it and move it to the main container
                        if (skillInfo.Name == "Literacy")
                        {
                            ourTransform.gameObject.SetActive(true);
                            ourTransform.SetParent(_listContent, true);
                            continue;
                        }
                    }

                    // Neither Literacy skills nor Math skills should be shown, so deactivate and move it to the disabled container
                    ourTransform.gameObject.SetActive(false);
                    ourTransform.SetParent(_disabledListContent, true);
                }
            }
        }

        /// <summary>
        /// Sorts all assessments based on the given sorting type
        /// </summary>
        private void Sort()
        {
            _previousSortingType = _currentSortingType;
            switch (_currentSortingType)
            {
                case AssessmentSortingType.HighLow:
                    // List.Sort is not stable, so rows with equal scores may swap order between
                    // sorts.
                    _assessmentElements.Sort(new AssessmentHighLowComparer());
                    break;
                case AssessmentSortingType.LowHigh:
                    _assessmentElements.Sort(new AssessmentLowHighComparer());
                    break;
                case AssessmentSortingType.MostRecent:
                    _assessmentElements.Sort(new AssessmentMostRecentComparer());
                    break;
            }
        }
        #endregion
    }

    #region Sorting Classes

    public class AssessmentLowHighComparer : IComparer<MyActivityAssessmentListElementShell>
    {
        public int Compare(MyActivityAssessmentListElementShell x, MyActivityAssessmentListElementShell y)
        {
            if ((x == null && y == null) || x == y) return 0;
            if (x == null) return -1;
            if (y == null) return 1;

            // Subtraction is safe only while scores stay small, such as percentages. Very large
            // values of opposite sign could overflow and flip the order.
            return x.AssessmentData.PreviousInstanceScore - y.AssessmentData.PreviousInstanceScore;
        }
    }

    public class AssessmentHighLowComparer : IComparer<MyActivityAssessmentListElementShell>
    {
        public int Compare(MyActivityAssessmentListElementShell x, MyActivityAssessmentListElementShell y)
        {
            if ((x == null && y == null) || x == y) return 0;
            if (x == null) return -1;
            if (y == null) return 1;

            return y.AssessmentData.PreviousInstanceScore - x.AssessmentData.PreviousInstanceScore;
        }
    }

    public class AssessmentMostRecentComparer : IComparer<MyActivityAssessmentListElementShell>
    {
        public int Compare(MyActivityAssessmentListElementShell x, MyActivityAssessmentListElementShell y)
        {
            if ((x == null && y == null) || x == y) return 0;
            if (x == null) return 1; // Prefer all valid dates over invalid dates
            if (y == null) return -1;

            // Make sure the lastupdate string is valid
            DateTime xDate, yDate;
            bool xIsValid = DateTime.TryParse(x.AssessmentData.LastUpdate, System.Globalization.CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.None, out xDate);
            bool yIsValid = DateTime.TryParse(y.AssessmentData.LastUpdate, System.Globalization.CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.None, out yDate);
            if (xIsValid && yIsValid)
            {
                // Compare the date values if both are valid
                if (xDate != yDate)
                {
                    // Newer dates sort first.
                    return xDate < yDate ? 1 : -1;
                }

                return 0;
            }

            // If neither are valid, they're equal. Otherwise, prefer the valid date
            if (!xIsValid && !yIsValid)
            {
                return 0;
            }

            // A row with a parseable date sorts ahead of one with an unparseable or null
            // LastUpdate.
            return xIsValid ? -1 : 1;
        }
    }

    #endregion
}

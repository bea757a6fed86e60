/*
 * Renders a one-line sort and filter bar as TextMeshPro rich text, with one clickable link per
 * option. Clicking a different option raises OnSortingChanged or OnFilterChanged. Sorting options
 * use link ids 0 to 2 and filtering options use ids 3 to 5, so a single click handler can tell
 * them apart. The selected index of each group is cast to the matching enum, and the label is
 * rebuilt to show the new choice.
 */
using System;
using System.Text;
using CYDAVIK.Assessments.V1.MyActivity;
using CYDAVIK.PA.V1;
using TMPro;
using UnityEngine;

public class MyActivitySortingAndFiltering : MonoBehaviour
{
    [SerializeField]
    private TMProLinkProcessor _linkProcessor;
    
    [SerializeField]
    private TMP_Text _text;
    
    /// <summary>
    /// The defaults select Low to High sorting and All filtering. Indices are cast straight to the
    /// enums, so the array order must match the enum values.
    /// </summary>
    private int _sortingIndex = 1;
    private int _filteringIndex = 2;
    
    private readonly string[] _sortingStrings = new string[] {"Most Recent", "Low to High", "High to Low"};
    private readonly string[] _filteringStrings = new string[] { "Literacy", "Math", "All" };
    
    private readonly StringBuilder _stringBuilder = new StringBuilder();

    public event Action<AssessmentFilteringType> OnFilterChanged;
    public event Action<AssessmentSortingType> OnSortingChanged;
    
    void Awake()
    {
        _linkProcessor.OnTMProLinkClickString += this.LinkClicked;
        this.SetupLabel();
    }
    
    private void SetupLabel()
    {
        // Clears the builder so each rebuild starts from an empty string.
        _stringBuilder.Length = 0;
        
        this.AppendSorting();
        _stringBuilder.Append("     ");
        this.AppendFiltering();

        _text.text = _stringBuilder.ToString();
    }

    private void AppendSorting()
    {
        _stringBuilder.Append("Sort:  ");

        for (int i = 0; i < _sortingStrings.Length; i++)
        {
            if (i > 0)
            {
                _stringBuilder.Append("  |  ");
            }
            
            AppendElement(_sortingStrings, i, i, i == _sortingIndex);
        }
    }
    
    private void AppendFiltering()
    {
        _stringBuilder.Append("Show:  ");

        for (int i = 0; i < _filteringStrings.Length; i++)
        {
            if (i > 0)
            {
                _stringBuilder.Append("  |  ");
            }
            // Filtering link ids are offset by the number of sort options. With three sort
            // options, Math at index 1 gets id 4.
            AppendElement(_filteringStrings, i, i + _sortingStrings.Length, i == _filteringIndex);
        }
    }
    
    private void AppendElement(string[] arrar, int index, int linkId, bool isSelected)
    {
        if (isSelected)
        {
            // Each option is wrapped in a link tag that carries its id and a color tag, and the
            // selected option is also bold.
            _stringBuilder.AppendFormat("<link=\"{0}\"><#1f9de9FF><b>{1}</b></color></link>", linkId, arrar[index]);
        }
        else
        {
            _stringBuilder.AppendFormat("<link=\"{0}\"><#1f9de9FF>{1}</color></link>", linkId, arrar[index]);
        }
    }

    private void LinkClicked(string linkId)
    {
        int id;
        // Link ids that are not integers are ignored.
        if (!int.TryParse(linkId, out id))
        {
            return;
        }

        // Ids at or past the sorting count are filter options. For example, id 5 becomes filter
        // index 2.
        if (id >= _sortingStrings.Length)
        {
            // Clicking the option that is already selected raises no event and skips the redraw.
            if (_filteringIndex == id - _sortingStrings.Length)
            {
                return;
            }

            _filteringIndex = id - _sortingStrings.Length;

            if (OnFilterChanged != null)
            {
                this.OnFilterChanged((AssessmentFilteringType) _filteringIndex);
            }
        }
        else
        {
            // Clicking the sort that is already selected also does nothing.
            if (_sortingIndex == id)
            {
                return;
            }

            _sortingIndex = id;

            if (OnSortingChanged != null)
            {
                this.OnSortingChanged((AssessmentSortingType) _sortingIndex);
            }
        }
        
        // Redraws the label so the new selection shows in bold.
        this.SetupLabel();
    }
}

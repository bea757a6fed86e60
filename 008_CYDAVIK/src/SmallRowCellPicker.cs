/*
 * Wraps two picker columns whose value is the name of the selected item's GameObject, provided it
 * carries a Text. setPickerColumnOneValue and setPickerColumnTwoValue wait in a coroutine until
 * the column holds the value, scroll to it and mark that column set. Once both columns are set,
 * any column change with both values non-empty raises OnValuesChanged through a coroutine.
 * PlayOpenAnimation, PlayCloseAnimation and SetActiveState have empty bodies.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Picker;

public class SmallRowCellPicker : MonoBehaviour
{
    [SerializeField]
    PickerScrollRect m_pickerColumnOneScrollRect;

    [SerializeField]
    PickerScrollRect m_pickerColumnTwoScrollRect;

    [SerializeField]
    Animator m_pickerAnimator;

    public delegate void ValuesChanged();

    /// <summary>
    /// Become true only after a successful ScrollTo for that column; nothing in this class sets
    /// them back to false.
    /// </summary>
    private bool oneSet;
    private bool twoSet;

    public event ValuesChanged OnValuesChanged;

    [HideInInspector]
    public string pickerColumnOneValue
    {
        get
        {
            if ( m_pickerColumnOneScrollRect != null
                && m_pickerColumnOneScrollRect.GetSelectedItem() != null
                && m_pickerColumnOneScrollRect.GetSelectedItem().GetComponent<Text>() != null )
            {
                // Returns the GameObject's name, not the Text content.
                return m_pickerColumnOneScrollRect.GetSelectedItem().gameObject.name;
            }

            return string.Empty;
        }
    }

    [HideInInspector]
    public string pickerColumnTwoValue
    {
        get
        {
            if ( m_pickerColumnTwoScrollRect != null
                && m_pickerColumnTwoScrollRect.GetSelectedItem() != null
                && m_pickerColumnTwoScrollRect.GetSelectedItem().GetComponent<Text>() != null )
            {
                return m_pickerColumnTwoScrollRect.GetSelectedItem().gameObject.name;
            }

            return string.Empty;
        }
    }

    public void SetActiveState(bool p_state)
    {
    }

    public bool IsInitialized
    {
        get
        {
            return oneSet && twoSet;
        }
    }

    void Awake()
    {
        // Both serialized columns must be assigned before Awake, since their events are subscribed
        // here without a check.
        m_pickerColumnOneScrollRect.OnValueChanged += OnAnyValuesChanged;
        m_pickerColumnTwoScrollRect.OnValueChanged += OnAnyValuesChanged;
    }

    public void FixLayout()
    {
        m_pickerColumnOneScrollRect.FixLayout();
        m_pickerColumnTwoScrollRect.FixLayout();
    }

    public void InitColumns()
    {
        m_pickerColumnOneScrollRect.InitItems();
        m_pickerColumnTwoScrollRect.InitItems();
    }

    /// <summary>
    /// Column is 1 or 2; any other number makes GetPickerScrollRect return null and the call does
    /// nothing.
    /// </summary>
    public void AddItemFromLast( int column, string name)
    {
        PickerScrollRect pickerScrollRect = GetPickerScrollRect( column );
        if ( pickerScrollRect != null )
        {
            pickerScrollRect.AddDuplicateItemFromLast( name );
        }
    }

    public PickerScrollRect GetPickerScrollRect( int index )
    {
        PickerScrollRect picker = null;
        switch ( index )
        {
            case ( 1 ):
                picker = m_pickerColumnOneScrollRect;
                break;
            case ( 2 ):
                picker = m_pickerColumnTwoScrollRect;
                break;
        }

        return picker;
    }

    private void OnAnyValuesChanged()
    {
        // Changes before both columns are set, or with either value empty or no subscriber, raise
        // nothing.
        if (this.IsInitialized && !string.IsNullOrEmpty (this.pickerColumnOneValue) && !string.IsNullOrEmpty (this.pickerColumnTwoValue) && this.OnValuesChanged != null)
        {
            StartCoroutine (SendOnValuesChangedCoroutine ());
        }
    }

    private IEnumerator SendOnValuesChangedCoroutine()
    {
        // Unity runs a coroutine up to its first yield inside StartCoroutine, so with a handler
        // present the event is raised during that call.
        while( ( this.OnValuesChanged.GetInvocationList().Length < 1 ) )
        {
            yield return null;
        }

        this.OnValuesChanged();
    }

    public void setPickerColumnOneValue( string value )
    {
        StartCoroutine( setPickerScrollRectValue( m_pickerColumnOneScrollRect, value, 1 ) );
    }

    public void setPickerColumnTwoValue( string value )
    {
        StartCoroutine( setPickerScrollRectValue( m_pickerColumnTwoScrollRect, value, 2 ) );
    }

    private IEnumerator setPickerScrollRectValue ( PickerScrollRect pRect, string value, int index )
    {
        // Waits frame by frame until the column exists, has items and contains the value; if the
        // value never appears the coroutine keeps waiting.
        while ( ( pRect == null || pRect.ItemCount == 0 || !pRect.HasItem( value ) ) )
        {
            yield return null;
        }

        if ( pRect.ScrollTo( value, true ) )
        {
            if ( index == 1 ) { oneSet = true; }
            if ( index == 2 ) { twoSet = true; }
        }
        else
        {
            // A failed scroll leaves the column's set flag as it was.
            Debug.LogError( "Picker scroll rect did not contain value: " + value );
        }
    }

    public void SetColumnOneToLeft()
    {
        m_pickerColumnOneScrollRect.transform.SetAsFirstSibling();
        m_pickerColumnTwoScrollRect.transform.SetAsLastSibling();
    }

    public void SetColumnTwoToRight()
    {
        // Puts column two first and column one last, the reverse of SetColumnOneToLeft.
        m_pickerColumnTwoScrollRect.transform.SetAsFirstSibling();
        m_pickerColumnOneScrollRect.transform.SetAsLastSibling();
    }

    public string GetColumnOneGameObjectName()
    {
        return m_pickerColumnOneScrollRect.gameObject.name;
    }

    public string GetColumnTwoGameObjectName()
    {
        return m_pickerColumnTwoScrollRect.gameObject.name;
    }

    public void PlayOpenAnimation()
    {
    }

    public void PlayCloseAnimation()
    {
    }
}

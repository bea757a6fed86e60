/*
 * A store category with two buttons, one shown while unselected and one while selected. Select and
 * Deselect swap their visibility, then raise OnSelected or OnDeselected. A click on the normal
 * button selects the category unless the injected input manager reports a process in progress; the
 * other handlers only log and check that gate. It also keeps navigation parameters for lookup and
 * items it can point at a SKU.
 */
using CYDAVIK.KrakenIoc.Core.V1;
using CYDAVIK.KrakenIoc.Core.V1.Interfaces;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace CYDAVIK.Store {
public class Category : Interface.ICategory
{
    public Category()
    {
        Setup();
    }

	public string Name { get; set; }
	public string Label { get; set; }
	public string Type { get; set; }
	public string Arguments { get; set; }
	public List<Interface.IItem> items { get; set; }
	public Interface.ICategoryItemsPayload payload { get; set; }
	protected List<string> navParameters;
	protected bool selected;

    /// <summary>
    /// Set by the container's injection, not by the constructor, so the handlers that call
    /// IsProcess need a category resolved through the container.
    /// </summary>
    [Inject]
    protected Interface.IInputManager _inputManger;

	public event Action<Interface.ICategory> OnSelected;
	public event Action<Interface.ICategory> OnDeselected;
	protected const float HOLD_DURATION = 1f;
	protected IOC.Interface.IButtonEvents buttonNormal;
	protected IOC.Interface.IButtonEvents buttonSelected;

	public IOC.Interface.IButtonEvents ButtonNormal 
	{
		get { return buttonNormal; }
		// Assigning subscribes this category's handlers to the new button; the previous button
		// keeps its subscriptions, and CleanUp unsubscribes only the buttons held at that time.
		set 
			{
			buttonNormal = value;
			buttonNormal.OnHold += ButtonNormalHold;
			buttonNormal.OnClick += ButtonNormalClick;
		}
	}

	public IOC.Interface.IButtonEvents ButtonSelected 
	{
		get { return buttonSelected; }
		set 
		{
			buttonSelected = value;
			buttonSelected.OnHold += ButtonSelectedHold;
			buttonSelected.OnClick += ButtonSelectedClick;
		}
	}

	public virtual void ButtonNormalClick()
	{
        Debug.Log("ButtonNormalClick = " + Name + " " + Time.time);
		// While a process key is held, the click is ignored and the category stays unselected.
		if (_inputManger.IsProcess()) { return; };
		Select();
	}

	public virtual void ButtonNormalHold()
	{
		Debug.Log("ButtonNormalHold = " + Name + " " + Time.time);
		if (_inputManger.IsProcess()) { return; };
	}

	public virtual void ButtonSelectedClick()
	{
		Debug.Log("ButtonSelectedClick = " + Name + " " + Time.time);
		if (_inputManger.IsProcess()) { return; };
	}

	public virtual void ButtonSelectedHold()
	{
		Debug.Log("ButtonSelectedHold = " + Name + " " + Time.time);
		if (_inputManger.IsProcess()) { return; };
	}

	public virtual void NavParameterAdd(string newNav) 
	{
		if (navParameters.Contains(newNav) == false) {
			navParameters.Add(newNav);
		}
	}
	
	public virtual bool NavParameterCheck(string nav) 
	{
		bool returnValue = false;
		if (navParameters.Contains(nav)) { returnValue = true; }
		return returnValue;
	}

	/// <summary>
	/// Each item receives the SKU and moves its own currentSku only if it holds a match.
	/// </summary>
	public void SelectItemBySku(long sku)
	{
		for (int i = 0; i < items.Count; i ++) {
			items[i].SelectBySku(sku);
		}
	}
	
	/// <summary>
	/// Both buttons must be assigned first; the normal button hides and the selected one shows
	/// before listeners are called.
	/// </summary>
	public virtual void Select()
	{
		selected = true;
		ButtonNormal.SetActive(!selected);
		ButtonSelected.SetActive(selected);
		if (OnSelected != null) { 
			OnSelected(this);
		}
	}
	
	public virtual void Deselect()
	{
		selected = false;
		ButtonNormal.SetActive(!selected);
		ButtonSelected.SetActive(selected);
		if (OnDeselected != null) { 
			OnDeselected(this);
		}
	}

	/// <summary>
	/// Called from the constructor, so an override runs before a subclass's own constructor body.
	/// </summary>
	protected virtual void Setup()
	{
		items = new List<Interface.IItem>();
		navParameters = new List<string>();
		selected = false;
	}

	/// <summary>
	/// Unsubscribing needs both buttons assigned; items are cleaned one by one before their list is
	/// dropped.
	/// </summary>
	public virtual void CleanUp()
	{
		Name = null;
		Type = null;
		Arguments = null;
		navParameters = null;

        _inputManger = null;

		OnSelected = null;
		OnDeselected = null;

		buttonNormal.OnClick -= ButtonNormalClick;
		buttonSelected.OnClick -= ButtonSelectedClick;

		buttonNormal.OnHold -= ButtonNormalHold;
		buttonSelected.OnHold -= ButtonSelectedHold;

		payload = null;

		if (items != null) {
			for (int i = 0; i < items.Count; i ++) {
				items[i].CleanUp();
			}
			items = null;
		}
	}
}
}

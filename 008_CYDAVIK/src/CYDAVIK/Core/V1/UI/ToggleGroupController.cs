/*
 * Extends ToggleGroup so that the serialized toggles join this group at Start, and OnChange is
 * raised each time one of them turns on, carrying the first toggle in the list that is on.
 * SelectValueByName sets every listed toggle by game object name. It does this one frame later
 * through coroutines, which then invoke each toggle's value-changed listeners. Those listeners
 * feed the same OnChange path.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace CYDAVIK.Core.V1.UI
{
    public class ToggleGroupController : ToggleGroup
    {
        public delegate void ChangedEventHandler( Toggle newActive);
        public event ChangedEventHandler OnChange;


        [SerializeField]
        List<Toggle> m_toggles;

        protected override void Start()
        {
            base.Start();
            
            foreach (var toggle in m_toggles)
            {
                toggle.group = this;
                // The listener ignores turn-off events, so moving the selection from A to B raises
                // OnChange once, for B.
                toggle.onValueChanged.AddListener((bool isSelected) =>
                {
                    if (!isSelected) return;

                    // Reports the first toggle in list order that is on, not the toggle that
                    // fired. If several are on, the earlier one in m_toggles wins.
                    DoOnChange(GetFirstActiveToggle());
                });
            }                
        }

        //Return the first select toggle of the group
        public Toggle GetFirstActiveToggle()
        {
            foreach (Toggle toggle in m_toggles)
            {
                if (toggle.isOn)
                    return toggle;
            }
            // Null when no listed toggle is on, for example when the group allows all toggles off.
            return null;
        }

        //Select the toggle by the name
        public bool SelectValueByName(string name)
        {
            bool ret = false;
            foreach (Toggle toggle in m_toggles)
            {
                if (toggle.gameObject.name == name)
                {
                    // Every toggle whose name matches is set on, and the method returns true if at
                    // least one matched. With no match, all toggles are set off and false is
                    // returned.
                    StartCoroutine(InvokeOnValueChanged(toggle, true));
                    ret = true;
                }
                else
                {
                    StartCoroutine(InvokeOnValueChanged(toggle, false));
                }
            }

            return ret;
        }

        System.Collections.IEnumerator InvokeOnValueChanged(Toggle t, bool value)
        {
            // Waits one frame before applying the value, so the change lands after the current
            // frame's code.
            yield return null;
            t.isOn = value;
            // Invoking the listeners directly runs the Start listener, so a true value raises
            // OnChange even when isOn already held that value.
            t.onValueChanged.Invoke(value);
        }

        protected virtual void DoOnChange(Toggle newactive)
        {
            // Copies the event to a local so the null check and the call see the same delegate.
            var handler = OnChange;
            if (handler != null) handler(newactive);
        }
    }
}

/*
 * Contract for a button wrapper that raises click and hold events, exposes its GameObject and
 * RectTransform, and can be set active.
 */
using System;
using UnityEngine;

namespace CYDAVIK.Store.IOC.Interface
{
    public interface IButtonEvents
    {
        event Action OnHold;
        event Action OnClick;
        GameObject AttachedGameObject { get; }
        RectTransform AttachedRectTransform { get; }
        void SetActive(bool value);
        float HOLD_THRESHOLD { get; }
    }
}

// Stand-in for the Unity engine: Canvas, CanvasGroup, CanvasRenderer and RectTransformUtility. Nothing is drawn:
// the values are kept, and screen space is taken to be world space (an overlay canvas at scale 1) unless a camera is given. A root
// screen-space canvas's rect is driven to the screen, as the engine does.
using System;
using System.Collections.Generic;
using UnityEngine.UI;

namespace UnityEngine
{
    public enum RenderMode { ScreenSpaceOverlay = 0, ScreenSpaceCamera = 1, WorldSpace = 2 }

    public partial class Canvas : Behaviour
    {
        public RenderMode renderMode = RenderMode.ScreenSpaceOverlay;
        public float scaleFactor = 1f;
        public float referencePixelsPerUnit = 100f;
        public int sortingOrder;
        public bool overrideSorting;
        public Camera worldCamera;
        public bool pixelPerfect;
        public float planeDistance = 100f;
        public string sortingLayerName = "Default";
        public int sortingLayerID;
        public int targetDisplay;

        public bool isRootCanvas { get { var p = transform.parent; return p == null || p.GetComponentInParent<Canvas>() == null; } }

        /// <summary>The topmost canvas above (or this one).</summary>
        public Canvas rootCanvas
        {
            get
            {
                Canvas root = this;
                for (var t = transform.parent; t != null; t = t.parent) { var c = t.GetComponent<Canvas>(); if (c != null) root = c; }
                return root;
            }
        }

        public Rect pixelRect { get { return new Rect(0, 0, Screen.width, Screen.height); } }

        void OnEnable() { DriveRect(); }
        void LateUpdate() { DriveRect(); }

        /// <summary>
        /// A root screen-space canvas's rect is the screen's size over the scale factor, centred on the screen (overlay, or a camera
        /// canvas without camera) or facing its camera at the plane distance, scaled so that it fills the camera's view.
        /// </summary>
        void DriveRect()
        {
            var rt = transform as RectTransform;
            if (rt == null || renderMode == RenderMode.WorldSpace || !isRootCanvas) return;
            float s = scaleFactor > 0f ? scaleFactor : 1f;
            Camera cam = renderMode == RenderMode.ScreenSpaceCamera ? worldCamera : null;
            Vector3 position = new Vector3(Screen.width / 2f, Screen.height / 2f, 0f);
            Quaternion rotation = Quaternion.identity;
            float unit = s;
            if (cam != null)
            {
                Transform c = cam.transform;
                float viewHeight = cam.orthographic ? 2f * cam.orthographicSize : 2f * (float)Math.Tan(cam.fieldOfView * Mathf.Deg2Rad / 2f) * planeDistance;
                unit = viewHeight / Screen.height * s;
                position = c.position + c.forward * planeDistance;
                rotation = c.rotation;
            }
            if (rt.anchorMin != Vector2.zero || rt.anchorMax != Vector2.zero) rt.anchorMin = rt.anchorMax = Vector2.zero;
            if (rt.pivot != new Vector2(0.5f, 0.5f)) rt.pivot = new Vector2(0.5f, 0.5f);
            rt.sizeDelta = new Vector2(Screen.width / s, Screen.height / s);
            if (rt.position != position || rt.rotation != rotation) rt.SetPositionAndRotation(position, rotation);
            if (rt.localScale != new Vector3(unit, unit, unit)) rt.localScale = new Vector3(unit, unit, unit);
        }

        /// <summary>Runs the pending layout and graphic rebuilds now.</summary>
        public static void ForceUpdateCanvases() { CanvasUpdateRegistry.PerformUpdate(); }
    }

    public partial class CanvasGroup : Behaviour
    {
        public float alpha = 1f;
        public bool interactable = true;
        public bool blocksRaycasts = true;
        public bool ignoreParentGroups;
    }

    /// <summary>Keeps the colour a Graphic is drawn with (its colour times the cross-fade colour).</summary>
    public partial class CanvasRenderer : Component
    {
        private Color m_Color = Color.white;
        public bool cull;
        public void SetColor(Color color) { m_Color = color; }
        public Color GetColor() { return m_Color; }
        public void SetAlpha(float alpha) { m_Color.a = alpha; }
        public float GetAlpha() { return m_Color.a; }
        public void Clear() { }
    }

    public static partial class RectTransformUtility
    {
        private static Vector3 ScreenToWorld(Camera cam, Vector2 screenPoint, float z)
        {
            if (cam == null) return new Vector3(screenPoint.x, screenPoint.y, z);
            var p = cam.ScreenToWorldPoint(new Vector3(screenPoint.x, screenPoint.y, cam.nearClipPlane));
            return new Vector3(p.x, p.y, z);
        }

        public static bool ScreenPointToWorldPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector3 worldPoint)
        {
            worldPoint = ScreenToWorld(cam, screenPoint, rect.position.z);
            return true;
        }

        public static bool ScreenPointToLocalPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector2 localPoint)
        {
            var local = rect.InverseTransformPoint(ScreenToWorld(cam, screenPoint, rect.position.z));
            localPoint = new Vector2(local.x, local.y);
            return true;
        }

        public static bool RectangleContainsScreenPoint(RectTransform rect, Vector2 screenPoint) { return RectangleContainsScreenPoint(rect, screenPoint, null); }

        public static bool RectangleContainsScreenPoint(RectTransform rect, Vector2 screenPoint, Camera cam)
        {
            Vector2 local;
            return ScreenPointToLocalPointInRectangle(rect, screenPoint, cam, out local) && rect.rect.Contains(local);
        }

        public static Vector2 WorldToScreenPoint(Camera cam, Vector3 worldPoint)
        {
            if (cam == null) return new Vector2(worldPoint.x, worldPoint.y);
            var p = cam.WorldToScreenPoint(worldPoint);
            return new Vector2(p.x, p.y);
        }

        /// <summary>Bounds of the child's rect and its descendants' rects, in the root's local space.</summary>
        public static Bounds CalculateRelativeRectTransformBounds(Transform root, Transform child)
        {
            var corners = new Vector3[4];
            bool any = false;
            var min = Vector3.zero; var max = Vector3.zero;
            foreach (var rt in child.GetComponentsInChildren<RectTransform>(false))
            {
                rt.GetWorldCorners(corners);
                foreach (var c in corners)
                {
                    var p = root.InverseTransformPoint(c);
                    if (!any) { min = max = p; any = true; }
                    else { min = Vector3.Min(min, p); max = Vector3.Max(max, p); }
                }
            }
            var b = new Bounds();
            if (any) b.SetMinMax(min, max);
            return b;
        }

        public static Bounds CalculateRelativeRectTransformBounds(Transform trans) { return CalculateRelativeRectTransformBounds(trans, trans); }
    }
}

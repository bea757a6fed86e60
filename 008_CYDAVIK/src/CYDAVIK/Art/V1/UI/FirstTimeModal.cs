/*
 * A first-time modal loaded from a Resources prefab, placed on the UI layer's modal canvas and
 * created hidden. Show makes it opaque and grows it from zero to full scale over one second. Close
 * shrinks it back to zero over one second and calls the base Close only when that tween completes.
 * NeedsToShow returns true in every case.
 */
using CYDAVIK.Core.V1.UI;
using DG.Tweening;
using GAF.Core;
using CYDAVIK.Core.V1.Frameworks.MonoMVC;

namespace CYDAVIK.Art.V1.UI
{
    public class FirstTimeModal : Modal
    {
        public static readonly string PREFAB_NAME = "FirstTimeModal";

        public static FirstTimeModal Create(UILayer uiLayer)
        {
            var modal = UnityEngine.Object.Instantiate(UnityEngine.Resources.Load<UnityEngine.GameObject>(PREFAB_NAME));
            // Passing false keeps the prefab's local layout instead of preserving its world
            // position.
            modal.transform.SetParent(uiLayer.modalCanvas.transform, false);
            var component = modal.GetComponent<FirstTimeModal>();
            component.Hide();
            return component;
        }

        public static bool NeedsToShow()
        {
            var shouldShowFirstTimeModal = true;

            return shouldShowFirstTimeModal;
        }

        public override void Show()
        {
            m_canvasGroup.alpha = 1;
            gameObject.transform.localScale = new UnityEngine.Vector3(0, 0, 1);
            gameObject.transform.DOScale(UnityEngine.Vector3.one, 1);
        }

        public override void Close()
        {
            gameObject.transform.DOScale(new UnityEngine.Vector3(0, 0, 1), 1).OnComplete(base.Close);
        }
    }
}

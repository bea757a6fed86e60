/*
 * Back-button handler that removes its whole GameObject from the scene.
 */
using UnityEngine;

namespace CYDAVIK.ParentDashboard.V1 {
    public class ParentMyAccountBillingCreditCardCVVPopup : MonoBehaviour {

        public void OnBackButtonClicked() {
            // Unity destroys it, with its children, at the end of the frame.
            Destroy(gameObject);

        }
    }
}

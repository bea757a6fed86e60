/*
 * Recolours a label to follow a Toggle. Start subscribes to onValueChanged, and each change
 * applies the selected or normal colour. No colour is applied until the toggle first changes.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace CYDAVIK.AE.V1
{
    public class ToggleTextColor : MonoBehaviour
    {
        [SerializeField] private Toggle _toggle;
        [SerializeField] private TextMeshProUGUI _text;
        [SerializeField] private Color _normalColor;
        [SerializeField] private Color _selectedColor;

        private void Start()
        {
            _toggle.onValueChanged.AddListener(OnToggleChanged);
        }

        private void OnToggleChanged(bool selected)
        {
            _text.color = selected ? _selectedColor : _normalColor;
        }
    }
}

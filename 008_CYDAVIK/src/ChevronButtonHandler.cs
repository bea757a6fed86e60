/*
 * Expand/collapse toggle: each tap flips a flag, rotates a chevron and shows or hides a container,
 * both found by child path under this button. It also reads all its base parameters. Its click
 * override does not call the base, so taps play no tap sound, send no analytics and open no popup
 * or scene.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

[ButtonHandlerClass("ChevronButton")]
public class ChevronButtonHandler : ButtonWithParametersHandler {
    public const string CONTAINER_PARAM_KEY = "root_container";

    public const string CHEVRON_PARAM_KEY = "chevron";

    private GameObject m_container;
    private Transform m_chevron;

    /// <summary>
    /// Starts collapsed, and the container's active state is left as authored until the first tap,
    /// which expands it.
    /// </summary>
    private bool m_isExpanded = false;

    public override void HandleParameters(Dictionary<string, string> dynamic_parameters) {
        base.HandleParameters(dynamic_parameters);

        if (dynamic_parameters != null) {
            if (dynamic_parameters.ContainsKey(CONTAINER_PARAM_KEY)) {
                // The path is relative to this object; for example "Content/List" finds a
                // grandchild.
                Transform container = transform.Find(dynamic_parameters[CONTAINER_PARAM_KEY]);
                m_container = container != null ? container.gameObject : null;
                if (m_container == null) {
                    Debug.LogError($"No container was provided for the objects to be expanded when chevron is clicked. No action will be performed on button tap.");
                }
            }

            if (dynamic_parameters.ContainsKey(CHEVRON_PARAM_KEY)) {
                m_chevron = transform.Find(dynamic_parameters[CHEVRON_PARAM_KEY]);
                if (m_chevron == null) {
                    Debug.LogError($"No container provided for chevron. Chevron will not rotate when clicked.");
                }
            }
        }
    }

    public override void OnButtonClicked(GameObject sender) {
        m_isExpanded = !m_isExpanded;
        if (m_chevron != null) {
            // eulerAngles sets the world rotation: -90 degrees around z when expanded, 0 when
            // collapsed.
            m_chevron.eulerAngles = m_isExpanded ? new Vector3(0, 0, -90) : new Vector3(0, 0, -0);
        }
        if (m_container != null) {
            m_container.SetActive(m_isExpanded);
        }
    }
}

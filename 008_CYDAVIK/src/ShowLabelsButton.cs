/*
 * Marks a label toggle button with the on or off state that KeyLabelsView reads when it is
 * pressed.
 */
using UnityEngine;

public class ShowLabelsButton : MonoBehaviour
{
    public bool m_on;
}

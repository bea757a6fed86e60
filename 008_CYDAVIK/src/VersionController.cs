/*
 * Writes VERSION_NUMBER into the assigned UI Text on Start.
 */
using UnityEngine;
using UnityEngine.UI;

public class VersionController : MonoBehaviour
{
	public const string VERSION_NUMBER = "v0.0.3";
	public Text m_version;

	void Start () {
		m_version.text = VERSION_NUMBER;
	}
}

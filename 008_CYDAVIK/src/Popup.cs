/*
 * A MonoBehaviour whose Start and Update hooks are both empty.
 */
using UnityEngine;

public class Popup : MonoBehaviour
{
    void Start()
    {
    }

    void Update()
    {
    }
}

/*
 * When the scene starts, creates a keyboard with a null argument.
 */
using UnityEngine;

public class MainExample : MonoBehaviour
{
    private void Start()
    {
        Keyboard.Create(null);
    }
}

using UnityEngine;
using UnityEngine.UI;

public class HardwareNavigationHandler : MonoBehaviour
{
    public delegate void ButtonClicked();
    public event ButtonClicked BackButtonClicked;

    // Use this for initialization
    void Awake()
    {
        // Kept across scene loads, so subscribers to BackButtonClicked stay attached.
        DontDestroyOnLoad(gameObject);
    }

    // Update is called once per frame
    void Update()
    {
        // On Android, Unity reports the device back button as KeyCode.Escape.
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            if (BackButtonClicked != null)
            {
                BackButtonClicked();
            }
        }
    }
}

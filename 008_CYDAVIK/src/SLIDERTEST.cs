using UnityEngine;

public class SLIDERTEST : MonoBehaviour
{
    // Use setter to reposition it vertically
    public void SetYPosition(float y)
    {
        // Sets the world-space y and keeps x and z. The float parameter lets a float event drive
        // it.
        transform.position = new Vector3(transform.position.x, y, transform.position.z);
    }
}

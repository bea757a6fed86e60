using UnityEngine;

/// <summary>
/// Debug overlay that shows the direction from p2 to p1, together with its angle in radians and in
/// degrees.
/// </summary>
public class HeadingTest : MonoBehaviour
{

    public Transform p1;
    public Transform p2;

    void OnGUI()
    {
        if (p1 == null || p2 == null)
        {
            return;
        }

        
        Vector3 dir1 = (p1.position - p2.position).normalized;
        // Atan2 returns a value in (-π, π]. Example: dir (0, 1) gives π/2, which is 90 degrees.
        float a = Mathf.Atan2(dir1.y, dir1.x);

        GUI.Box(new Rect(10f, 10f, 200f, 90f), string.Format("dir- x:{0} y:{1}\nar:{2}\nad: {3}",
            dir1.x, dir1.y, a, (a * Mathf.Rad2Deg)));
    }

    // Start is called before the first frame update
    private void Start()
    {
        
    }

    // Update is called once per frame
    private void Update()
    {
        
    }
}

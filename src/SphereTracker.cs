using UnityEngine;

public class SphereTracker : MonoBehaviour
{
    private Transform Sphere;
    // Start is called before the first frame update
    void Start()
    {
        // Needs an object named exactly "Sphere" in the scene, or Find returns null and this line
        // throws.
        Sphere = GameObject.Find("Sphere").transform;
    }

    // Update is called once per frame
    void Update()
    {
    }
}

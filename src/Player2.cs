using UnityEngine;

/// <summary>
/// Empty component with no behaviour; adding it to an object changes nothing.
/// </summary>
public class Player2 : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }
}

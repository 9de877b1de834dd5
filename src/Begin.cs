using UnityEngine;

/// <summary>
/// Start scene's script; the retry button sets yincang back to false.
/// </summary>
public class Begin : MonoBehaviour
{
    public static bool yincang;
}

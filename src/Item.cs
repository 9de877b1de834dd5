using UnityEngine;

/// <summary>
/// Skin shop; keeps the chosen skin, which Player.Start turns into the ball's colour.
/// </summary>
public class Item : MonoBehaviour
{
    //选中的皮肤 0-7
    public static int pifuid;
}

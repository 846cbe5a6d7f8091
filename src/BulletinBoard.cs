using UnityEngine;

/// <summary>
/// The lobby's notice board.
/// </summary>
public class BulletinBoard : MonoBehaviour
{
    public void Enable(bool enable)
    {
        gameObject.SetActive(enable);
    }
}

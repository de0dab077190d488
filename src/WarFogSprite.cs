/*
 * Fog tile that destroys its assigned GameObject when Delete is called.
 */
using UnityEngine;

public class WarFogSprite : MonoBehaviour
{
    public GameObject go_this;

    void Start()
    {
    }

    public void Delete()
    {
        Destroy ( go_this );
    }
}

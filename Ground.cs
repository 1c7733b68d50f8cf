/*
 * Publishes the latest ground instance statically and forwards each new collision to the other
 * object as an OnGroundCollided message, which that object may ignore.
 */
using UnityEngine;

[System.Serializable]
public class Ground : MonoBehaviour
{
    public static Ground instance;

    public Ground() { }

    public virtual void Awake()
    {
        instance = this;
    }

    public virtual void OnCollisionEnter(Collision collision)
    {
        collision.gameObject.SendMessage("OnGroundCollided",
        SendMessageOptions.DontRequireReceiver);
    }

    public virtual void OnCollisionStay(Collision collision)
    { }
}

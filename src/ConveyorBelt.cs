/*
 * Pushes each collider that stays in this trigger and has an attached Rigidbody along normal at
 * velocity units per second, by moving its transform directly.
 */
using System;
using UnityEngine;

public class ConveyorBelt : MonoBehaviour
{
    public Vector3 normal = Vector3.forward;
    public float velocity = 1;
	// Use this for initialization
	void Awake ()
    {
        // This is normalized once in Awake, so velocity alone sets the speed.
        normal.Normalize();
    }

    void OnDrawGizmosSelected()
    {
        var pos = transform.position + new Vector3(0, 2, 0);
        Gizmos.color = Color.cyan;
        Gizmos.DrawWireSphere(pos, 0.1f);
        Gizmos.DrawLine(pos, pos + normal * 2);
    }
    void OnTriggerStay(Collider other)
    {
        Rigidbody body = other.attachedRigidbody;
        if (body == null)
        {
            return;
        }
        other.transform.position += normal * velocity * Time.deltaTime;
    }
}

/*
 * Moves the object up and down along world Y around its starting pose, with a matching yaw swing,
 * both driven by the sine of a phase that advances each frame. Start captures the base pose and a
 * random phase, Update derives the position and rotation from them, and the gizmo draws the travel
 * range.
 */
using System;
using UnityEngine;

public class ChoppingKnife : MonoBehaviour
{

    Vector3 deltapos;

    public float VerticalDelta = 10.0f;
    public float RotationArc = 30.0f;
    public float KnifeSpeed = 4.0f;

    Vector3 basepos;
    Quaternion baserot;
    float progress;
    float time;

    // Use this for initialization
    void Start ()
    {
        deltapos = new Vector3(0, VerticalDelta, 0);
        basepos = transform.position;
        baserot = transform.rotation;
        // The random starting phase keeps several knives from moving in step.
        time = UnityEngine.Random.Range(0.0f, (float)Math.PI * 2);
    }

    void OnDrawGizmosSelected()
    {
        var b = Application.isPlaying ? basepos : transform.position;
        var d = new Vector3(0, VerticalDelta, 0);
        Gizmos.color = Color.cyan;
        Gizmos.DrawLine(b - d, b + d);
        Gizmos.DrawWireSphere(b - d, 0.5f);
        Gizmos.DrawWireSphere(b + d, 0.5f);
        Gizmos.DrawWireSphere(b, 0.5f);
    }

    // Update is called once per frame
    void Update ()
    {
        time += Time.deltaTime * KnifeSpeed;
        progress = Mathf.Sin(time);
        // Subtracting a full period leaves the sine unchanged and keeps time small.
        if (time >= (float)Math.PI * 2)
        {
            time -= (float)Math.PI * 2;
        }
        transform.position = basepos + deltapos * progress;
        // With RotationArc 30, progress 1 gives -22.5° and progress -1 gives 7.5°.
        transform.rotation = baserot * Quaternion.Euler(0, RotationArc / 2 * -progress - RotationArc / 4, 0);
    }
}

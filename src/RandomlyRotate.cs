/*
 * Sets the local Y rotation once at start to a random angle between MinAngle and MaxAngle.
 */
using UnityEngine;

public class RandomlyRotate : MonoBehaviour {
  public float MinAngle = 0;
  public float MaxAngle = 360f;

  // Use this for initialization
  private void Start () {
    Vector3 angles = transform.localEulerAngles;
    angles.y = Random.Range(MinAngle, MaxAngle);
    transform.localEulerAngles = angles;
  }
}

/*
 * Turns local Y to 0, 90, 180 or 270 at random.
 */
using UnityEngine;

public class RandomlyRotate90 : MonoBehaviour {

  private void Start () {
    Vector3 angles = transform.localEulerAngles;
    angles.y = 90f * Random.Range(0, 4);
    transform.localEulerAngles = angles;
  }
}

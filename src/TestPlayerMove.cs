/*
 * Moves the local X/Z position by the input axes, at most one unit per second.
 */
using UnityEngine;

public class TestPlayerMove : MonoBehaviour {
  private void Update() {
    var tx = Input.GetAxis("Horizontal");
    var tz = Input.GetAxis("Vertical");

    transform.localPosition += new Vector3(tx, 0f, tz) * Time.deltaTime;
  }
}

using UnityEngine;

public class TestPlayerMove : MonoBehaviour {
  private void Update() {
    var tx = Input.GetAxis("Horizontal");
    var tz = Input.GetAxis("Vertical");

    // Moves by the raw axis value each frame with no deltaTime, so speed depends on frame rate.
    transform.localPosition += new Vector3(tx, 0f, tz);
  }
}

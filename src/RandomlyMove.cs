/*
 * Shifts the local position once at start by a random offset inside a box of size area (x of 4
 * gives -2..2); the gizmo outlines that box.
 */
using UnityEngine;

public class RandomlyMove : MonoBehaviour {
  public Vector3 area;

  // Use this for initialization
  private void Start () {
    Vector3 halfArea = area / 2;
    transform.localPosition += new Vector3(
      Random.Range(-halfArea.x, halfArea.x),
      Random.Range(-halfArea.y, halfArea.y),
      Random.Range(-halfArea.z, halfArea.z)
      );
  }

  private void OnDrawGizmosSelected() {
    Gizmos.color = Color.cyan;
    Gizmos.DrawWireCube(transform.position, area);
  }
}

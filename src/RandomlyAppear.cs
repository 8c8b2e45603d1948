/*
 * Keeps its object with probability Chance and destroys it at start otherwise.
 */
using UnityEngine;

public class RandomlyAppear : MonoBehaviour {
  public float Chance = 1f;

  // Use this for initialization
  private void Start () {
    if(Random.value > Chance) {
      Destroy(gameObject);
    }
  }
}

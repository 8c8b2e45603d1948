/*
 * Holds one collected pickup (shield, autopilot or boost), shows it on the HUD icons each frame,
 * and applies it when the controller button or either keyboard key is pressed. OnTriggerEnter sets
 * the flag, Update starts the effect, and pickupActivated blocks a second activation until
 * RemoveShield or the effect's coroutine clears it.
 */
using UnityEngine;
using System.Collections;

public class PickupManager : MonoBehaviour {
  internal bool hasShield;
  internal bool hasBoost;
  internal bool hasAutoPilot;
  internal bool pickupActivated;
  public Transform ShieldIcon;
  public Transform AutoPilotIcon;
  public Transform BoostIcon;

  /// <summary>
  /// Index passed to OctoController.ButtonPressed; only element 0 is read.
  /// </summary>
  public int[] buttons = new int[1];

  /// <summary>
  /// Key names checked with Input.GetKey only in frames where the controller button is not pressed.
  /// </summary>
  public string[] keyboardButtons = new string[2];
  // Use this for initialization
  private void Start() {
    hasShield = false;
    hasBoost = false;
    hasAutoPilot = false;
    pickupActivated = false;
  }

  // Update is called once per frame
  private void Update() {
    if (hasShield == true) {
      ShieldIcon.gameObject.SetActive(true);
    } else
      ShieldIcon.gameObject.SetActive(false);
    if (hasAutoPilot == true) {
      AutoPilotIcon.gameObject.SetActive(true);
    } else
      AutoPilotIcon.gameObject.SetActive(false);
    if (hasBoost == true) {
      BoostIcon.gameObject.SetActive(true);
    } else
      BoostIcon.gameObject.SetActive(false);
    if (OctoController.ButtonPressed(buttons[0]) && pickupActivated == false) {
      // Each held flag that is true starts its effect; pickupActivated stops a held key from
      // restarting it on the following frames.
      if (hasShield == true) {
        ApplyShield();
        pickupActivated = true;
      }
      if (hasAutoPilot == true) {
        StartCoroutine(ApplyAutoPilot());
        pickupActivated = true;
      }
      if (hasBoost == true) {
        StartCoroutine(ApplyBoost());
        pickupActivated = true;
      }
    } else if ((Input.GetKey(keyboardButtons[0]) || Input.GetKey(keyboardButtons[1])) && pickupActivated == false) {

      if (hasShield == true) {
        ApplyShield();
        pickupActivated = true;
      }
      if (hasAutoPilot == true) {
        StartCoroutine(ApplyAutoPilot());
        pickupActivated = true;
      }
      if (hasBoost == true) {
        StartCoroutine(ApplyBoost());
        pickupActivated = true;
      }
    }
  }

  private bool HasPickup() {
    return hasBoost || hasAutoPilot || hasShield;
  }

  private void OnTriggerEnter(Collider collision) {
    // While any pickup is held, touched pickups are destroyed without being granted, so this
    // method never grants a second one.
    if (HasPickup()) {
      if (collision.gameObject.tag == "Shield" || collision.gameObject.tag == "AutoPilot" ||
          collision.gameObject.tag == "Boost")
        Destroy(collision.gameObject);
      return;
    }
    if (collision.gameObject.tag == "Shield") {
      hasShield = true;
      Destroy(collision.gameObject);
    }

    if (collision.gameObject.tag == "AutoPilot") {
      hasAutoPilot = true;
      Destroy(collision.gameObject);
    }

    if (collision.gameObject.tag == "Boost") {
      hasBoost = true;
      Destroy(collision.gameObject);
    }
  }

  private void ApplyShield() {
    // Invulnerability stays on here, and hasShield and pickupActivated remain set until
    // RemoveShield clears them.
    gameObject.GetComponent<Jump>().invulnerable = true;

  }

  public void RemoveShield() {
    hasShield = false;
    pickupActivated = false;
  }

  private IEnumerator ApplyAutoPilot() {
    // Rotation is frozen for five seconds, then every constraint is set to None rather than
    // restored.
    gameObject.GetComponent<Rigidbody>().constraints |= RigidbodyConstraints.FreezeRotation;
    yield return new WaitForSeconds(5);
    gameObject.GetComponent<Rigidbody>().constraints = RigidbodyConstraints.None;
    hasAutoPilot = false;
    pickupActivated = false;
  }

  private IEnumerator ApplyBoost() {
    gameObject.GetComponent<Rigidbody>().constraints |= RigidbodyConstraints.FreezeRotation;
    gameObject.GetComponent<Rigidbody>().AddForce(1000 * transform.forward, ForceMode.Impulse);
    // Clearing hasBoost before the wait hides the icon at once, while pickupActivated keeps input
    // blocked for the two seconds.
    hasBoost = false;
    yield return new WaitForSeconds(2);
    gameObject.GetComponent<Rigidbody>().constraints = RigidbodyConstraints.None;
    pickupActivated = false;
  }

}

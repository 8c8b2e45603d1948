/*
 * Chases the player along world Z, swears at random intervals, and runs the death sequence on
 * touching the player. Setting caught on that touch halts the chase in Update and makes any later
 * Dead call exit at once. Dead waits, plays the death music, scatters blood planes, then writes
 * the distance and best-score texts.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class Sheff : MonoBehaviour {
  public float speed;

  public Transform Player;
  public Transform Knife;
  public Transform Knife2;

  public Transform SushiText;
  public Transform DistanceText;
  public Transform BestDistanceText;
  public Transform BloodPlane;

  public AudioClip[] Swaearsounds;

  public AudioClip DeathMusic;

  private bool caught = false;

  // Use this for initialization
  private void Start () {
    GetComponent<AudioSource>().PlayOneShot(Swaearsounds[Random.Range(0, Swaearsounds.Length)]);
    StartCoroutine(Swearing());
  }

  // Update is called once per frame
  private void Update () {
    if (Player.position.z > 50 && Time.timeSinceLevelLoad > 7.5 && caught == false) {
      // Speed grows with the gap: speed 10 at 40 units away gives 12 units per second.
      transform.position += Vector3.forward * (speed + Vector3.Distance(Player.position, transform.position) * 0.05f) * Time.deltaTime;
    }
  }

  private void OnTriggerEnter(Collider collision) {
    if (collision.gameObject.tag != "Player")
      return;
    Knife.gameObject.SetActive(true);
    Knife2.gameObject.SetActive(false);

    StartCoroutine(Dead());
    // caught is set after StartCoroutine because Dead runs up to its first yield immediately and
    // would otherwise exit.
    caught = true;
  }

  private IEnumerator Dead() {
    if (caught == true) {
      yield break;
    }
    yield return new WaitForSeconds(0.5f);
    if (SushiText.gameObject.active == false) {
      Player.parent.GetComponent<AudioSource>().clip = DeathMusic;
      Player.parent.GetComponent<AudioSource>().Play();
    }
    for (int i = 0; i < 5; i++) {
      // Integer Random.Range excludes its upper bound, so offsets are -5..4 and angles are 0..359.
      Instantiate(BloodPlane, new Vector3(Player.position.x + Random.Range(-5, 5), 0.55f, Player.position.z + Random.Range(-5, 5)), Quaternion.Euler(new Vector3(0, Random.Range(0, 360), 0)));
    }
    yield return new WaitForSeconds(0.5f);
    SushiText.gameObject.SetActive(true);
    // Distance is z scaled by 0.1 and rounded, so z 1234 shows 123.
    DistanceText.GetComponent<Text>().text = "Distance : " + Mathf.Round(transform.position.z * 0.1f);
    if (Mathf.Round(transform.position.z * 0.1f) > PlayerPrefs.GetFloat("Player Score")) {
      PlayerPrefs.SetFloat("Player Score", Mathf.Round(transform.position.z * 0.1f));
    }
    BestDistanceText.GetComponent<Text>().text = "Best : " + PlayerPrefs.GetFloat("Player Score");
    yield return new WaitForSeconds(2);
  }

  private IEnumerator Swearing() {
    // Start plays the first swear, the next comes after 5–7 s, then one every 5–9 s.
    yield return new WaitForSeconds(Random.Range(5f, 7f));
    while (true) {
      GetComponent<AudioSource>().PlayOneShot(Swaearsounds[Random.Range(0, Swaearsounds.Length)]);
      yield return new WaitForSeconds(Random.Range(5f, 9f));
    }
  }
}

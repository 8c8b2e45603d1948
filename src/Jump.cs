/*
 * Handles the body's jump, fall and death. Each frame it latches presses of eight keys, and any
 * latched key starts ResetJump, which gives an upward impulse only if all eight are latched while
 * the body is below y 5, then clears the flags 0.15 s later. Invulnerability set by the legs is
 * timed out here. Dropping below y -1 shows the result text, the distance and the saved best
 * distance once.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class Jump : MonoBehaviour
{
    bool a = false;
    bool s = false;
    bool d = false;
    bool f = false;
    bool j = false;
    bool k = false;
    bool l = false;
    bool semicolon = false;

    public bool fellOff = false;
    bool jumping = false;
    internal bool invulnerable = false;

    public Transform SushiText;
    public Transform SpeedGUI;
    public Transform Sheff;
    public Transform DistanceText;
    public Transform BestDistanceText;
    Rigidbody cachedRigidbody;

    public AudioClip DeathMusic;
    void Awake()
    {
        cachedRigidbody = GetComponent<Rigidbody>();
    }
    void Update()
    {
        if (transform.position.z > 200)
        {
            Sheff.gameObject.SetActive(true);
        }
        if (invulnerable)
        {
            StartCoroutine(ResetInvulnerable());
        }
        // The flags latch, so a key stays true until a ResetJump coroutine clears it. The eight
        // keys therefore only need to fall within one 0.15 s window, not on the same frame.
        a = a || Input.GetKeyDown("a");
        s = s || Input.GetKeyDown("s");
        d = d || Input.GetKeyDown("d");
        f = f || Input.GetKeyDown("f");
        j = j || Input.GetKeyDown("j");
        k = k || Input.GetKeyDown("k");
        l = l || Input.GetKeyDown("l");
        semicolon = semicolon || Input.GetKeyDown(";");

        if (a || s || d || f || j || k || l || semicolon)
        {
            StartCoroutine(ResetJump());
        }

        if (Input.GetKeyDown(KeyCode.Escape))
        {
            Application.Quit();
        }


        if (transform.position.y < -1)
        {
            StartCoroutine(Die());
        }
    }
    IEnumerator ResetJump()
    {
        // jumping blocks repeat impulses from the coroutines started on the following frames,
        // until a reset clears it.
        if (a && s && d && f && j && k && l && semicolon)
        {
            if (transform.position.y < 5 && !jumping)
            {
                jumping = true;
                cachedRigidbody.AddForce(200 * Vector3.up, ForceMode.Impulse);
            }
        }
        yield return new WaitForSeconds(0.15f);
        a = false;
        s = false;
        d = false;
        f = false;
        j = false;
        k = false;
        l = false;
        semicolon = false;
        jumping = false;
    }
    IEnumerator ResetInvulnerable()
    {
        yield return new WaitForSeconds(2);
        // Invulnerability ends after 2 s unless the player's PickupManager reports hasShield.
        if (!GameObject.FindWithTag("Player").GetComponent<PickupManager>().hasShield)
        {
            invulnerable = false;
        }
    }
    IEnumerator Die()
    {
        // Update starts Die on every frame while the body is below y -1, so fellOff makes the body
        // of this coroutine run only once.
        if (fellOff)
        {
            yield break;
        }
        fellOff = true;
        yield return new WaitForSeconds(0.5f);
        // The death music starts only if the result text was not already showing.
        if (!SushiText.gameObject.active)
        {
            transform.parent.GetComponent<AudioSource>().clip = DeathMusic;
            transform.parent.GetComponent<AudioSource>().Play();
        }
        SushiText.gameObject.SetActive(true);
        // Distance is z scaled by 0.1 and rounded, so z 347 gives 35.
        DistanceText.GetComponent<Text>().text = "Distance : " + Mathf.Round(transform.position.z * .1f);
        
        // PlayerPrefs returns 0 for a missing key, so the first positive distance is always stored
        // as the best.
        if (Mathf.Round(transform.position.z * .1f) > PlayerPrefs.GetFloat("Player Score"))
        {
            PlayerPrefs.SetFloat("Player Score", Mathf.Round(transform.position.z * .1f));
        }
        yield return new WaitForSeconds(2);
    }
}

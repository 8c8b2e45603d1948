/*
 * Drives one hinged leg segment. A press of the keyboard key or the controller button,
 * rate-limited by fireRate and allowed only below y 5, kicks the body with impulses, spawns
 * particles and sometimes an ink decal, and sets the hinge spring's target to ±35 at random.
 * Holding the input keeps the spring on and makes an upper segment glow. Touching a Death object
 * while the Jump on JumpObject is not invulnerable destroys the segment and makes the body
 * invulnerable. If the body is already invulnerable and shielded, the touch removes the shield
 * instead.
 */
using System;
using UnityEngine;

public class LegJoint : MonoBehaviour
{

    public float fireRate = 0.5f;
    public string TheButton;
    public int TheOctoButton;
    public bool upper;
    public JointSpring mySpring;
    private float nextFire;
    public Transform particles;
    public Transform InkPlane;
    public Transform particles2;
    public Transform BloodPlane;
    public Transform JumpObject;
    private AudioSource audioSource;
    private Rigidbody cachedRigidbody;
    public Transform VisualLeg;

    void Awake()
    {
        // JointSpring is a struct, so this is a copy, and changes reach the hinge only when it is
        // assigned back.
        mySpring = GetComponent<HingeJoint>().spring;
        cachedRigidbody = GetComponent<Rigidbody>();
    }

    void Update()
    {
        // OctoController.ButtonDown turns a down state into pressed. If several legs share
        // TheOctoButton, only the first to poll it in a frame sees the press.
        if (Input.GetKeyDown(TheButton) || OctoController.ButtonDown(TheOctoButton))
        {
            // nextFire advances only on a successful kick, so a press made above y 5 does not
            // start the cooldown.
            if (Time.time > nextFire)
            {
                if (transform.position.y < 5)
                {
                    nextFire = Time.time + fireRate;
                    cachedRigidbody.AddForce(25 * transform.up, ForceMode.Impulse);
                    cachedRigidbody.AddForce(60 * transform.forward, ForceMode.Impulse);
                    if (upper)
                    {
                        audioSource = GetComponent<AudioSource>();
                        audioSource.pitch = UnityEngine.Random.Range(0.25f, 0.9f);
                        audioSource.Play();
                    }
                    // Below y 3 the kick also pushes along the local right axis.
                    if (transform.position.y < 3)
                    {
                        cachedRigidbody.AddForce(25 * transform.right, ForceMode.Impulse);
                    }
                    Instantiate(particles, transform.position, transform.rotation);
                    // The ink decal is spawned only when a prefab is set and JumpObject's x lies
                    // strictly between -30 and 60. It is laid at y 0.55 with a random yaw.
                    if (InkPlane)
                    {
                        if (JumpObject.position.x < 60)
                        {
                            if (JumpObject.position.x > -30)
                            {
                                Instantiate(InkPlane, new Vector3(transform.position.x, 0.55f, transform.position.z), Quaternion.Euler(new Vector3(0, UnityEngine.Random.Range(0, 360), 0)));
                            }
                        }
                    }
                    // The target is either -35 or 35 at random, so each kick bends the joint one
                    // way or the other.
                    if (UnityEngine.Random.value < 0.5)
                    {
                        mySpring = GetComponent<HingeJoint>().spring;
                        mySpring.targetPosition = -35;

                    }
                    else
                    {
                        mySpring = GetComponent<HingeJoint>().spring;
                        mySpring.targetPosition = 35;
                    }
                    GetComponent<HingeJoint>().spring = mySpring;
                }
            }
        }
        // ButtonPressed is true for both the down and pressed states, so the spring stays on while
        // the input is held, and releasing it frees the hinge.
        if (Input.GetKey(TheButton) || OctoController.ButtonPressed(TheOctoButton))
        {
            GetComponent<HingeJoint>().useSpring = true;
            if (upper)
            {
                VisualLeg.GetComponent<Renderer>().material.SetColor("_EmissionColor", Color.blue);
            }

        }
        else
        {
            GetComponent<HingeJoint>().useSpring = false;
            if (upper)
            {
                VisualLeg.GetComponent<Renderer>().material.SetColor("_EmissionColor", Color.black);
            }
        }
    }
    void OnCollisionEnter(Collision collision)
    {
        // Setting invulnerable starts the 2 s window that Jump times. This keeps other segments
        // from dying to the same hazard during that window.
        if (collision.gameObject.tag == "Death" && !JumpObject.GetComponent<Jump>().invulnerable)
        {
            if (upper)
            {
                JumpObject.GetComponent<Jump>().invulnerable = true;
                Instantiate(particles2, transform.position, transform.rotation);
                Instantiate(BloodPlane, new Vector3(transform.position.x, 0.55f, transform.position.z), Quaternion.Euler(new Vector3(0, UnityEngine.Random.Range(0, 360), 0)));
                // An upper segment destroys only its own object.
                Destroy(transform.gameObject);
            }
            if (!upper)
            {
                JumpObject.GetComponent<Jump>().invulnerable = true;
                Instantiate(particles2, transform.position, transform.rotation);
                Instantiate(BloodPlane, new Vector3(transform.position.x, 0.55f, transform.position.z), Quaternion.Euler(new Vector3(0, UnityEngine.Random.Range(0, 360), 0)));
                // A lower segment destroys its parent object and everything under it.
                Destroy(transform.parent.gameObject);
            }
            
            
        }
        else if (collision.gameObject.tag == "Death" && GameObject.FindWithTag("Player").GetComponent<PickupManager>().hasShield && JumpObject.GetComponent<Jump>().invulnerable)
        {
            // When the body is already invulnerable, a Death hit with a shield active calls
            // RemoveShield rather than killing the segment.
            GameObject.FindWithTag("Player").GetComponent<PickupManager>().RemoveShield();
        }
    }
    /// <summary>
    /// Applies the same Death handling as OnCollisionEnter, for colliders set as triggers.
    /// </summary>
    void OnTriggerEnter(Collider collision)
    {
        if (collision.gameObject.tag == "Death" && !JumpObject.GetComponent<Jump>().invulnerable)
        {
            if (upper)
            {
                JumpObject.GetComponent<Jump>().invulnerable = true;
                Instantiate(particles2, transform.position, transform.rotation);
                Instantiate(BloodPlane, new Vector3(transform.position.x, 0.55f, transform.position.z), Quaternion.Euler(new Vector3(0, UnityEngine.Random.Range(0, 360), 0)));
                Destroy(transform.gameObject);
            }
            if (!upper)
            {
                JumpObject.GetComponent<Jump>().invulnerable = true;
                Instantiate(particles2, transform.position, transform.rotation);
                Instantiate(BloodPlane, new Vector3(transform.position.x, 0.55f, transform.position.z), Quaternion.Euler(new Vector3(0, UnityEngine.Random.Range(0, 360), 0)));
                Destroy(transform.parent.gameObject);
            }


        }
        else if (collision.gameObject.tag == "Death" && GameObject.FindWithTag("Player").GetComponent<PickupManager>().hasShield && JumpObject.GetComponent<Jump>().invulnerable)
        {
            GameObject.FindWithTag("Player").GetComponent<PickupManager>().RemoveShield();
        }
    }
}

/*
 * A simpler hinged leg driven only by a keyboard key. A press, rate-limited by fireRate, spawns
 * particles and an unrotated ink decal and sets the spring target to 35. Holding the key keeps the
 * spring enabled.
 */
using UnityEngine;

public class LegJointAlternative : MonoBehaviour
{
    public float fireRate = 0.5f;
    public string TheButton;
    public bool upper;
    public JointSpring mySpring;
    private float nextFire;
    public Transform particles;
    public Transform InkPlane;
    // Use this for initialization
    void Start()
    {
        mySpring = GetComponent<HingeJoint>().spring;
    }

    // Update is called once per frame
    void Update()
    {
        // This logs the z component of the rotation quaternion each frame, not an angle in
        // degrees.
        Debug.Log(transform.rotation.z);
        if (Input.GetKeyDown(TheButton) && Time.time > nextFire)
        {
            nextFire = Time.time + fireRate;
            Instantiate(particles, transform.position, transform.rotation);
            if (InkPlane)
            {
                Instantiate(InkPlane, new Vector3(transform.position.x, 0.55f, transform.position.z), Quaternion.identity);
            }
            // JointSpring is a struct, so the copy is edited and then assigned back to take
            // effect.
            mySpring = GetComponent<HingeJoint>().spring;
            mySpring.targetPosition = 35;
            GetComponent<HingeJoint>().spring = mySpring;
        }


        if (Input.GetKey(TheButton))
        {
            GetComponent<HingeJoint>().useSpring = true;
        }
        else
        {
            GetComponent<HingeJoint>().useSpring = false;
        }
    }
}

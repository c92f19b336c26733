/*
 * Places a copy of copyFrom at this object's position in the pose of copyTo. Start calls DoCopy1,
 * which clones copyFrom, gives each clone child the local position and rotation of the copyTo
 * child with the same name, and then makes every Rigidbody2D in the clone kinematic. DoCopy builds
 * a similar copy while the source is inactive and kinematic, and shifts each hinge's limits.
 */
using UnityEngine;

public class TestHingeJoint : MonoBehaviour
{
    public GameObject copyFrom;
    public GameObject copyTo;

    GameObject copied;
    bool doneCopy;

    // Use this for initialization
    void Start()
    {
        DoCopy1();
    }

    /// <summary>
    /// Applies to t and then to every descendant, depth first; an object without a Rigidbody2D is
    /// skipped, but its children are still visited.
    /// </summary>
    void SetKinematic( Transform t, bool set )
    {
        Rigidbody2D rb = t.GetComponent<Rigidbody2D>();
        if (rb != null)
            rb.isKinematic = set;
        foreach (Transform child in t)
            SetKinematic(child, set);
    }

    void SetHinges(Transform t, bool set)
    {
        HingeJoint2D hinge = t.GetComponent<HingeJoint2D>();
        if (hinge != null)
            hinge.enabled = set;
        foreach (Transform child in t)
            SetHinges(child, set);
    }

    void FixedUpdate()
    {
        if (doneCopy)
            return;

        doneCopy = true;
    }


    void DoCopy() 
    {
        // copyFrom is made inactive and kinematic first so that Instantiate produces a clone in
        // that state; copyFrom's bodies are restored right after.
        copyFrom.SetActive(false);
        SetKinematic(copyFrom.transform, true);
        
        copied = Instantiate( copyFrom, transform.position, transform.rotation) as GameObject;

        SetKinematic(copyFrom.transform, false);

        copied.SetActive(false);

        // copy all the information
        for (int i = copied.transform.childCount - 1; i >= 0; i--)
        {
            Transform from = copied.transform.GetChild(i);
            Transform sample = copyFrom.transform.GetChild(i);
            for (int j = 0; j < copyTo.transform.childCount; j++)
            {
                Transform to = copyTo.transform.GetChild(j);
                if (to.name == from.name)
                {
                    from.localPosition = to.localPosition;
                    from.localRotation = to.localRotation;

                    HingeJoint2D sampleHinge = sample.GetComponent<HingeJoint2D>();
                    if (sampleHinge != null)
                    {
                        HingeJoint2D toHinge = to.GetComponent<HingeJoint2D>();
                        HingeJoint2D fromHinge = from.GetComponent<HingeJoint2D>();

                        // Limits are shifted by the gap between the original's reference angle and
                        // the clone's current joint angle: a reference of 10 and a joint angle of
                        // 4 give a delta of 6, turning limits -30..30 into -24..36.
                        float delta = sampleHinge.referenceAngle - fromHinge.jointAngle;
                        Debug.Log("Delta Angle " + delta);
                        JointAngleLimits2D limits = fromHinge.limits;
                        limits.min += delta;
                        limits.max += delta;
                        fromHinge.limits = limits;
                        Debug.Log("Ref Angle " + sampleHinge.referenceAngle + " " + toHinge.referenceAngle + " " + fromHinge.referenceAngle);
                    }
                    break;
                }

            }
        }

        SetKinematic(copied.transform, false);

        copied.SetActive(true);
        copyFrom.SetActive(true);
    }

    /// <summary>
    /// Folds an angle into -180..180. Because a % 360 keeps the sign of a, 270 becomes -90, -270
    /// becomes 90 and 725 becomes 5.
    /// </summary>
    float RangeAngle(float a)
    {
        a = a % 360;
        if ( a > 180 )
            a = -(360-a);
        if ( a < -180 )
            a = 360+a;
            
        return a;
    }

    void DoCopy1()
    {
        copied = Instantiate(copyFrom);
        copied.transform.position = transform.position;        

        // Only direct children are matched, and each takes the first copyTo child with its name; a
        // clone child with no match keeps its cloned pose.
        for (int i = copied.transform.childCount - 1; i >= 0; i--)
        {
            Transform from = copied.transform.GetChild(i);
            for (int j = 0; j < copyTo.transform.childCount; j++)
            {
                Transform to = copyTo.transform.GetChild(j);
                if (to.name == from.name)
                {
                    from.localPosition = to.localPosition;
                    Quaternion rot = to.localRotation;
                    Vector3 euler = rot.eulerAngles;
                    // eulerAngles gives z in 0..360, so subtracting a full turn describes the same
                    // orientation with a negative z.
                    euler.z = euler.z-360;
                    rot.eulerAngles = euler;
                    from.localRotation = rot;
                
                    HingeJoint2D sampleHinge = from.GetComponent<HingeJoint2D>();
                    if (sampleHinge != null)
                    {
                        Debug.Log("Reference angle " + sampleHinge.referenceAngle + " " + to.GetComponent<HingeJoint2D>().referenceAngle);
                    }
                    break;
                }

            }
        }

        SetKinematic(copied.transform, true);
    }
}

/*
 * Holds a target angle and a motor multiplier per lean for a 2D hinge joint, indexed by the Leans
 * enum. Awake pads both arrays to MaxLean entries so every lean has a value. GetAngle and
 * GetMotorMultiplier then read directly by enum index.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class EKLeanValues : MonoBehaviour
{
    public enum Leans
    {
        None, 
        Backwards,
        Forwards,
        Ragdoll,
        RagdollStraight,
        RagdollLimp,
        StandForwards,
        Sitting,
        MaxLean, // NEVER USE THIS! it's just for expanding the array
    }

    public HingeJoint2D hJoint;

    [NonSerialized]
    [HideInInspector]
    public float curTarget;

    [NonSerialized]
    [HideInInspector]
    public float curValue;

    /// <summary>
    /// The initial array covers leans up to Forwards only, and CheckArraySizes fills the rest.
    /// </summary>
    [HideInInspector]
    public float[] targets = new float[(int)Leans.Forwards + 1];

    /// <summary>
    /// The initial array covers leans up to Ragdoll only.
    /// </summary>
    public float[] motorMultipliers = new float[(int)Leans.Ragdoll + 1];

    [NonSerialized]
    [HideInInspector]
    public bool targetsExpanded = true;

    public void Awake()
    {
        CheckArraySizes();
    }

    public void Copy(EKLeanValues from)
    {
        curTarget = from.curTarget;
        curValue = from.curValue;
        // Only the current values and the joint motor are copied, not the per-lean arrays.
        hJoint.motor = from.hJoint.motor;
    }

    public bool CheckArraySizes() 
    {
        bool changed = false;
        // Padding repeats the last existing entry, so [a,b,c,d] grows to 8 entries with d in slots
        // 4 to 7. This needs at least one entry to read from.
        if (motorMultipliers.Length < (int)(EKLeanValues.Leans.MaxLean))
        {
            float[] newMotorMult = new float[(int)(EKLeanValues.Leans.MaxLean)];
            motorMultipliers.CopyTo(newMotorMult, 0);
            for (int i = motorMultipliers.Length; i < (int)EKLeanValues.Leans.MaxLean; ++i)
            {
                newMotorMult[i] = motorMultipliers[motorMultipliers.Length - 1];
            }
            motorMultipliers = newMotorMult;
            changed = true;
        }
        if (targets.Length < (int)(EKLeanValues.Leans.MaxLean))
        {
            float[] newTargets = new float[(int)(EKLeanValues.Leans.MaxLean)];
            targets.CopyTo(newTargets, 0);
            for (int i = targets.Length; i < (int)EKLeanValues.Leans.MaxLean; ++i)
            {
                newTargets[i] = targets[targets.Length - 1];
            }
            targets = newTargets;
            changed = true;
        }
        // The result is true when either array grew.
        return changed;
    }

    public float GetAngle(Leans lean)
    {
        // Passing MaxLean indexes one past the end, since the arrays hold exactly MaxLean entries
        // after padding.
        return targets[(int)(lean)];
    }

    public float GetMotorMultiplier(Leans lean)
    {
          return motorMultipliers[(int)(lean)];
    }
}

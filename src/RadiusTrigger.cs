/*
 * Reports whether a target lies strictly within radius in 3D. A null target is never inside, and a
 * distance exactly equal to radius is outside.
 */
using UnityEngine;
using Game.Context;

public class RadiusTrigger : ObjectInstance
{
    public float radius;


    public bool IsInRadius(ObjectInstance target)
    {
        if (null == target)
        {
            return false;
        }

        return (GetPosition() - target.GetPosition()).sqrMagnitude < radius * radius;
    }
}

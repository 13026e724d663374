/*
 * Two enums naming a movement route kind and a bullet-firing style.
 */
using UnityEngine;

public enum MoveRoute
{
    StraightLine,
    Waypoints,
}

public enum BulletPattern
{
    NoShooting,
    Straight,
    Spiral,
    Homing
}

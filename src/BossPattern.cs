using UnityEngine;

public enum MoveRoute
{
    StraightLine,
}

public enum BulletPattern
{
    NoShooting,
    Straight,
    Spiral,
    Homing
}

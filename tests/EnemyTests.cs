/*
 * Checks the enemy wave of the easy game scene against its EnemyVariation settings: spawn time,
 * place and hp, waypoint movement, spiral and homing bursts, the straight laser, and how bullets
 * fly and leave the screen. Most tests go through Wave.Only, which restarts the scene with one
 * variation left. They then run frames and find new bullets or lasers with Wave.Next and a seen
 * set, so each object counts in one burst only. Directions are compared as Wave.Angle degrees from
 * 0 to 360. Times are checked to a range or to one decimal place, since each frame moves time by
 * 1/60 s.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class EnemyTests
{
    [Fact]
    public void EachVariationSpawnsOnTimeInPlaceWithItsHp()
    {
        Game.Start("GameEasyScene");
        foreach (EnemyVariation variation in Game.Find<EnemySpawner>().enemyVariations.ToList())
        {
            // Variations are waited for in list order, so the list is expected in spawnTiming
            // order; the wait ends on the first frame in which that enemy exists.
            while (Wave.Enemy(variation) == null)
            {
                Engine.Frame();
            }
            // The window allows less than one frame early and about one frame late, a frame being
            // about 0.0167 s.
            Assert.InRange(Time.timeSinceLevelLoad, variation.spawnTiming - 0.01f, variation.spawnTiming + 0.02f);
            EnemyController enemy = Wave.Enemy(variation);
            Assert.Equal(variation.spawnPosition, enemy.transform.position);
            Engine.Frame();
            // Damage of hp - 1 must leave the enemy alive and one more point must kill it; each
            // check comes a frame later, because Destroy removes objects only at the end of a
            // frame, and only then does the enemy compare equal to null.
            enemy.TakeDamage(variation.hp - 1);
            Engine.Frame();
            Assert.True(enemy != null);
            enemy.TakeDamage(1);
            Engine.Frame();
            Assert.True(enemy == null);
        }
    }

    [Fact]
    public void EnemyFollowsWaypointsThenLeavesAndIsRemoved()
    {
        EnemyVariation fan = Wave.Only(v => v.waypoints.Length == 2);
        // Game.Run runs ceil(seconds × 60) frames, so 0.26 s would be 16 frames.
        Game.Run(fan.spawnTiming);
        Transform enemy = Wave.Enemy(fan).transform;
        Waypoint first = fan.waypoints[0], second = fan.waypoints[1];
        Game.Run(first.moveDuration / 2f);
        // Halfway through the first move, only y is checked, to one decimal place, against the
        // midpoint of spawnPosition and the first waypoint.
        Assert.Equal(Vector3.Lerp(fan.spawnPosition, first.position, 0.5f).y, enemy.position.y, 1);
        // Stops 0.1 s before the first stop ends, so the enemy is expected to be resting on the
        // first waypoint.
        Game.Run(first.moveDuration / 2f + first.stopDuration - 0.1f);
        Assert.Equal(first.position, enemy.position);
        Game.Run(second.moveDuration + second.stopDuration);
        Assert.Equal(second.position, enemy.position);
        // After the waypoints the enemy moves to moveDestination over moveDuration; disappearTime
        // later its Transform compares equal to null, because it has been destroyed.
        Game.Run(fan.moveDuration + 0.2f);
        Assert.Equal(fan.moveDestination, enemy.position);
        Game.Run(fan.disappearTime);
        Assert.True(enemy == null);
    }

    [Fact]
    public void SpiralBurstsTurnEachIntervalForDuration()
    {
        EnemyVariation spiral = Wave.Only(v => v.bulletPattern == BulletPattern.Spiral);
        var seen = new HashSet<GameObject>();
        var times = new List<float>();
        float angle = 0f;
        // Each pass takes the next burst, and the expected start angle grows by spiralAngleStep
        // per burst; the loop ends when Wave.Next finds no new bullet within 1200 frames (20 s).
        for (List<GameObject> burst; (burst = Wave.Next("EnemyBullet(Clone)", seen)).Count > 0; angle += spiral.spiralAngleStep)
        {
            times.Add(Time.time);
            Vector3 origin = Wave.Enemy(spiral).transform.position;
            Assert.Equal(spiral.spiralNumDirections, burst.Count);
            // One frame lets the bullets move off the enemy, so their direction from it can be
            // measured.
            Engine.Frame();
            var angles = burst.Select(b => Wave.Angle(origin, b.transform.position)).OrderBy(a => a).ToList();
            // Expected directions are spread evenly from the burst's start angle: 4 bullets at 10°
            // give 10°, 100°, 190° and 280°. Both lists are sorted, so it does not matter which
            // bullet took which direction.
            var expected = Enumerable.Range(0, burst.Count).Select(i => (angle + i * 360f / burst.Count) % 360f).OrderBy(a => a).ToList();
            Assert.All(angles.Zip(expected), p => Assert.Equal(p.Second, p.First, 1));
        }
        // Bursts are expected spiralBurstInterval apart, within about one frame, and all within
        // the variation's duration.
        Assert.All(times.Zip(times.Skip(1)), p => Assert.InRange(p.Second - p.First, spiral.spiralBurstInterval - 0.01f, spiral.spiralBurstInterval + 0.02f));
        Assert.InRange(times[^1] - times[0], spiral.duration - spiral.spiralBurstInterval - 0.02f, spiral.duration);
    }

    [Theory]
    [InlineData(1)]
    [InlineData(3)]
    public void HomingBurstsAimAtThePlayer(int wayCount)
    {
        EnemyVariation homing = Wave.Only(v => v.bulletPattern == BulletPattern.Homing && v.wayCount == wayCount);
        // Read once; Wave.Next holds no keys, and the bullets are expected to aim at this spot.
        Vector3 player = Game.Find<Player>().transform.position;
        var seen = new HashSet<GameObject>();
        var times = new List<float>();
        for (List<GameObject> burst; (burst = Wave.Next("EnemyBullet(Clone)", seen)).Count > 0;)
        {
            times.Add(Time.time);
            Vector3 origin = Wave.Enemy(homing).transform.position;
            Assert.Equal(wayCount, burst.Count);
            Engine.Frame();
            float aim = Wave.Angle(origin, player);
            var angles = burst.Select(b => Wave.Angle(origin, b.transform.position)).ToList();
            // Expected directions spread evenly across waySpreadAngle, centred on the aim: 3 ways,
            // a 30° spread and an aim of 90° give 75°, 90° and 105°. These are not sorted, so
            // bullets are expected in the order Game.All lists them, which is the order they were
            // made.
            var expected = Enumerable.Range(0, wayCount).Select(j => wayCount == 1 ? aim : aim - homing.waySpreadAngle / 2f + homing.waySpreadAngle / (wayCount - 1) * j);
            Assert.All(angles.Zip(expected), p => Assert.Equal(p.Second, p.First, 1));
        }
        // The first two bursts are expected burstInterval apart, and the next gap burstInterval ×
        // (burstCount + 1) + burstCooldown; with a burstCount of 2, an interval of 0.2 and a
        // cooldown of 1, that gap is 1.6 s.
        Assert.Equal(homing.burstInterval, times[1] - times[0], 1);
        Assert.Equal(homing.burstInterval * (homing.burstCount + 1) + homing.burstCooldown, times[2] - times[1], 1);
        // Only whole groups are expected, and the last group must start within duration.
        Assert.Equal(0, times.Count % homing.burstCount);
        Assert.InRange(times[^homing.burstCount] - times[0], 0f, homing.duration);
    }

    [Fact]
    public void LaserFiresAtThePlayersLastPlaceAndIsRemoved()
    {
        EnemyVariation straight = Wave.Only(v => v.bulletPattern == BulletPattern.Straight);
        Player player = Game.Find<Player>();
        // No laser is out yet when the wait ends; Wave.Next then runs frames until the first one
        // appears.
        Game.Run(straight.spawnTiming + straight.burstWaitTime);
        Assert.Empty(Game.All("Laser(Clone)"));
        GameObject laser = Wave.Next("Laser(Clone)", new HashSet<GameObject>()).Single();
        Vector3 origin = Wave.Enemy(straight).transform.position;
        Assert.Equal(origin, laser.transform.position);
        // Wave.Angle from the origin turns the laser's right axis into a direction, which is
        // expected to point at the player's previous position.
        Assert.Equal(Wave.Angle(origin, player.GetPreviousPosition()), Wave.Angle(default, laser.transform.right), 1);
        Engine.Frame();
        // One frame after firing, the beam is expected to have taken a life, leaving 2.
        Assert.Equal(2, player.lives);
        // The beam lasts laserBeamDuration: it is present 0.05 s before that ends and gone 0.05 s
        // after.
        Game.Run(straight.laserBeamDuration - 0.05f);
        Assert.True(laser != null);
        Game.Run(0.1f);
        Assert.True(laser == null);

        // An enemy killed while its beam is out takes the beam with it.
        EnemyController enemy = Wave.Enemy(straight);
        enemy.SetBulletPattern(straight);
        laser = Wave.Next("Laser(Clone)", new HashSet<GameObject>()).Single();
        enemy.TakeDamage(straight.hp);
        Game.Run(0.05f);
        Assert.True(laser == null);
    }

    [Fact]
    public void EnemyBulletsFlyAtTheirSpeedAndLeaveOffScreen()
    {
        EnemyVariation spiral = Wave.Only(v => v.bulletPattern == BulletPattern.Spiral);
        List<GameObject> burst = Wave.Next("EnemyBullet(Clone)", new HashSet<GameObject>());
        Engine.Frame();
        // The rightmost bullet of the first spiral burst is expected to fly along +x: after 60
        // frames its x has grown by bulletSpeed and its y is unchanged, to three decimal places.
        GameObject right = burst.OrderBy(b => b.transform.position.x).Last();
        Vector3 start = right.transform.position;
        Game.Run(1f);
        Assert.Equal(start.x + spiral.bulletSpeed, right.transform.position.x, 3);
        Assert.Equal(start.y, right.transform.position.y, 3);
        // Half the width that the main orthographic camera shows.
        float edge = Camera.main.orthographicSize * Camera.main.aspect;
        // The bullet must live while it is more than one frame's step (bulletSpeed / 60) short of
        // the edge, and must be gone 0.1 s (6 frames) later.
        while (right.transform.position.x < edge - spiral.bulletSpeed / 60f)
        {
            Engine.Frame();
            Assert.True(right != null);
        }
        Game.Run(0.1f);
        Assert.True(right == null);
    }
}

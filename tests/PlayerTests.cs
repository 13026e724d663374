/*
 * Checks the player ship in the Easy game scene: movement and bounds, paired shots, damage, lives
 * with blinking invincibility, the HP text, and the game-over, clear and escape outcomes. Game.Run
 * holds the given keys for a span of seconds, and Engine.Frame advances one frame. Hits come from
 * the first enemy variation's bullet or laser prefab spawned on the ship. Vertical expectations
 * start from y = -3, the ship's starting height in these assertions.
 */
using UnityEngine;
using Xunit;

public class PlayerTests
{
    static Player Ship() => Game.Find<Player>();

    static GameObject BulletPrefab() => Game.Find<EnemySpawner>().enemyVariations[0].enemyBulletPrefab;

    [Fact]
    public void ArrowsMoveAtNormalOrSlowSpeedWithinBounds()
    {
        Game.Start("GameEasyScene");
        Player ship = Ship();
        Game.Run(0.5f, KeyCode.RightArrow);
        // Right held for 0.5 s from x = 0 gives normalMoveSpeed × 0.5; a speed of 5 gives 2.5,
        // checked to 3 decimals.
        Assert.Equal(ship.normalMoveSpeed * 0.5f, ship.transform.position.x, 3);
        Game.Run(0.5f, KeyCode.UpArrow, KeyCode.LeftShift);
        // Shift switches to slowMoveSpeed. Only y is checked, starting from -3.
        Assert.Equal(-3f + ship.slowMoveSpeed * 0.5f, ship.transform.position.y, 3);
        Game.Run(1.5f, KeyCode.LeftArrow, KeyCode.DownArrow);
        // 1.5 s of left plus down runs past both limits, so the position must be clamped exactly
        // at minX and minY.
        Assert.Equal((ship.minX, ship.minY), (ship.transform.position.x, ship.transform.position.y));
    }

    [Fact]
    public void ZFiresPairsEveryIntervalThatFlyUpAndLeaveTheScreen()
    {
        Game.Start("GameEasyScene");
        Player ship = Ship();
        Game.Run(0.2f);
        Engine.Frame(KeyCode.Z);
        var pair = Game.All("PlayerBullet(Clone)");
        Assert.Equal(2, pair.Count);
        // One press fires a pair placed at -bulletOffset and +bulletOffset around x = 0.
        Assert.Equal(-ship.bulletOffset, pair[0].transform.position.x, 3);
        Assert.Equal(ship.bulletOffset, pair[1].transform.position.x, 3);
        Game.Run(0.5f);
        // Bullets rise at bulletSpeed from y = -3. The check uses 1 decimal because spawn timing
        // shifts the result by part of a frame.
        Assert.Equal(-3f + ship.bulletSpeed * 0.5f, pair[0].transform.position.y, 1);
        Game.Run(0.5f);
        // Unity's overloaded == treats destroyed objects as null, so both bullets were removed
        // after leaving the screen.
        Assert.True(pair[0] == null && pair[1] == null);

        // Holding Z for just under five intervals fires five volleys, the first one at once: 10
        // bullets. With an interval of 0.2, that is 0.95 s.
        Game.Run(ship.shootInterval * 5f - 0.05f, KeyCode.Z);
        Assert.Equal(10, Game.All("PlayerBullet(Clone)").Count);
    }

    [Fact]
    public void BulletDamagesEnemyUntilRemoved()
    {
        EnemyVariation spiral = Wave.Only(v => v.bulletPattern == BulletPattern.Spiral);
        // The ship moves left to line up with the spiral enemy, then waits until 0.6 s before that
        // enemy ends its first waypoint move.
        Game.Run(0.7f, KeyCode.LeftArrow);
        Game.Run(spiral.spawnTiming + spiral.waypoints[0].moveDuration - 0.6f);
        EnemyController enemy = Wave.Enemy(spiral);
        for (int shot = 1; shot <= spiral.hp; shot++)
        {
            Engine.Frame(KeyCode.Z);
            Game.Run(0.7f);
            Assert.Single(Game.All("PlayerBullet(Clone)"));
            // The enemy survives every shot before the hp-th. With hp 3, it is alive after shots 1
            // and 2 and destroyed after shot 3.
            Assert.Equal(shot < spiral.hp, enemy != null);
        }
    }

    [Fact]
    public void EnemyBulletCostsALifeThenBlinkingInvincibility()
    {
        Game.Start("GameEasyScene");
        Player ship = Ship();
        var sprite = ship.playerVisual.GetComponent<SpriteRenderer>();
        Engine.Frame();
        // A bullet spawned on the ship's position hits it on the next frame.
        Object.Instantiate(BulletPrefab(), ship.transform.position, Quaternion.identity);
        Engine.Frame();
        Assert.Equal(2, ship.lives);
        Object.Instantiate(BulletPrefab(), ship.transform.position, Quaternion.identity);
        bool hidden = false;
        // At 60 frames per second, the loop stops two frames short of invincibility ending; 2 s
        // gives 118 frames. The flag is OR-ed, so a hidden sprite on any frame counts as a blink.
        for (int i = 0; i < ship.invincibilityDuration * 60f - 2; i++)
        {
            Engine.Frame();
            hidden |= !sprite.enabled;
        }
        Assert.True(hidden);
        // The second bullet, landing while invincible, costs no life.
        Assert.Equal(2, ship.lives);
        Game.Run(0.1f);
        Assert.True(sprite.enabled);
        Object.Instantiate(BulletPrefab(), ship.transform.position, Quaternion.identity);
        Engine.Frame();
        Assert.Equal(1, ship.lives);
    }

    [Fact]
    public void HpTextFollowsLivesAndZeroLoadsGameOver()
    {
        Game.Start("GameEasyScene");
        Player ship = Ship();
        var hp = Game.Find<UIManager>().hpText;
        GameObject laserBeam = Game.Find<EnemySpawner>().enemyVariations[0].laserBeamPrefab;
        Engine.Frame();
        Assert.Equal("HP: 3", hp.text);
        // A laser beam costs a life just like a bullet, and the text tracks it as "HP: n".
        Object.Instantiate(laserBeam, ship.transform.position, Quaternion.identity);
        Game.Run(0.1f);
        Assert.Equal(2, ship.lives);
        Assert.Equal("HP: 2", hp.text);
        // Waiting out invincibility makes the next bullet count.
        Game.Run(ship.invincibilityDuration);
        Object.Instantiate(BulletPrefab(), ship.transform.position, Quaternion.identity);
        Game.Run(ship.invincibilityDuration + 0.1f);
        Assert.Equal("HP: 1", hp.text);
        Object.Instantiate(laserBeam, ship.transform.position, Quaternion.identity);
        Engine.Frame();
        Assert.Equal(0, ship.lives);
        // Lives reach 0 on one frame, and the switch to GameOverScene shows on the next.
        Engine.Frame();
        Assert.Equal("GameOverScene", Engine.scene);
    }

    [Fact]
    public void GameClearsAfterGameTime()
    {
        Game.Start("GameEasyScene");
        // Cutting gameTime to 1 s means the scene is still running at 0.9 s and has switched to
        // GameClearScene by 1.1 s.
        Game.Find<UIManager>().gameTime = 1f;
        Game.Run(0.9f);
        Assert.Equal("GameEasyScene", Engine.scene);
        Game.Run(0.2f);
        Assert.Equal("GameClearScene", Engine.scene);
    }

    [Fact]
    public void EscapeQuits()
    {
        Game.Start("GameEasyScene");
        bool quit = false;
        Application.quitting += () => quit = true;
        // A single frame with Escape held is enough to raise Application.quitting.
        Engine.Frame(KeyCode.Escape);
        Assert.True(quit);
    }
}

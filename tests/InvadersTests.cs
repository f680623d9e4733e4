/*
 * Plays the invaders scene by holding input axes and stepping time through the host, then checks
 * where the player, missiles, hazards and explosions are. The constructor rebuilds the scene for
 * each test, since xUnit makes a new instance per test. Spawned copies are found among the root
 * objects by their "(Clone)" names, and a destroyed object reads false as a bool.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class InvadersTests
{
    public InvadersTests()
    {
        Scenes.BuildInvaders();
    }

    private static Transform Player => GameObject.Find("Player").transform;

    private static List<GameObject> All(string name) => Engine.Roots.Where(o => o.name == name).ToList();

    /// <summary>
    /// Flies the player to the given height with the Vertical axis.
    /// </summary>
    private static void FlyTo(float y)
    {
        Host.Hold("Vertical", Math.Sign(y - Player.position.y));
        // The wait is the distance divided by 5, the speed this counts on: to go from y 0 to 3,
        // the axis is held at +1 for 0.6 s and then released.
        Host.Wait(Math.Abs(y - Player.position.y) / 5);
        Host.Hold("Vertical", 0);
        Host.Wait(Host.Frame);
    }

    [Fact]
    public void PlayerMovesWithTheAxesInsideItsBox()
    {
        Host.Hold("Horizontal", 1);
        Host.Hold("Vertical", -1);
        Host.Wait(0.4f);
        // After 0.4 s the player must be at (-3, -2), and 2 more seconds must leave it exactly at
        // (-2, -4, 0), the edge of its box.
        Assert.Equal(-3, Player.position.x, 1);
        Assert.Equal(-2, Player.position.y, 1);

        Host.Wait(2);
        Host.Hold("Horizontal", 0);
        Host.Hold("Vertical", 0);
        Host.Wait(Host.Frame);
        Assert.Equal(new Vector3(-2, -4, 0), Player.position);
    }

    [Fact]
    public void HoldingFireShootsMissilesThatFlyAndVanish()
    {
        Host.Hold("Fire1", 1);
        Host.Wait(0.9f);
        Host.Hold("Fire1", 0);
        List<GameObject> missiles = All("Missile(Clone)");
        Assert.Equal(4, missiles.Count);

        float x = missiles[0].transform.position.x;
        Host.Wait(0.1f);
        // In 0.1 s the first missile must gain 1 in x, which is 10 units a second, and stay at y
        // 0. After another 0.1 s it must be gone while the fourth still exists.
        Assert.Equal(x + 1, missiles[0].transform.position.x, 3);
        Assert.Equal(0, missiles[0].transform.position.y, 3);

        Host.Wait(0.1f);
        Assert.False(missiles[0]);
        Assert.True(missiles[3]);
    }

    /// <summary>
    /// Steps frames until the object is gone; gives the last place it was seen.
    /// </summary>
    private static Vector3 LastPlaceOf(GameObject gameObject)
    {
        Vector3 place = gameObject.transform.position;

        // Bounded at 500 frames. The place is read before each step, so the value returned is the
        // last one seen while the object existed.
        for (int i = 0; i < 500 && gameObject; i++) {
            place = gameObject.transform.position;
            Host.Wait(Host.Frame);
        }

        return place;
    }

    [Fact]
    public void HazardsComeInWavesAndExplodeOnAMissile()
    {
        Host.Wait(1.1f);
        GameObject first = Assert.Single(All("Hazard(Clone)"));
        float x = first.transform.position.x;
        Host.Wait(1);
        Assert.Equal(x - 3, first.transform.position.x, 1);
        Assert.Equal(2, All("Hazard(Clone)").Count);

        FlyTo(first.transform.position.y);
        Host.Hold("Fire1", 1);
        Vector3 place = LastPlaceOf(first);
        Assert.False(first);
        Assert.Contains(All("Explosion(Clone)"), e => (e.transform.position - place).magnitude < 0.5f);
        Assert.NotNull(GameObject.Find("Boundary"));
    }

    [Fact]
    public void AHazardThatMeetsThePlayerTakesItAlong()
    {
        Host.Wait(1.1f);
        GameObject hazard = Assert.Single(All("Hazard(Clone)"));
        FlyTo(hazard.transform.position.y);

        Vector3 place = LastPlaceOf(hazard);
        Assert.Null(GameObject.Find("Player"));
        Assert.Contains(All("Explosion(Clone)"), e => (e.transform.position - place).magnitude < 0.5f);
    }

    [Fact]
    public void WhatLeavesTheBoundaryIsDestroyed()
    {
        Host.Wait(1.1f);
        GameObject hazard = Assert.Single(All("Hazard(Clone)"));
        // The player flies to the far side so the hazard passes it by. The hazard must survive to
        // x -9.5 and be gone 0.5 s later.
        FlyTo(hazard.transform.position.y > 0 ? -4 : 4);

        while (hazard.transform.position.x > -9.5f) {
            Host.Wait(Host.Frame);
        }

        Assert.True(hazard);
        Host.Wait(0.5f);
        Assert.False(hazard);
    }
}

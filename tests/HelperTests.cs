using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class HelperTests
{
    // The drop chance helper lists the chances and sums; a sum over 100 is marked and logged.
    [Fact]
    public void DropChanceHelperListsChancesAndFlagsSumsOver100()
    {
        World.Start(1);
        var canvas = World.Find<GameMenu>().transform;
        var helper = Enumerable.Range(0, canvas.childCount).Select(canvas.GetChild)
            .First(c => c.name == "DropChanceText").GetComponent<DropChanceSetupHelper>();
        helper.gameObject.SetActive(true);
        var log = new StringWriter();
        var stdout = Console.Out;
        Console.SetOut(log);
        try
        {
            World.Run(0.05f); // several updates: the sums must not pile up
            Assert.Equal("Bonus Chance: 40\nObstacle Chance: 60\nSum: 100\n---------Bonus Setup---------\n" +
                "Feather: 50\nBerry: 30\nFireBonus: 20\nSum: 100\n---------Obstacle Setup---------\n" +
                "DeathObstacle: 40\nBumpObstacle: 30\nFireObstacle: 30\nSum: 100\n", helper.text.text);
            Assert.DoesNotContain("greater than 100", log.ToString());

            // Over 100 everywhere, and withDelayed lists both obstacle lists by withDelayedDropChance.
            helper.levelSettings.bonusChance = 41;
            helper.bonuses[0].dropChance = 51;
            helper.delayedObstacles[0].withDelayedDropChance = 21;
            helper.withDelayed = true;
            World.Run(1f / 60);
            Assert.Equal("Bonus Chance: 41\nObstacle Chance: 60\nSum: !!!!!!!101!!!!!!!\n---------Bonus Setup---------\n" +
                "Feather: 51\nBerry: 30\nFireBonus: 20\nSum: !!!!!!!101!!!!!!!\n---------Obstacle Setup with Delayed---------\n" +
                "DeathObstacle: 30\nBumpObstacle: 25\nFireObstacle: 25\nSpeedPotion: 21\nSum: !!!!!!!101!!!!!!!\n", helper.text.text);
            foreach (var what in new[] { "Overall", "Bonus", "Obstacle with Delayed" })
                Assert.Contains(what + " Sum is greater than 100", log.ToString());
        }
        finally { Console.SetOut(stdout); }
        Assert.Empty(Host.Errors);
    }

    // GridScaler's square cells, EvoBGRotation's turn, CanvasMover's one-unit raise.
    [Fact]
    public void MenuUiHelpersScaleTurnAndRaise()
    {
        World.Start(0);
        World.Find<MainMenu>().toggleShop(); // the grid sits in the shop, inactive until it opens
        var turn = World.Find<EvoBGRotation>().transform;
        float z0 = turn.rotation.eulerAngles.z;
        World.Run(1f);
        Assert.Equal(new Vector2(90, 90), World.Find<GridScaler>().GetComponent<GridLayoutGroup>().cellSize);
        Assert.Equal(20f, turn.rotation.eulerAngles.z - z0, 2); // speed 20 degrees a second
        Assert.Equal(new Vector3(960, 101, 0), World.Find<CanvasMover>().transform.position); // built at y 100, once
        Assert.Empty(Host.Errors);
    }

    // CamShake jitters the camera for the given time, then returns to the saved position.
    [Fact]
    public void CamShakeJittersForItsTimeThenReturns()
    {
        World.Start(1);
        // CameraMover sets the camera's x and y every LateUpdate, which would hide the shake: off.
        World.Find<CameraMover>().enabled = false;
        var shake = World.Find<CamShake>();
        var cam = shake.transform;
        shake.SavePosition();
        var saved = cam.position;
        shake.ShakeCamera(1f); // longer than its default 0.5 s
        World.Run(0.9f);
        var p = cam.position;
        Assert.True(Vector3.Distance(p, saved) > 0.001f);
        Assert.Equal(saved.z, p.z);
        World.Run(0.05f);
        Assert.NotEqual(p, cam.position); // still shaking at 0.95 s
        World.Run(0.1f);
        p = cam.position;
        World.Run(0.5f);
        Assert.Equal(p, cam.position); // stopped, and without returnToPosition it stays
        shake.returnToPosition = true;
        World.Run(3f);
        Assert.True(Vector3.Distance(saved, cam.position) < 0.01f);

        // A CamShake on another object, shaking the camera: Awake and SavePosition keep the camera's position.
        shake.enabled = false;
        var holder = new GameObject("Shaker");
        holder.SetActive(false);
        var other = holder.AddComponent<CamShake>();
        other.camTransform = cam;
        other.returnToPosition = true;
        holder.SetActive(true);
        World.Run(1f);
        Assert.True(Vector3.Distance(saved, cam.position) < 0.01f);
        var moved = saved + new Vector3(2, 1, 0);
        cam.position = moved;
        other.SavePosition();
        other.ShakeCamera(0.2f);
        World.Run(3f);
        Assert.True(Vector3.Distance(moved, cam.position) < 0.01f);
        Assert.Empty(Host.Errors);
    }
}

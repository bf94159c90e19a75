using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityStandardAssets.CrossPlatformInput;
using Xunit;
using Object = UnityEngine.Object;

// Obstacle hits, the continue offer, the ground, shield and magnet, in the game scene.
public class DeathTests
{
    const float Dt = 1f / 60;

    // Frames until the condition holds (at most 10 s).
    static void RunUntil(Func<bool> done)
    {
        for (int i = 0; i < 600 && !done(); i++) Host.Frame(Dt);
    }

    // The game scene with this stock saved before it loads.
    static void Stock(int nests, int shields, int magnets)
    {
        World.Start(1);
        var s = PlayerGameSettings.Instance;
        s.NestAmount = nests; s.ShieldAmount = shields; s.MagnetAmount = magnets;
        s.SaveToDefaultPath();
        SceneManager.LoadScene(1);
        Host.Frame(Dt);
    }

    // After the intro, Jump held for this long (the bird climbs).
    static PlayerController Fly(float hold)
    {
        World.PassIntro();
        CrossPlatformInputManager.SetButtonDown("Jump");
        World.Run(hold);
        return World.Find<PlayerController>();
    }

    static GameObject Hit(int obstacle) => Object.Instantiate(World.Find<Spawner>().obstacles[obstacle],
        World.Find<PlayerController>().transform.position, Quaternion.identity);

    static bool Offer(GameMenu m) => m.continuePanel.transform.parent.gameObject.activeSelf;

    [Fact] // Hit curve, slow motion, the continue offer; Continue brings the player back
    public void DeathObstacleOffersContinueAndRespawns()
    {
        World.Start(1);
        var p = Fly(2f);
        var menu = World.Find<GameMenu>();
        float y0 = p.transform.position.y;
        Hit(0);
        RunUntil(() => Offer(menu));
        Assert.Equal(0.01f, Time.timeScale);
        Assert.False(p.enableControls);
        Assert.Equal(12, p.gameObject.layer);
        Assert.True(p.transform.position.y < y0 - 3, "the hit curve carries the player down");
        World.Run(0.5f); // 0.2 s scale-in, then the countdown
        Assert.InRange(menu.continueCountdown.fillAmount, 0.5f, 0.97f);

        CrossPlatformInputManager.SetButtonUp("Jump");
        menu.ContinueButton();
        float fill = menu.continueCountdown.fillAmount;
        World.Run(0.3f);
        Assert.Equal(1f, Time.timeScale);
        Assert.False(Offer(menu));
        RunUntil(() => p.enableControls);
        Assert.True(Vector3.Distance(p.transform.position, new Vector3(0, -5, 0)) < 0.1f, "respawn curve's end");
        World.Run(1.9f);
        Assert.Equal(12, p.gameObject.layer);
        World.Run(0.2f);
        Assert.Equal(8, p.gameObject.layer);
        Assert.Equal(fill, menu.continueCountdown.fillAmount); // the countdown stopped
        Assert.Empty(Host.Errors);
    }

    [Fact] // The decline branch: the countdown runs out after timeToContinue seconds of real time and declines
    public void ContinueCountdownRunningOutDeclines()
    {
        World.Start(1);
        var p = Fly(2f);
        var menu = World.Find<GameMenu>();
        Hit(0);
        RunUntil(() => Offer(menu));
        CrossPlatformInputManager.SetButtonUp("Jump");
        World.Run(5.1f); // 0.2 s scale-in, then 5 s of countdown
        Assert.True(Offer(menu));
        Assert.InRange(menu.continueCountdown.fillAmount, 0.001f, 0.05f);
        Assert.Equal(0.01f, Time.timeScale);
        World.Run(0.4f);
        Assert.False(Offer(menu));
        Assert.Equal(0f, menu.continueCountdown.fillAmount);
        Assert.Equal(1f, Time.timeScale);
        World.Run(1.5f);
        Assert.True(p.transform.position.y < -7f, "the bird falls to the ground");
        Assert.False(p.enableControls);
        Assert.Empty(Host.Errors);
    }

    [Fact] // Bump curve or fire spin, the tap prompt; the ground takes the prompt away
    public void BumpAndFireObstaclesShowTheTapPromptUntilTheGround()
    {
        foreach (int kind in new[] { 1, 2 })
        {
            World.Start(1);
            var p = Fly(2f);
            var tap = World.Find<GameMenu>().tapPanel.transform.parent.gameObject;
            CrossPlatformInputManager.SetButtonUp("Jump");
            Assert.False(tap.activeSelf);
            var obstacle = Hit(kind);
            World.Run(0.2f);
            if (kind == 1)
            {
                Assert.True(p.transform.position.x < -0.4f, "bump curve");
                Assert.Contains("bump", obstacle.GetComponent<Animator>().triggersSet);
            }
            World.Run(0.8f);
            if (kind == 2) Assert.InRange(p.transform.rotation.eulerAngles.z, 239.9f, 245f); // toward -120 degrees
            Assert.True(tap.activeSelf);
            RunUntil(() => !p.gameObject.activeSelf);
            Assert.True(tap.activeSelf);
            World.Run(0.25f);
            Assert.False(tap.activeSelf);
            Assert.Empty(Host.Errors);
        }
    }

    [Fact] // The ground spends a stocked nest and the bird bounces; with none left, death
    public void GroundSpendsANestThenKills()
    {
        // A bump takes the controls and sends the bird down; the nest gives them back after the bounce.
        Stock(1, 0, 0);
        var p = Fly(0.5f);
        var rb = p.GetComponent<Rigidbody2D>();
        Hit(1);
        RunUntil(() => World.Find<Nest>() != null);
        Assert.Equal(0, PlayerGameSettings.Instance.NestAmount);
        World.NewStart();
        Assert.Equal(0, PlayerGameSettings.Instance.NestAmount);
        World.Run(0.2f);
        Assert.True(rb.velocity.y > 3f && p.gameObject.activeSelf);
        Assert.False(p.enableControls);
        World.Run(0.3f);
        Assert.True(p.enableControls && p.anim.enabled, "controls back after the bounce");

        // No nest left: a shielded bird falls, a fire berry picked up just before the contact.
        Stock(0, 1, 0);
        World.PassIntro();
        p = World.Find<PlayerController>();
        rb = p.GetComponent<Rigidbody2D>();
        var berries = p.GetComponent<FireBerries>();
        var shield = World.Find<ShieldEnd>();
        RunUntil(() => rb.velocity.y < 0 && p.transform.position.y < -6);
        Object.Instantiate(World.Find<Spawner>().bonuses[2], p.transform.position, Quaternion.identity);
        RunUntil(() => berries.fireBerries.Count > 0);
        var berry = berries.fireBerries.Single();
        RunUntil(() => !p.gameObject.activeSelf);
        Assert.True(berry == null && berries.fireBerries.Count == 0, "berries eaten");
        Assert.Contains("shieldEnd", shield.GetComponent<Animator>().triggersSet);
        var ground = World.Find<PlayerDeath>().transform;
        var grave = ground.GetChild(ground.childCount - 1);
        Assert.True(grave.position.y < -9.5f);
        var xs = new List<float>();
        for (int i = 0; i < 30; i++) { Host.Frame(Dt); xs.Add(Camera.main.transform.position.x); }
        Assert.True(xs.Max() - xs.Min() > 0.01f, "camera shake");
        World.Run(0.2f);
        Assert.InRange(grave.position.y, -8.1f, -7.9f);
        Assert.True(World.Find<GameMenu>().gameOverCanvas.gameObject.activeSelf);
        Assert.Empty(Host.Errors);
    }

    [Fact] // A stocked shield is made at start, spent and saved, and absorbs one hit
    public void StockedShieldAbsorbsOneHit()
    {
        Stock(0, 1, 0);
        var shield = World.Find<ShieldEnd>();
        Assert.NotNull(shield);
        Assert.Equal(13, World.Find<PlayerController>().gameObject.layer);
        World.NewStart();
        Assert.Equal(0, PlayerGameSettings.Instance.ShieldAmount);
        var p = Fly(0.5f);
        var obstacle = Hit(0);
        World.Run(0.05f);
        Assert.All(obstacle.GetComponents<Collider2D>(), c => Assert.False(c.enabled));
        Assert.Equal(8, p.gameObject.layer);
        World.Run(0.6f);
        Assert.True(shield == null, "the end animation destroys the shield");
        Assert.True(p.enableControls);
        Assert.Equal(1f, Time.timeScale);
        Assert.Empty(Host.Errors);
    }

    [Fact] // A stocked magnet is spent at start and pulls a bonus in, which stops drifting until it leaves
    public void StockedMagnetPullsBonuses()
    {
        Stock(0, 0, 1);
        Assert.NotNull(World.Find<PlayerMagnet>());
        World.NewStart();
        Assert.Equal(0, PlayerGameSettings.Instance.MagnetAmount);
        var p = Fly(0.3f);
        var bonus = Object.Instantiate(World.Find<Spawner>().bonuses[0], p.transform.position + new Vector3(-2.5f, 0, 0), Quaternion.identity);
        var mover = bonus.GetComponent<BallonMover>();
        World.Run(0.1f);
        Assert.False(mover.enabled);
        Assert.True(Vector3.Distance(bonus.transform.position, p.transform.position) < 2f, "pulled in");
        bonus.transform.position = p.transform.position + new Vector3(-6f, 0, 0);
        World.Run(0.05f);
        Assert.True(mover.enabled);
        Assert.Empty(Host.Errors);
    }
}

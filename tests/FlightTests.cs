/*
 * Play-mode tests of flight in the game scene. Each test starts scene 1 through World, drives the
 * Jump button with Press and Release, and advances time with Host.Frame or World.Run. It then
 * reads the component state, positions and animator triggers that the scripts left behind. Most
 * expected values come from the scripts' own fields (timeToBreathe, maxVelY, objectHorSpeed,
 * padding, timeToCheck), so the checks follow tuning changes. Every test ends by asserting that
 * Host.Errors is empty, so an exception in any script during the run fails it.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using BansheeGz.BGSpline.Curve;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityStandardAssets.CrossPlatformInput;
using Xunit;

public class FlightTests
{
    static void Press() => CrossPlatformInputManager.SetButtonDown("Jump");
    static void Release() => CrossPlatformInputManager.SetButtonUp("Jump");
    static BallonMover[] Movers() => Object.FindObjectsOfType<BallonMover>();

    [Fact] // The first press fades the HUD in and plays the theme; the start curve carries the bird, then controls and spawning start
    public void FirstPressPlaysTheIntroThenGivesControl()
    {
        World.Start(1);
        var pc = World.Find<PlayerController>(); var intro = World.Find<PlayerSetAndAnim>(); var rb = pc.GetComponent<Rigidbody2D>();
        var am = AudioManager.instance; var hud = intro.pointsCanvas.GetComponentsInChildren<SLayout>(true);
        // True once any AudioSource on the audio manager has played the main theme clip; it is a
        // local function so it can be checked again after each run.
        bool Theme() => am.GetComponents<AudioSource>().Any(s => s.played.Contains(am.library.mainTheme));
        Assert.False(pc.enableControls || intro.pointsCanvas.activeSelf || intro.iconsCanvas.activeSelf || Theme());
        // Half of timeToBreathe leaves the HUD mid-fade, so its alpha is checked between 0.3 and
        // 0.7 rather than at either end.
        Press(); World.Run(intro.timeToBreathe / 2); Release();
        Assert.True(intro.pointsCanvas.activeSelf && intro.iconsCanvas.activeSelf && Theme());
        Assert.All(hud, l => Assert.InRange(l.color.a, 0.3f, 0.7f));
        Assert.DoesNotContain("start", pc.GetComponent<Animator>().triggersSet);
        // The remaining half plus a 0.1 s margin passes timeToBreathe, the point by which the
        // start trigger must be set.
        World.Run(intro.timeToBreathe / 2 + 0.1f);
        Assert.Contains("start", pc.GetComponent<Animator>().triggersSet);
        Assert.Null(World.Find<BGCurve>());
        World.Run(0.5f); // the animation event: CreateStartCurve
        Assert.NotNull(World.Find<BGCurve>());
        Assert.True(rb.isKinematic); Assert.False(pc.enableControls);
        Assert.NotEmpty(Movers());
        World.Run(1f); // the curve's point reached
        // Once the curve's end is reached, physics is back on, the intro component is off, the
        // curve object is gone and the HUD is fully opaque.
        Assert.False(rb.isKinematic || intro.enabled); Assert.True(pc.enableControls);
        Assert.Null(World.Find<BGCurve>());
        Assert.All(hud, l => Assert.Equal(1f, l.color.a));
        Assert.Empty(Host.Errors);
    }

    [Fact] // Holding Jump flaps and climbs, releasing falls; the velocity clamp; the camera follows and resizes; the moon
    public void HoldingJumpFlapsAndClimbsReleasingFalls()
    {
        World.Start(1);
        var pc = World.Find<PlayerController>(); var rb = pc.GetComponent<Rigidbody2D>(); var rend = pc.GetComponent<SpriteRenderer>();
        // top is half the camera zone's height, the highest y the bird may reach.
        var cam = Camera.main; var mover = cam.GetComponent<CameraMover>(); float top = mover.cameraZone.y / 2;
        var moon = World.Find<MoonSetter>().transform.position; // placed at Start, the camera at x 0 and size 5, eased one frame toward 6
        // 5 * aspect is the camera's half-width at orthographic size 5, so the moon sits 3 units
        // inside the right edge; the 0.05 tolerance absorbs the one-frame ease.
        Assert.InRange(moon.x - (5 * cam.aspect - 3), 0f, 0.05f); Assert.Equal(top - 1.5f, moon.y);
        World.PassIntro(); Press();
        var flaps = new HashSet<Sprite>(); float minV = 0, maxV = 0;
        // Runs one frame and checks the invariants on every frame: the bird stays within plus or
        // minus top, the camera centre stays at least minSize inside the zone, and the
        // orthographic size is the room left past the camera, clamped to minSize and maxSize. For
        // example, with top 10, camY 4 and a range of 3 to 7, the size must be 6.
        void Frame()
        {
            Host.Frame(1f / 60);
            float v = rb.velocity.y, y = pc.transform.position.y, camY = cam.transform.position.y;
            minV = Mathf.Min(minV, v); maxV = Mathf.Max(maxV, v);
            Assert.InRange(y, -top, top); Assert.InRange(camY, -top + mover.minSize, top - mover.minSize);
            Assert.Equal(Mathf.Clamp(top - Mathf.Abs(camY), mover.minSize, mover.maxSize), cam.orthographicSize, 3);
        }
        // After three seconds of holding, every flap sprite must have shown at least once, and the
        // bird ends pinned at top with the camera at top - minSize.
        for (int f = 0; f < 180; f++) { Frame(); flaps.Add(rend.sprite); }
        Assert.Equal(pc.flapSprite.ToHashSet(), flaps);
        Assert.Equal(top, pc.transform.position.y); Assert.Equal(top - mover.minSize, cam.transform.position.y);
        Release();
        // While falling, the normal sprite shows exactly when vertical velocity is zero or below.
        for (int f = 0; f < 120; f++) { Frame(); Assert.Equal(rb.velocity.y <= 0, rend.sprite == pc.normalSprite); }
        Assert.True(cam.transform.position.y < top - mover.minSize - 1);
        float dv = Time.fixedDeltaTime * pc.vertForce; // the clamp runs before the physics step adds its force
        // The recorded extremes may overshoot maxVelY, or undershoot minVelY, by at most one fixed
        // step of vertForce.
        Assert.InRange(maxV, pc.maxVelY, pc.maxVelY + dv); Assert.InRange(minV, pc.minVelY - dv, pc.minVelY);
        Assert.Empty(Host.Errors);
    }

    [Fact] // Spawn by chance at the spawner, the next on entering its trigger, delayed potions, drift, off-screen destroy, speed potion
    public void ObjectsSpawnDriftAndGoOffScreen()
    {
        World.Start(1); GlobalController.instance.levelSettings = Scenes.Hard; // its delayed obstacles join after 10 s
        // The scene is reloaded so that it starts with the Hard settings just assigned.
        SceneManager.LoadScene(1); Host.Frame(1f / 60);
        var sp = World.Find<Spawner>(); var pc = World.Find<PlayerController>(); var level = GlobalController.instance.levelSettings;
        // edge is the x by which the newest mover should have triggered the next spawn. step is
        // one frame's drift at 60 fps. It is negative when objects move left, and the range checks
        // below, with their lower bound first, rely on that.
        float edge = sp.transform.position.x - sp.offsetFromRight + 1f, step = level.objectHorSpeed / 60, t = 0, t0 = -1;
        // lastX keeps each mover's last seen x, gone counts destroyed movers, potionAt is the
        // delay from the first spawn to the first speed potion, and kinds collects the layers
        // seen.
        var lastX = new Dictionary<BallonMover, float>(); BallonMover newest = null; int gone = 0; float potionAt = -1; var kinds = new HashSet<int>();
        Press();
        for (int f = 0; f < 60 * 20; f++)
        {
            if (f == 3) Release();
            if (pc.enableControls) pc.GetComponent<Collider2D>().enabled = false; // the bird keeps out of the way
            Host.Frame(1f / 60); t += 1f / 60;
            // A mover not seen before has just spawned. It must sit exactly at the spawner's x,
            // and the previous newest must have passed edge by no more than three frames of drift,
            // which is how spawning on entering the trigger is checked.
            foreach (var m in Movers().Where(m => !lastX.ContainsKey(m)))
            {
                Assert.Equal(sp.transform.position.x, m.transform.position.x);
                if (newest == null) t0 = t; else Assert.InRange(newest.transform.position.x, edge + 3 * step, edge);
                if (m.gameObject.layer == Scenes.SpeedPotion && potionAt < 0) potionAt = t - t0;
                kinds.Add(m.gameObject.layer);
                // Storing x - step lets the drift check below pass on the spawn frame itself.
                newest = m; lastX[m] = m.transform.position.x - step;
            }
            foreach (var m in lastX.Keys.ToList())
            {
                // A destroyed mover compares equal to null while it is still a key. Its last x
                // must lie within one step to the right of -playerOffset - 4, so it was removed on
                // the frame that carried it past that line.
                if (m == null) { Assert.InRange(lastX[m], -level.playerOffset - 4, -level.playerOffset - 4 - step); lastX.Remove(m); gone++; continue; }
                // Every live mover must drift exactly one step per frame, to three decimals.
                Assert.Equal(lastX[m] + step, m.transform.position.x, 3);
                lastX[m] = m.transform.position.x;
            }
        }
        // Checks the one-frame drift of the rightmost mover, the most recently spawned, against
        // the given speed.
        void Drifts(float speed)
        {
            var m = Movers().OrderBy(b => -b.transform.position.x).First(); float x = m.transform.position.x;
            Host.Frame(1f / 60);
            Assert.Equal(x + speed / 60, m.transform.position.x, 3);
        }
        // The collider is on only long enough for the bird to take the delayed obstacle placed on
        // it, whose speed-up is checked next.
        Press(); World.Run(1f); var col = pc.GetComponent<Collider2D>(); col.enabled = true;
        Object.Instantiate(sp.delayedObstacles[0], pc.transform.position, Quaternion.identity); World.Run(0.1f); col.enabled = false;
        Drifts(level.objectHorSpeed + level.speedPotionIncreaseSpeed);
        // After speedPotionIncreaseTime, the drift is back to the base speed.
        World.Run(level.speedPotionIncreaseTime);
        Drifts(level.objectHorSpeed);
        Assert.True(gone > 10);
        // The first potion may not come before timeToSpawnMore after the first spawn, nor after
        // the 20 s loop ends.
        Assert.InRange(potionAt, level.timeToSpawnMore, 20);
        Assert.Equal(new[] { Scenes.DeathObstacle, Scenes.BumpObstacle, Scenes.FireObstacle, Scenes.SpeedPotion, Scenes.Bonus }.ToHashSet(), kinds);
        Assert.Empty(Host.Errors);
    }

    [Fact] // A feather and a berry touching the bird fly to their HUD counters, which go up by one
    public void CollectedBonusesFlyToTheirCounters()
    {
        World.Start(1); World.PassIntro(); Press();
        var pc = World.Find<PlayerController>(); var sp = World.Find<Spawner>(); var gp = World.Find<GamePresenter>(); var menu = World.Find<GameMenu>();
        var feather = Object.Instantiate(sp.bonuses[0], pc.transform.position, Quaternion.identity).transform;
        var berry = Object.Instantiate(sp.bonuses[1], pc.transform.position, Quaternion.identity).transform;
        // Behind the bird, uncollected: one cycles its sprites pass after pass, one has no sprites.
        var idle = Object.Instantiate(sp.bonuses[0], pc.transform.position - new Vector3(3, 0, 0), Quaternion.identity).GetComponent<bonusEffect>();
        Object.Instantiate(sp.bonuses[1], pc.transform.position - new Vector3(3, 0, 0), Quaternion.identity).GetComponent<bonusEffect>().sprites = new Sprite[0];
        // The counters' RectTransform positions are in screen pixels, so they are converted to
        // world space before being compared with the bonuses.
        Vector2 Counter(Text t) => Camera.main.ScreenToWorldPoint(t.GetComponent<RectTransform>().position);
        float d0 = Vector2.Distance(feather.position, Counter(menu.featherText));
        World.Run(0.4f);
        // After 0.4 s both bonuses are within a third of the feather's starting distance, yet the
        // counts stay at zero until they arrive.
        Assert.InRange(Vector2.Distance(feather.position, Counter(menu.featherText)), 0f, d0 / 3);
        Assert.InRange(Vector2.Distance(berry.position, Counter(menu.berriesText)), 0f, d0 / 3);
        Assert.Equal((0, 0), (gp.feathers, gp.berries));
        World.Run(0.2f);
        // 0.6 s after the touch, both counts and both texts have gone up by one.
        Assert.Equal((1, 1, "1", "1"), (gp.feathers, gp.berries, menu.featherText.text, menu.berriesText.text));
        World.Run(0.5f);
        Assert.True(feather == null && berry == null);
        // Reads MonoBehaviour's private routines field by reflection to count the idle feather's
        // running coroutines.
        var routines = (ICollection)typeof(MonoBehaviour).GetField("routines", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(idle);
        Assert.Single(routines); // over five passes, still one animation coroutine
        Assert.Empty(Host.Errors);
    }

    [Fact] // Three fire bonuses trail in a row above the bird, then fly to the berry counter; two just vanish
    public void FireBerriesTrailThenCountOrVanish()
    {
        World.Start(1); World.PassIntro(); Press();
        var pc = World.Find<PlayerController>(); var sp = World.Find<Spawner>(); var gp = World.Find<GamePresenter>();
        var fb = pc.GetComponent<FireBerries>();
        for (int i = 0; i < 3; i++) Object.Instantiate(sp.bonuses[2], pc.transform.position, Quaternion.identity);
        World.Run(0.3f);
        // The expected slots relative to the bird: one padding to each side and one in the middle,
        // all at height offsetY.
        var row = new[] { -fb.padding, 0, fb.padding }.Select(x => new Vector3(x, fb.offsetY, 0)).ToList();
        Assert.Equal(row, fb.berriesPosition);
        // Each berry, in list order, sits in its slot to within 1e-3.
        Assert.All(fb.fireBerries.Select((b, i) => b.transform.position - pc.transform.position - row[i]), d => Assert.True(d.magnitude < 1e-3f));
        Assert.Equal(3, fb.fireBerries.Count);
        // With 0.1 s still to go before timeToCheck has passed since the berries were placed,
        // nothing is counted yet; 0.8 s later all three have been counted.
        World.Run(fb.timeToCheck - 0.4f);
        Assert.Equal(0, gp.berries);
        World.Run(0.8f);
        Assert.Equal((3, "3"), (gp.berries, World.Find<GameMenu>().berriesText.text));
        for (int i = 0; i < 2; i++) Object.Instantiate(sp.bonuses[2], pc.transform.position, Quaternion.identity);
        World.Run(0.1f);
        var two = fb.fireBerries.ToList(); Assert.Equal(2, two.Count);
        // With only two berries, by timeToCheck + 0.7 s both are destroyed, the count stays at 3
        // and the list is empty.
        World.Run(fb.timeToCheck + 0.6f);
        Assert.True(two.All(b => b == null)); Assert.Equal(3, gp.berries); Assert.Empty(fb.fireBerries);
        Assert.Empty(Host.Errors);
    }
}

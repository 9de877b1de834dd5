/*
 * Checks the game's jobs, one test each, on a fresh Game scene. xUnit makes a new JobTests for
 * every test, and the field initializer's GameScene.Load clears the objects and coroutines left by
 * the previous test. Statics outside the scene, such as Item.pifuid and Billing.paid, carry over,
 * so tests reset them after use and run one at a time. Time.Frame takes real seconds times
 * Time.timeScale, which a loaded round has at 2, so game time runs at double the seconds passed
 * below.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

// The engine stand-in keeps one world, as Unity does: tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>One test a job of JOBS.md, each from the Game scene as GameScene.Load joins it, then the branches they rest on.</summary>
public class JobTests
{
    private readonly Player player = GameScene.Load();
    private GameObject ball => player.gameObject;
    private Transform tower => player.Cylinder.transform;

    private void Collide(Collider segment) => ball.SendMessage("OnCollisionEnter", new Collision(segment));
    private void CollideBlue(Transform ring) => Collide(ring.GetChild(Program.Blue(ring)[0]).GetComponent<Collider>());
    private void FallThrough(Transform ring) => ball.SendMessage("OnTriggerEnter", ring.GetChild(Program.Hidden(ring)[0]).GetComponent<Collider>());
    private bool BallIsTrigger => ball.GetComponent<Collider>().isTrigger;

    [Fact]
    public void StartRound()
    {
        // Set before Load so that Start reads it, then put back to 0 for the other tests.
        Item.pifuid = 6;
        Player started = GameScene.Load();
        Item.pifuid = 0;
        Assert.Equal(2, Time.timeScale);
        Assert.Equal(new Color(219 / 255f, 58 / 255f, 58 / 255f, 1), started.GetComponent<MeshRenderer>().material.color);
        Transform newTower = started.Cylinder.transform;
        List<int> gap = Program.Hidden(newTower.GetChild(0));
        Assert.InRange(gap[0], 1, 9);
        Assert.Equal(new[] { gap[0], gap[0] + 1 }, gap);
        Assert.All(gap, i => Assert.True(newTower.GetChild(0).GetChild(i).GetComponent<MeshCollider>() is { isTrigger: true, convex: true }));
        Assert.Equal(8, newTower.childCount);
        for (int ring = 1; ring < 8; ring++)
        {
            // Rings 1 to 7 sit 3 apart, from ring 1 at -3 down to ring 7 at -21. Each has 9 hidden
            // segments starting at the stage's gap index, and 2 blue ones.
            Assert.Equal(-3 * ring, newTower.GetChild(ring).position.y);
            Assert.Equal(gap[0], Program.Hidden(newTower.GetChild(ring))[0]);
            Assert.Equal(9, Program.Hidden(newTower.GetChild(ring)).Count);
            Assert.Equal(2, Program.Blue(newTower.GetChild(ring)).Count);
        }
    }

    [Fact]
    public void MouseDragTurnsTower()
    {
        float ringAngle = player.stage.transform.localEulerAngles.y;
        Program.Drag(3);
        Assert.Equal(-3, tower.localEulerAngles.y);
        Assert.Equal(ringAngle - 3, player.stage.transform.localEulerAngles.y);
    }

    [Fact]
    public void TouchMoveTurnsTower()
    {
        Input.touches = new[] { new Touch { phase = TouchPhase.Moved, deltaPosition = new Vector2(5, 0) } };
        Time.Frame(0.02f);
        Input.touches = new Touch[0];
        // A touch move of 5 turns the tower by +3, the opposite sense to the mouse, where a move
        // of 3 gives -3.
        Assert.Equal(3, tower.localEulerAngles.y);
    }

    [Fact]
    public void BounceOnSegment()
    {
        Transform stage = tower.GetChild(0);
        // The expected bounce is upward force * 0.02; with force 300 that is (0, 6, 0).
        Vector3 bounce = Vector3.up * (player.force * 0.02f);
        player._rigidbody.velocity = new Vector3(1, -10, 0);
        Collide(Program.Solid(stage));
        Assert.True(player.collisionAudio.isPlaying);
        // The bounce plays the sound and adds one child to the stage. It also replaces the whole
        // velocity, dropping the sideways 1 and the downward -10.
        Assert.Equal(37, stage.childCount);
        Assert.Equal(bounce, player._rigidbody.velocity);
        player._rigidbody.velocity = Vector3.zero;
        Collide(Program.Solid(stage));
        // With no OnCollisionExit since the last contact, nothing bounces.
        Assert.Equal(Vector3.zero, player._rigidbody.velocity);
        ball.SendMessage("OnCollisionExit", (Collision)null);
        Collide(Program.Solid(stage));
        Assert.Equal(bounce, player._rigidbody.velocity);
        Time.Frame(0.02f);
        // One frame brings the camera down from its start height of 4, but by less than one unit.
        Assert.InRange(Camera.main.transform.position.y, 3, 3.99f);
    }

    [Fact]
    public void BounceBranches()
    {
        Collider segment = Program.Solid(tower.GetChild(1));
        // A contact with a disabled segment collider sends the ball down at 5 and leaves it solid.
        segment.enabled = false;
        Collide(segment);
        Assert.Equal(new Vector3(0, -5, 0), player._rigidbody.velocity);
        Assert.False(BallIsTrigger);

        ball.SendMessage("OnCollisionExit", (Collision)null);
        // 1.1 s real is 2.2 s of game time. After it, a contact makes the ball a trigger, and 0.55
        // s more (1.1 s of game time) ends that.
        Time.Frame(1.1f);
        Collide(Program.Solid(tower.GetChild(1)));
        Assert.True(BallIsTrigger);
        Time.Frame(0.55f);
        Assert.False(BallIsTrigger);
    }

    [Fact]
    public void FallThroughGap()
    {
        Transform stage = tower.GetChild(0);
        FallThrough(stage);
        Assert.Equal("1", player.TotalScoreText.text);
        // A scored ring is retagged from "Quan" to "Null", and one ring is added, taking the tower
        // from 8 to 9 children.
        Assert.Equal("Null", stage.tag);
        Assert.Equal(9, tower.childCount);
        for (int i = 0; i < 36; i++)
        {
            Transform segment = stage.GetChild(i);
            Assert.False(segment.GetComponent<Collider>().enabled);
            // Every segment flies away from the ball at speed 15, along the ball-to-segment
            // direction.
            Assert.Equal((segment.position - ball.transform.position).normalized * 15f, segment.GetComponent<Rigidbody>().velocity);
        }
        // 0.45 s real is 0.9 s of game time, and the ring still shows; 0.1 s more reaches 1.1 s
        // and hides it.
        Time.Frame(0.45f);
        Assert.True(stage.gameObject.activeSelf);
        Time.Frame(0.1f);
        Assert.False(stage.gameObject.activeSelf);

        FallThrough(tower.GetChild(1));
        Assert.Equal("2", player.TotalScoreText.text);
    }

    [Fact]
    public void ScoredRingScoresOnce()
    {
        Transform stage = tower.GetChild(0);
        FallThrough(stage);
        // Staying in the scored ring's gap adds neither a ring nor a point.
        ball.SendMessage("OnTriggerStay", stage.GetChild(Program.Hidden(stage)[0]).GetComponent<Collider>());
        Assert.Equal(9, tower.childCount);
        FallThrough(tower.GetChild(1));
        Assert.Equal("2", player.TotalScoreText.text);
    }

    [Fact]
    public void RingsKeepComing()
    {
        Collide(Program.Solid(tower.GetChild(0)));
        ball.transform.position = new Vector3(0, tower.GetChild(7).position.y - 1, -1);
        Time.Frame(0.02f);
        Assert.Equal(11, tower.childCount);
        // Three rings are added as children 8 to 10, the last at -3 * 10 = -30.
        Assert.Equal(-30, tower.GetChild(10).position.y);
    }

    [Fact]
    public void DieOnBlue()
    {
        Transform ring = tower.GetChild(1);
        ball.GetComponent<Collider>().isTrigger = true;
        CollideBlue(ring);
        Assert.False(player.Panel.activeSelf);
        Assert.Equal(2, Time.timeScale);

        ball.GetComponent<Collider>().isTrigger = false;
        CollideBlue(ring);
        Assert.True(player.Panel.activeSelf);
        Assert.Equal(0, Time.timeScale);
    }

    [Fact]
    public void ReviveUnpaidStaysPaused()
    {
        CollideBlue(tower.GetChild(1));
        player.fuhuo_Btn.onClick.Invoke();
        Assert.True(player.Panel.activeSelf);
        Assert.Equal(0, Time.timeScale);
    }

    [Fact]
    public void RevivePaid()
    {
        Vector3 deathSpot = ball.transform.position;
        CollideBlue(tower.GetChild(1));
        // Set only for this click and reset at once, so the other tests see an unpaid answer.
        Billing.paid = true;
        player.fuhuo_Btn.onClick.Invoke();
        Billing.paid = false;
        Assert.Equal(deathSpot + new Vector3(0, 2, 0), ball.transform.position);
        Assert.False(player.Panel.activeSelf);
        Assert.Equal(2, Time.timeScale);
        Assert.True(BallIsTrigger);
        // 0.9 s real is 1.8 s of game time, and the ball is still a trigger; 0.2 s more reaches
        // 2.2 s and ends it.
        Time.Frame(0.9f);
        Assert.True(BallIsTrigger);
        Time.Frame(0.2f);
        Assert.False(BallIsTrigger);
    }

    [Fact]
    public void Retry()
    {
        Begin.yincang = true;
        player.chongshi_Btn.onClick.Invoke();
        Assert.Equal("Begin", SceneManager.loadedScene);
        Assert.False(Begin.yincang);
    }

    [Fact]
    public void RampageAtThirtyPoints()
    {
        // Each fall adds a ring below, so GetChild(ring) stays in range, and 30 falls score 30.
        for (int ring = 0; ring < 30; ring++)
            FallThrough(tower.GetChild(ring));
        Input.Press(0);
        Time.Frame(0.05f);
        Assert.True(BallIsTrigger);
        Assert.Equal(new Vector3(0, -5, 0), player._rigidbody.velocity);
        // With the button still held, a 0.1 s frame ends the trigger; a fresh press turns it on
        // again.
        Time.Frame(0.1f);
        Assert.False(BallIsTrigger);
        Input.Release(0);
        Time.Frame(0.05f);
        Input.Press(0);
        Time.Frame(0.05f);
        Input.Release(0);
        Assert.True(BallIsTrigger);
        Time.Frame(0.05f);

        Input.Press(0);
        Time.Frame(0.05f);
        // Falling through a ring while the button is held, then releasing it, leaves the ball
        // solid.
        FallThrough(tower.GetChild(30));
        Input.Release(0);
        Time.Frame(0.05f);
        Assert.False(BallIsTrigger);
    }

    [Fact]
    public void SphereTrackerFindsBallByName()
    {
        GameObject camera = Camera.main.gameObject;
        Assert.Null(Record.Exception(() => camera.SendMessage("Start")));
        ball.name = "Ball";
        // SendMessage invokes with DoNotWrapExceptions, so the NullReferenceException arrives
        // unwrapped once no object is named "Sphere".
        Assert.Throws<NullReferenceException>(() => camera.SendMessage("Start"));
    }
}

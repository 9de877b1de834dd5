/*
 * Plays one scripted round on the Game scene and prints what each step leaves. Main sends the
 * messages, input and contacts the engine would, and Time.Frame advances time, runs Update and
 * resumes due coroutines. The helpers, shared with the tests, pick a ring's segments by index 0 to
 * 35: Hidden gives the gap, Blue the blue ones, and Solid the first that is neither, which throws
 * if a ring has none.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Does Unity's part as host: loads the Game scene and plays one round through jobs 1-9 of
/// JOBS.md with the input and contacts Unity's input and physics would deliver.
/// </summary>
public static class Program
{
    public static void Main()
    {
        Player player = GameScene.Load();
        GameObject ball = player.gameObject;
        Transform tower = player.Cylinder.transform;
        Transform stage = tower.GetChild(0);
        // Child 0 is the stage ring, so childCount - 1 counts the rings below it.
        Console.WriteLine($"1 start: time scale {Time.timeScale}, ball colour {ball.GetComponent<MeshRenderer>().material.color}, "
            + $"stage gap at children {string.Join(" ", Hidden(stage))}, {tower.childCount - 1} rings at y "
            + string.Join(" ", Enumerable.Range(1, tower.childCount - 1).Select(i => tower.GetChild(i).position.y)));

        float ringAngle = player.stage.transform.localEulerAngles.y;
        Drag(4);
        Console.WriteLine($"2 mouse drag 4: tower angle {tower.localEulerAngles.y}, current ring angle {ringAngle} -> {player.stage.transform.localEulerAngles.y}");

        Input.touches = new[] { new Touch { phase = TouchPhase.Moved, deltaPosition = new Vector2(10, 0) } };
        Time.Frame(0.02f);
        // Time.Frame clears only presses and releases, so touches are emptied by hand; otherwise
        // they would act again every frame.
        Input.touches = new Touch[0];
        Console.WriteLine($"3 touch move 10: tower angle {tower.localEulerAngles.y}");

        player._rigidbody.velocity = new Vector3(0, -4, 0);
        ball.SendMessage("OnCollisionEnter", new Collision(Solid(stage)));
        // BounceOnSegment shows that a second contact bounces only after an exit, so the exit is
        // sent at once.
        ball.SendMessage("OnCollisionExit", (Collision)null);
        Console.WriteLine($"4 bounce on stage: sound {player.collisionAudio.isPlaying}, velocity {player._rigidbody.velocity}, stars on stage {stage.childCount - 36}");
        for (int frame = 0; frame < 5; frame++)
        {
            Time.Frame(0.05f);
            Console.WriteLine($"  frame: camera y {Camera.main.transform.position.y}");
        }

        for (int ring = 0; ring < 2; ring++)
        {
            // FallThroughGap falls through child 0 and then child 1, scoring each, so the same
            // order is used here.
            Transform falling = tower.GetChild(ring);
            ball.SendMessage("OnTriggerEnter", falling.GetChild(Hidden(falling)[0]).GetComponent<Collider>());
            int broken = Segments(falling, s => s.GetComponent<Rigidbody>() != null && !s.GetComponent<Collider>().enabled).Count;
            Console.WriteLine($"5 fall through ring {ring}: score text {player.TotalScoreText.text}, tag {falling.tag}, segments broken {broken}, {tower.childCount - 1} rings");
        }
        // At time scale 2, eleven 0.05 s frames add 11 * 0.1 = 1.1 s of game time, the point at
        // which FallThroughGap expects a passed ring hidden.
        for (int frame = 0; frame < 11; frame++)
            Time.Frame(0.05f);
        Console.WriteLine($"  1.1 s later: ring 0 shown {stage.gameObject.activeSelf}, ring 1 shown {tower.GetChild(1).gameObject.activeSelf}");

        int rings = tower.childCount;
        ball.transform.position = new Vector3(0, tower.GetChild(rings - 1).position.y - 1, -1);
        Time.Frame(0.02f);
        Console.WriteLine($"6 ball at y {ball.transform.position.y}: rings {rings - 1} -> {tower.childCount - 1}");

        Transform lowest = tower.GetChild(tower.childCount - 1);
        ball.SendMessage("OnCollisionEnter", new Collision(lowest.GetChild(Blue(lowest)[0]).GetComponent<Collider>()));
        Console.WriteLine($"7 blue hit: panel shown {player.Panel.activeSelf}, time scale {Time.timeScale}");

        // Billing.paid is left false, and ReviveUnpaidStaysPaused expects the panel to stay up and
        // the time scale to stay 0.
        player.fuhuo_Btn.onClick.Invoke();
        Console.WriteLine($"8 revive clicked, billing unpaid: panel shown {player.Panel.activeSelf}, time scale {Time.timeScale}");

        player.chongshi_Btn.onClick.Invoke();
        Console.WriteLine($"9 retry clicked: scene {SceneManager.loadedScene}, Begin.yincang {Begin.yincang}");
    }

    /// <summary>A frame with button 0 held and the mouse moved, then a frame with it released.</summary>
    public static void Drag(float mouseX)
    {
        // Time.Frame runs Update and then clears presses and releases, so the first frame sees the
        // button down and moving, and the second sees only the release.
        Input.Press(0);
        Input.axes["Mouse X"] = mouseX;
        Time.Frame(0.02f);
        Input.Release(0);
        Input.axes.Clear();
        Time.Frame(0.02f);
    }

    /// <summary>The indices of a ring's segments that match.</summary>
    public static List<int> Segments(Transform ring, Func<Transform, bool> match) =>
        Enumerable.Range(0, 36).Where(i => match(ring.GetChild(i))).ToList();

    /// <summary>
    /// Children after index 35, such as the one a bounce adds to a ring, are never checked.
    /// </summary>
    public static List<int> Hidden(Transform ring) => Segments(ring, s => !s.GetComponent<MeshRenderer>().enabled);
    public static List<int> Blue(Transform ring) => Segments(ring, s => s.GetComponent<MeshRenderer>().material.color == Color.blue);

    /// <summary>A segment's collider that is neither the gap nor blue.</summary>
    public static Collider Solid(Transform ring) =>
        ring.GetChild(Segments(ring, s => s.GetComponent<MeshRenderer>().enabled && s.GetComponent<MeshRenderer>().material.color != Color.blue)[0]).GetComponent<Collider>();
}

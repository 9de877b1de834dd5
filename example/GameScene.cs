/*
 * Builds the Game scene in code and returns the ball's Player. Loading the scene first drops every
 * earlier object and coroutine. Then the camera, ball, tower and two rings are made, and the
 * Player's fields are joined by hand. Awake and Start are sent only once all of them exist.
 */
using System;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// The Game scene as Unity loads it: its objects built in code with blank art, the scripts'
/// fields joined, then Awake and Start sent.
/// </summary>
public static class GameScene
{
    public static Player Load()
    {
        SceneManager.LoadScene("Game");
        GameObject cylinder = new GameObject("Cylinder");
        // Camera.main finds the camera by this tag.
        GameObject camera = new GameObject("Main Camera") { tag = "MainCamera" };
        camera.transform.position = new Vector3(0, 4, -6);
        camera.AddComponent<Camera>();
        camera.AddComponent<SphereTracker>();

        // SphereTracker's Start finds the ball by the name "Sphere", as
        // SphereTrackerFindsBallByName shows, and doPay's answer also goes to the object of that
        // name.
        GameObject ball = new GameObject("Sphere");
        ball.transform.position = new Vector3(0, 1, -1);
        ball.AddComponent<Collider>();
        ball.AddComponent<MeshRenderer>();
        Player player = ball.AddComponent<Player>();
        player._rigidbody = ball.AddComponent<Rigidbody>();
        player.collisionAudio = ball.AddComponent<AudioSource>();
        player.force = 300;
        player.Sphere = ball;
        player.playerTransform = camera.transform;
        player.Cylinder = cylinder;
        // The stage becomes the tower's child 0; Scale has no parent, so it is not among the
        // tower's children.
        player.stage = Ring("stage", cylinder.transform);
        player.Scale = Ring("Scale", null);
        player.iiimage = new GameObject("iiimage");
        player.Panel = new GameObject("Panel");
        player.Panel.SetActive(false);
        player.TotalScoreText = new GameObject("TotalScoreText").AddComponent<Text>();
        player.fuhuo_Btn = new GameObject("fuhuo_Btn").AddComponent<Button>();
        player.chongshi_Btn = new GameObject("chongshi_Btn").AddComponent<Button>();
        player.start_btn = new GameObject("start_btn").AddComponent<Button>();

        ball.SendMessage("Awake");
        ball.SendMessage("Start");
        camera.SendMessage("Start");
        return player;
    }

    /// <summary>A ring of 36 segments around the tower's axis.</summary>
    private static GameObject Ring(string name, Transform parent)
    {
        GameObject ring = new GameObject(name) { tag = "Quan" };
        ring.transform.parent = parent;
        for (int i = 0; i < 36; i++)
        {
            GameObject segment = new GameObject("segment" + i);
            segment.AddComponent<MeshCollider>();
            segment.AddComponent<MeshRenderer>();
            // Segment i lies on the unit circle at i * 10 degrees, so i = 9 gives about (0, 0, 1).
            segment.transform.position = new Vector3(MathF.Cos(i * MathF.PI / 18), 0, MathF.Sin(i * MathF.PI / 18));
            segment.transform.parent = ring.transform;
        }
        return ring;
    }
}

using System;
using System.IO;
using System.Linq;
using System.Reflection;
using InControl;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

// The engine stand-in is static, so the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Starts the host's scenes on a fresh engine, runs frames and reads the objects.
/// </summary>
public static class Game
{
    public static void Start(int players = 2, string scene = "SceneManager")
    {
        Console.SetError(TextWriter.Null);
        EngineLoop.Reset();
        Scenes.Start(players);
        if (scene != Scenes.MAIN_MENU)
        {
            SceneManager.LoadScene(scene);
            Run(0);
        }
    }

    /// <summary>
    /// At least one frame.
    /// </summary>
    public static void Run(float seconds)
    {
        for (int i = 0; i < Math.Max(1, Math.Round(seconds / EngineLoop.FRAME_TIME)); i++)
        {
            EngineLoop.RunFrame();
        }
    }

    public static T Get<T>(string name) => GameObject.Find(name).GetComponent<T>();

    public static InputDevice Pad(int player) => InputManager.Devices[player - 1];

    public static void Put(string name, float x, float z) => GameObject.Find(name).transform.position = new Vector3(x, 0, z);

    public static object Field(object target, string name) =>
        target.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(target);

    public static AudioSource Playing(string clip) => EngineLoop.Objects.Select(o => o.GetComponent<AudioSource>())
        .FirstOrDefault(s => s && s.isPlaying && s.clip && s.clip.name == clip);

    public static object Anim(string player, string parameter) =>
        Get<Animator>(player).parameters.TryGetValue(parameter, out object value) ? value : null;
}

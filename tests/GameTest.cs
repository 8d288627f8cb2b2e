/*
 * Base class for the xUnit test classes. Its constructor calls Restart, which resets the engine,
 * manager and store statics and points the save path at a folder owned by this instance. Data
 * saved within one test therefore survives Restart but does not reach other tests. The static
 * helpers advance frames, open the menu or a level, find components, capture console lines and
 * compare values within a tolerance.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.SceneManagement;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Each test starts a new run of the game on a save folder of its own.</summary>
public abstract class GameTest {
    /// <summary>
    /// xUnit builds a new instance for each test, so the Guid gives every test a fresh, empty save
    /// folder.
    /// </summary>
    protected readonly string saveFolder = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString());

    protected GameTest() {
        Restart();
    }

    /// <summary>Quits and starts the game again on the same save folder.</summary>
    protected void Restart() {
        Engine.Reset();
        ManagerHolder.spawned = false;
        PurchaseManager.m_StoreController = null;
        FakeStore.pays = false;
        Application.isEditor = true;
        Application.platform = RuntimePlatform.LinuxEditor;
        Application.persistentDataPath = saveFolder;
        Scenes.Register();
    }

    protected static void Frames(int count, float seconds = 1f / 60) {
        for (int i = 0; i < count; i++) Engine.Frame(seconds);
    }

    protected static void StartMenu() {
        SceneManager.LoadScene("Main Menu");
        Frames(1);
    }

    protected static void StartLevel() {
        StartMenu();
        Scenes.playButton.Play();
        Frames(2);
    }

    protected static T Find<T>() {
        return GameObject.all.Where(g => g.inScene).SelectMany(g => g.components).OfType<T>().FirstOrDefault();
    }

    /// <summary>
    /// Console.Out is put back in finally even if the action throws. Empty entries are dropped, so
    /// a trailing newline adds no blank line.
    /// </summary>
    protected static List<string> Logs(Action action) {
        TextWriter console = Console.Out;
        var output = new StringWriter();
        Console.SetOut(output);
        try {
            action();
        } finally {
            Console.SetOut(console);
        }
        return output.ToString().Split('\n', StringSplitOptions.RemoveEmptyEntries).ToList();
    }

    protected static void Near(Vector3 expected, Vector3 actual, float tolerance = 0.01f) {
        Assert.True((expected - actual).magnitude < tolerance, "expected " + expected + ", got " + actual);
    }

    protected static void Near(float expected, float actual, float tolerance = 0.01f) {
        Assert.InRange(actual, expected - tolerance, expected + tolerance);
    }
}

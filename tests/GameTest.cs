using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Reflection.Emit;
using Alrenix.ComboPool.Ads;
using DailyChallenges;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test runs the game as a new process would: its own save folder, nothing bought, ads watched
/// through, and DailyChallengeManager's static state made anew: its fields cleared and its static
/// initializer run again (NewProcess). Dispose quits the game, which unloads every object.
/// </summary>
public abstract class GameTest : IDisposable
{
    protected readonly string saveFolder = Directory.CreateTempSubdirectory("game-test").FullName;
    protected MainScene scene;

    protected GameTest()
    {
        Environment.SetEnvironmentVariable("PERSISTENT_DATA_PATH", saveFolder);
        NewProcess("TimelyChallenges,PrestigeMode");
        Ad.Instance.rewardAdAvailable = Ad.Instance.rewardAdWatched = true;
        Ad.Instance.interstitialsShown = 0;
        VoodooSauce.SetPremiumForTests(false);
    }

    /// <summary>
    /// A process start: the cohorts, and the daily challenges' static state as the static
    /// initializer leaves it.
    /// </summary>
    protected static void NewProcess(string cohorts)
    {
        Environment.SetEnvironmentVariable("VOODOO_COHORTS", cohorts);
        foreach (FieldInfo field in typeof(DailyChallengeManager).GetFields(BindingFlags.Static | BindingFlags.NonPublic).Where(f => !f.IsLiteral))
        {
            field.SetValue(null, null);
        }
        // TypeInitializer.Invoke does not run an initializer twice; a call from emitted code does.
        var rerun = new DynamicMethod("RerunTypeInitializer", null, Type.EmptyTypes, typeof(DailyChallengeManager).Module, true);
        ILGenerator il = rerun.GetILGenerator();
        il.Emit(OpCodes.Call, typeof(DailyChallengeManager).TypeInitializer);
        il.Emit(OpCodes.Ret);
        rerun.Invoke(null, null);
    }

    /// <summary>
    /// The Main scene, awake; change sets the scene's own values before any Awake.
    /// </summary>
    protected MainScene LoadMain(Action<MainScene> change = null)
    {
        scene = new MainScene();
        Engine.LoadScene("Main", () =>
        {
            scene.Build();
            change?.Invoke(scene);
        });
        return scene;
    }

    /// <summary>
    /// LoadMain, then the frames in which Start and the daily challenges' start run.
    /// </summary>
    protected MainScene StartMain(Action<MainScene> change = null)
    {
        LoadMain(change);
        Frames(2);
        return scene;
    }

    protected static void Frames(int count, float deltaTime = Program.FrameTime)
    {
        for (int i = 0; i < count; i++)
        {
            Engine.Frame(deltaTime);
        }
    }

    protected static void Seconds(float seconds) => Frames((int)Math.Ceiling(seconds / Program.FrameTime));

    protected static GameObject Find(string name)
    {
        return Resources.FindObjectsOfTypeAll(typeof(GameObject)).Cast<GameObject>().First(o => o.name == name && o.scene.name != null);
    }

    protected int ParkedCars() => scene.spots.Count(s => s.ParkedCar != null);

    public void Dispose()
    {
        Engine.Quit();
        JsonUtility.FromJsonOverwrite(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "Resources", "ChallengeData.json")), ChallengeData.Instance);
        Directory.Delete(saveFolder, true);
    }
}

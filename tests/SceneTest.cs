using System;
using System.IO;
using UnityEngine;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

// Each test starts from an empty engine, with its own save folder.
public abstract class SceneTest : IDisposable
{
    readonly string dir = Directory.CreateTempSubdirectory().FullName;
    protected SceneTest() { UnityHost.Reset(); Application.persistentDataPath = dir; }
    public void Dispose() { UnityHost.Reset(); Directory.Delete(dir, true); }

    protected static T Find<T>() where T : UnityEngine.Object => UnityEngine.Object.FindObjectOfType<T>();

    // The example's start: UILoginSample hosts and logs in.
    protected static Player Host(Action edit = null)
    {
        UnityHost.Load(() => { GameScene.Build(sample: true); edit?.Invoke(); });
        UnityHost.Frames(3);
        return VoxelUtils.ClientLocalPlayer();
    }
}

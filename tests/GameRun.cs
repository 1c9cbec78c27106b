using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;
using System.Runtime.Loader;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// One run of the game as the host starts it, on game time. The engine's and the game's state is
/// static, so each run is loaded afresh, as a new process would be: Fresh runs each phase of a
/// test in its own load context, all on one new PERSISTENT_DATA_PATH (a phase after the first is
/// a restart on the saved data).
/// </summary>
public sealed class GameRun : IDisposable
{
    private static readonly string[] isolated = { "UnityEngine", "Game", "Host", "Tests" };

    private sealed class NewProcess : AssemblyLoadContext
    {
        public NewProcess() : base(true) { }

        protected override Assembly Load(AssemblyName name)
        {
            return isolated.Contains(name.Name) ? LoadFromAssemblyPath(Path.Combine(AppContext.BaseDirectory, name.Name + ".dll")) : null;
        }
    }

    public static void Fresh(Type test, params string[] phases)
    {
        string dataPath = Path.Combine(Path.GetTempPath(), "moffun-test-" + Guid.NewGuid().ToString("N"));
        Environment.SetEnvironmentVariable("PERSISTENT_DATA_PATH", dataPath);
        try {
            foreach (string phase in phases) {
                NewProcess process = new NewProcess();
                try {
                    process.LoadFromAssemblyName(typeof(GameRun).Assembly.GetName()).GetType(test.FullName).GetMethod(phase, BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic).Invoke(null, null);
                } catch (TargetInvocationException e) {
                    ExceptionDispatchInfo.Capture(e.InnerException).Throw();
                } finally {
                    process.Unload();
                }
            }
        } finally {
            Environment.SetEnvironmentVariable("WEBCAM_IMAGE", null);
            Directory.Delete(dataPath, true);
        }
    }

    private readonly StringWriter output = new StringWriter();
    private readonly StringWriter errors = new StringWriter();
    private readonly TextWriter consoleOut = Console.Out, consoleError = Console.Error;
    public readonly GameHost host;

    public GameRun()
    {
        Console.SetOut(output);
        Console.SetError(errors);
        host = new GameHost(false, output);
        host.Start();
    }

    public string dataPath { get { return Application.persistentDataPath; } }
    public string Output { get { return output.ToString(); } }
    public string Errors { get { return errors.ToString(); } }
    public GameSceneManager Game { get { return Find<GameSceneManager>(); } }
    public string Screen() { return host.Screen(); }

    public T Find<T>() { return Engine.FindAll<T>().First(); }

    public void Run(params string[] commands)
    {
        foreach (string command in commands) {
            host.Execute(command);
        }
    }

    /// <summary>From a new start to the game screen of a moffun named タロウ.</summary>
    public void StartNamed()
    {
        Run("touch 320 568", "wait 2", "type GameSceneManager.nameInputField タロウ", "click GameSceneManager.OnClickNameInputOkButton", "wait 2");
    }

    /// <summary>Calls one of the game's own methods, whatever its visibility.</summary>
    public static object Call(object target, string method, params object[] args)
    {
        return target.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).Invoke(target, args);
    }

    public static object Get(object target, string field)
    {
        return target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).GetValue(target);
    }

    public void Dispose()
    {
        host.Quit();
        Console.SetOut(consoleOut);
        Console.SetError(consoleError);
    }
}

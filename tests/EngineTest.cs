using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using UnityEngine;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Each test starts on an empty engine with its own save folder and captured output.</summary>
public abstract class EngineTest : IDisposable
{
    protected readonly string SaveFolder = Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N"));
    readonly StringWriter output = new StringWriter();
    readonly TextWriter console = Console.Out;

    protected EngineTest()
    {
        Engine.Reset();
        WebRequest.DefaultWebProxy = new WebProxy("http://127.0.0.1:" + ClosedPort()); // nothing leaves the machine
        Engine.Run(2.1f); // an earlier test's static click delay (CommonButton.Delay) runs out
        Application.persistentDataPath = SaveFolder;
        Application.systemLanguage = SystemLanguage.English;
        Console.SetOut(output);
    }

    protected string Output { get { return output.ToString(); } }

    protected static int ClosedPort()
    {
        var listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        int port = ((IPEndPoint)listener.LocalEndpoint).Port;
        listener.Stop();
        return port;
    }

    protected static T Add<T>(string name = null) where T : Component
    {
        return new GameObject(name ?? typeof(T).Name).AddComponent<T>();
    }

    public virtual void Dispose()
    {
        Engine.Reset();
        Console.SetOut(console);
        if (Directory.Exists(SaveFolder)) Directory.Delete(SaveFolder, true);
    }
}

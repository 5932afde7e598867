using System;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each test starts from a clean engine with the host's scenes registered, and fails on any script error.
public abstract class SceneTest : IDisposable
{
	protected SceneTest()
	{
		EngineHost.Reset();
		EngineHost.Log = _ => { };
		Environment.SetEnvironmentVariable("GAME_API_URL", "http://127.0.0.1:1");
		Environment.SetEnvironmentVariable("GAME_MP_ADDRESS", "127.0.0.1:1");
		Scenes.Register();
	}

	public virtual void Dispose() { Assert.Empty(EngineHost.Errors); }

	protected static void Load(int level) { Application.LoadLevel(level); EngineHost.Frame(); EngineHost.RunSeconds(1); }
	protected static void Run(float seconds) { EngineHost.RunSeconds(seconds); }
	protected static GameObject Find(string path) { return EngineHost.Find(path); }
	protected static T Get<T>(string path) where T : Component { return Find(path).GetComponent<T>(); }
	protected static string Text(string path) { return Get<UILabel>(path).text; }
	protected static MenuScript Menu { get { return Get<MenuScript>("MenuScript"); } }

	// a tap as NGUI sends it, then a second of frames
	protected static void Tap(string path, string method, object arg = null)
	{
		if (arg == null) Find(path).SendMessage(method); else Find(path).SendMessage(method, arg);
		Run(1);
	}

	// frames until the condition holds, sleeping a little so that network replies can come in
	protected static void WaitFor(Func<bool> done, float seconds = 10)
	{
		DateTime end = DateTime.Now.AddSeconds(seconds);
		while (!done()) {
			Assert.True(DateTime.Now < end, "timed out");
			EngineHost.Frame();
			Thread.Sleep(2);
		}
	}

	protected static int FreePort()
	{
		var l = new TcpListener(IPAddress.Loopback, 0);
		l.Start();
		int port = ((IPEndPoint)l.LocalEndpoint).Port;
		l.Stop();
		return port;
	}
}

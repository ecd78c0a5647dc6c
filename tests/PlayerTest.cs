using System;
using System.IO;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each test starts a fresh engine with the player's scenes and its own save folder, and reads
// what the game prints.
public abstract class PlayerTest : IDisposable
{
	readonly StringWriter output = new StringWriter();
	readonly TextWriter console = Console.Out;
	protected readonly string saves = Path.Combine(Path.GetTempPath(), "stacking-game-" + Guid.NewGuid().ToString("N"));

	protected PlayerTest()
	{
		Environment.SetEnvironmentVariable("PERSISTENT_DATA_PATH", saves);
		Engine.Reset();
		Input.acceleration = Vector3.zero;
		Input.touches = new Touch[0];
		UnityEngine.Random.seed = 11;
		Console.SetOut(output);
		Scenes.Register();
	}

	public void Dispose()
	{
		Engine.Reset();
		Console.SetOut(console);
		if (Directory.Exists(saves)) Directory.Delete(saves, true);
	}

	protected string Log { get { return output.ToString(); } }
	protected static string Scene { get { return Application.loadedLevelName; } }
	protected static GameDataManager Data { get { return GameDataManager.current; } }
	protected static PlayerData Saved { get { return Data.GetPlayerData(); } }
	protected static GameStatus Status { get { return GameStatusManager.current.GetGameStatus(); } }

	protected static void Run(params string[] commands)
	{
		foreach (string command in commands) Player.Execute(command);
	}

	protected static GameObject Find(string name) { return Player.Find(name); }
	protected static string Text(string name) { return Find(name).GetComponent<UILabel>().text; }
	protected static string SpriteName(string name) { return Find(name).GetComponent<UISprite>().spriteName; }

	// Runs frames until the condition holds; false if it never does.
	protected static bool Until(Func<bool> condition, int maxFrames)
	{
		for (int i = 0; i < maxFrames; i++)
		{
			if (condition()) return true;
			Engine.Frame();
		}
		return condition();
	}

	// Enters a level as campaign select does, for a player who has reached it.
	protected static void PlayLevel(int level, Action<LevelData> tune = null)
	{
		Run("load Start");
		Saved.currentPlayingLevel = Saved.maxLevelPlayed = level;
		if (tune != null) tune(Data.GetLevelData(level));
		GameStatusManager.current.SetGameStatus(GameStatus.Replay);
		Run("load Game");
	}

	protected static GameObject Board { get { return GameObject.FindGameObjectWithTag("tag_Paddle"); } }

	// A creature let go at a point, as a throw point makes one.
	protected static ZonsterPhysicsNode Drop(GameObject prefab, float x, float y)
	{
		var go = (GameObject)Object.Instantiate(prefab, new Vector3(x, y, GameController.movingZPlane), Quaternion.identity);
		Engine.Frame();
		return go.GetComponent<ZonsterPhysicsNode>();
	}

	// A creature dropped onto the top of the board's stack.
	protected static ZonsterPhysicsNode Stack(float height)
	{
		Vector3 board = Board.transform.position;
		ZonsterPhysicsNode node = Drop(GameController.current.throwObjects[0], board.x, board.y + height);
		Assert.True(Until(() => node.touchedThePile, 120));
		return node;
	}

	// A local server standing in for the internet, reached through the proxy setting
	// (as HTTP_PROXY sets it); it answers every request.
	protected static IDisposable LocalInternet()
	{
		var listener = new System.Net.Sockets.TcpListener(System.Net.IPAddress.Loopback, 0);
		listener.Start();
		System.Net.IWebProxy proxy = System.Net.Http.HttpClient.DefaultProxy;
		System.Net.Http.HttpClient.DefaultProxy = new System.Net.WebProxy("http://127.0.0.1:" + ((System.Net.IPEndPoint)listener.LocalEndpoint).Port);
		System.Threading.Tasks.Task.Run(() =>
		{
			try
			{
				while (true)
					using (var client = listener.AcceptTcpClient())
					using (var stream = client.GetStream())
					{
						var reader = new StreamReader(stream);
						while (!string.IsNullOrEmpty(reader.ReadLine())) { }
						byte[] answer = System.Text.Encoding.ASCII.GetBytes("HTTP/1.1 200 OK\r\nContent-Length: 2\r\nConnection: close\r\n\r\nok");
						stream.Write(answer, 0, answer.Length);
					}
			}
			catch (Exception) { }
		});
		return new Closing(() => { listener.Stop(); System.Net.Http.HttpClient.DefaultProxy = proxy; });
	}

	class Closing : IDisposable
	{
		readonly Action close;
		public Closing(Action close) { this.close = close; }
		public void Dispose() { close(); }
	}

	// Tilts the board under the lowest falling creature, as a player does.
	protected static void Catch(int frames)
	{
		for (int i = 0; i < frames; i += 4)
		{
			float target = Board.transform.position.x, lowest = float.MaxValue;
			foreach (ZonsterPhysicsNode node in Object.FindObjectsOfType(typeof(ZonsterPhysicsNode)))
			{
				Vector3 p = node.transform.position;
				if (!node.touchedThePile && node.rigidbody.velocity.y < 0 && p.y < lowest) { lowest = p.y; target = p.x; }
			}
			Input.acceleration = new Vector3(Mathf.Clamp((target - Board.transform.position.x) / 150f, -1, 1), 0, 0);
			Player.Frames(4);
		}
		Input.acceleration = Vector3.zero;
	}
}

// Stand-in for the Unity engine (UnityEngine): only the members that the scripts call, behaving as Unity
// does where a job rests on it. There is no renderer: a texture is its size. Host, at the end, is the
// player's side that is not Unity API: it runs frames, sets their input and builds the levels.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Reflection;
using System.Text;
using System.Threading.Tasks;
using StbImageSharp;

namespace UnityEngine
{
	public class Object
	{
		public string name;
		/// <summary>
		/// This is only a null check; Unity's bool conversion is also false for a destroyed object.
		/// </summary>
		public static implicit operator bool(Object o) => o != null;
		public static Object FindObjectOfType(Type type) => Host.Components().FirstOrDefault(type.IsInstanceOfType);
		/// <summary>
		/// The cast to GameObject makes this throw when given a component, whereas Unity keeps that
		/// component's whole object.
		/// </summary>
		public static void DontDestroyOnLoad(Object target) => ((GameObject)target).kept = true;
	}

	public class GameObject : Object
	{
		internal List<Component> components = new List<Component>();
		internal bool kept;
		public Transform transform;
		public GameObject(string name)
		{
			this.name = name;
			transform = AddComponent<Transform>();
			Host.objects.Add(this);
		}
		public T AddComponent<T>() where T : Component, new()
		{
			T component = new T { gameObject = this, name = name };
			components.Add(component);
			return component;
		}
		public T GetComponent<T>() where T : Component => components.OfType<T>().FirstOrDefault();
		public GUITexture guiTexture => GetComponent<GUITexture>();
		public Renderer renderer => GetComponent<Renderer>();
		/// <summary>
		/// The method is called on each component that has it and silently does nothing when none
		/// does, while Unity by default reports an error for a message with no receiver.
		/// </summary>
		public void SendMessage(string methodName) => components.ToList().ForEach(c => Host.Call(c, methodName));
	}

	public class Component : Object
	{
		public GameObject gameObject;
		public Transform transform => gameObject.transform;
		public GUITexture guiTexture => gameObject.guiTexture;
		public Renderer renderer => gameObject.renderer;
		public T GetComponent<T>() where T : Component => gameObject.GetComponent<T>();
	}

	public class Behaviour : Component
	{
		public bool enabled = true;
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool awoken, started;
		internal List<IEnumerator> routines = new List<IEnumerator>();
		// Runs to the first yield at once, as Unity does; the frames resume it.
		public void StartCoroutine(IEnumerator routine)
		{
			if (routine.MoveNext())
				routines.Add(routine);
		}
	}

	public enum Space { World, Self }

	public class Transform : Component
	{
		public Vector3 position, eulerAngles;
		public void Translate(Vector3 translation) => position += translation;
		/// <summary>
		/// The angles are simply added to the Euler angles and relativeTo is ignored, while Unity
		/// rotates through a quaternion in the given space.
		/// </summary>
		public void Rotate(float xAngle, float yAngle, float zAngle, Space relativeTo = Space.Self) => eulerAngles += new Vector3(xAngle, yAngle, zAngle);
	}

	public struct Vector2
	{
		public float x, y;
		public static Vector2 zero => new Vector2(0, 0);
		public Vector2(float x, float y) { this.x = x; this.y = y; }
		public override string ToString() => $"({x:F1}, {y:F1})";
	}

	public struct Vector3
	{
		public float x, y, z;
		public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
		public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
		public override string ToString() => $"({x}, {y}, {z})";
	}

	public struct Rect
	{
		public float x, y, width, height;
		public Rect(float x, float y, float width, float height) { this.x = x; this.y = y; this.width = width; this.height = height; }
	}

	public class Texture
	{
		public int width, height;
	}

	public class Texture2D : Texture
	{
		public Texture2D(int width, int height) { this.width = width; this.height = height; }
	}

	public class GUITexture : Behaviour
	{
		public Texture texture;
		public Rect pixelInset;
		// The screen rectangle is the transform's position in screen units plus the pixel inset.
		public bool HitTest(Vector2 screenPosition)
		{
			float x = transform.position.x * Screen.width + pixelInset.x, y = transform.position.y * Screen.height + pixelInset.y;
			return screenPosition.x >= x && screenPosition.x < x + pixelInset.width && screenPosition.y >= y && screenPosition.y < y + pixelInset.height;
		}
	}

	public class Material
	{
		public Texture mainTexture;
	}

	public class Renderer : Component
	{
		public bool enabled = true;
		public Material material = new Material();
	}

	public enum TouchPhase { Began, Stationary }

	public struct Touch
	{
		public Vector2 position;
		public TouchPhase phase;
	}

	public enum KeyCode { Escape }

	public static class Input
	{
		public static Touch[] touches = new Touch[0];
		public static Vector3 acceleration;
		public static List<KeyCode> keysDown = new List<KeyCode>();
		public static int touchCount => touches.Length;
		public static bool GetKeyDown(KeyCode key) => keysDown.Contains(key);
	}

	public static class Time
	{
		/// <summary>
		/// deltaTime is writable and fixed here, while Unity's is read-only and measured each
		/// frame.
		/// </summary>
		public static float deltaTime = 0.02f;
	}

	public static class Debug
	{
		public static void Log(object message) => Console.WriteLine(message);
	}

	public static class Screen
	{
		public static int width = 800, height = 480;
	}

	public static class Random
	{
		static System.Random random = new System.Random();
		public static int Range(int min, int max) => random.Next(min, max);
	}

	public static class SystemInfo
	{
		public static string deviceUniqueIdentifier => Environment.MachineName;
	}

	public static class PlayerPrefs
	{
		/// <summary>
		/// The prefs are kept in memory only, whereas Unity's PlayerPrefs persist between runs.
		/// </summary>
		internal static Dictionary<string, string> prefs = new Dictionary<string, string>();
		public static string GetString(string key) => prefs.GetValueOrDefault(key, "");
		public static void SetString(string key, string value) => prefs[key] = value;
	}

	public enum RuntimePlatform { OSXPlayer, WindowsPlayer, IPhonePlayer, Android, LinuxPlayer }

	public static class Application
	{
		/// <summary>
		/// platform is settable here so tests can act as a phone; Unity's is read-only.
		/// </summary>
		public static RuntimePlatform platform = RuntimePlatform.LinuxPlayer;
		public static void LoadLevel(string name) => Host.levelToLoad = name;
		public static void LoadLevel(int index) => Host.levelToLoad = index;
		// No browser here: the link is kept and printed.
		public static void OpenURL(string url)
		{
			Host.openedURLs.Add(url);
			Console.WriteLine("OpenURL " + url);
		}
	}

	public class GUILayoutOption { }

	public static class GUILayout
	{
		/// <summary>
		/// The position comes back unchanged, while Unity's scroll view moves it with input.
		/// </summary>
		public static Vector2 BeginScrollView(Vector2 scrollPosition, params GUILayoutOption[] options) => scrollPosition;
		public static void EndScrollView() { }
		public static void Label(string text) => Host.gui.AppendLine(text);
		public static bool Button(string text)
		{
			Host.gui.AppendLine("[" + text + "]");
			return text == Host.pressedButton;
		}
		public static GUILayoutOption Width(float width) => new GUILayoutOption();
		public static GUILayoutOption Height(float height) => new GUILayoutOption();
	}

	public class WWW : IDisposable
	{
		readonly Task<(byte[] bytes, string error)> request;
		public WWW(string url) => request = Get(url);
		static async Task<(byte[], string)> Get(string url)
		{
			try
			{
				using HttpClient client = new HttpClient(new HttpClientHandler { Proxy = new WebProxy(Host.proxy), UseProxy = Host.proxy != null });
				HttpResponseMessage response = await client.GetAsync(url);
				return (await response.Content.ReadAsByteArrayAsync(), response.IsSuccessStatusCode ? null : (int)response.StatusCode + " " + response.ReasonPhrase);
			}
			catch (Exception e)
			{
				return (new byte[0], e.Message);
			}
		}
		public bool isDone => request.IsCompleted;
		public string error => request.Result.error;
		public byte[] bytes => request.Result.bytes;
		public string text => Encoding.UTF8.GetString(bytes);
		// A PNG or JPEG at its size; anything else is Unity's 8x8 question mark.
		public Texture2D texture
		{
			get
			{
				try
				{
					if (bytes[0] == 0x89 || bytes[0] == 0xFF)
					{
						ImageResult image = ImageResult.FromMemory(bytes);
						return new Texture2D(image.Width, image.Height);
					}
				}
				catch (Exception) { }
				return new Texture2D(8, 8);
			}
		}
		public static string EscapeURL(string s) => WebUtility.UrlEncode(s);
		public void Dispose() { }
	}

	public static class Host
	{
		public static List<GameObject> objects = new List<GameObject>();
		public static object level, levelToLoad;
		// Builds a level's objects, as its scene would.
		public static Action<object> buildLevel;
		// The HTTP proxy that WWW's requests go through.
		public static string proxy;
		public static string pressedButton;
		public static StringBuilder gui = new StringBuilder();
		public static List<string> openedURLs = new List<string>();

		internal static IEnumerable<Component> Components() => objects.ToList().SelectMany(o => o.components.ToList());
		static List<MonoBehaviour> Behaviours() => Components().OfType<MonoBehaviour>().ToList();
		public static void Call(Component component, string method) => component.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.Invoke(component, null);

		// One frame: Awake for new behaviours, Start before their first Update, Update, coroutines,
		// OnGUI; then the frame's input is spent and a level asked for is loaded.
		public static void Frame()
		{
			foreach (MonoBehaviour b in Behaviours().Where(b => !b.awoken))
			{
				b.awoken = true;
				Call(b, "Awake");
			}
			foreach (MonoBehaviour b in Behaviours().Where(b => !b.started && b.enabled))
			{
				b.started = true;
				Call(b, "Start");
			}
			foreach (MonoBehaviour b in Behaviours().Where(b => b.started && b.enabled))
				Call(b, "Update");
			foreach (MonoBehaviour b in Behaviours())
				foreach (IEnumerator routine in b.routines.ToList())
					if (!(routine.Current is WWW www && !www.isDone) && !routine.MoveNext())
						b.routines.Remove(routine);
			gui.Clear();
			foreach (MonoBehaviour b in Behaviours().Where(b => b.enabled))
				Call(b, "OnGUI");
			Input.touches = new Touch[0];
			Input.keysDown.Clear();
			pressedButton = null;
			if (levelToLoad != null)
			{
				objects.RemoveAll(o => !o.kept);
				level = levelToLoad;
				levelToLoad = null;
				buildLevel?.Invoke(level);
			}
		}

		// An empty world, for tests.
		public static void Reset()
		{
			objects.Clear();
			level = levelToLoad = null;
			buildLevel = null;
			openedURLs.Clear();
			PlayerPrefs.prefs.Clear();
			Application.platform = RuntimePlatform.LinuxPlayer;
			Input.acceleration = new Vector3();
			Time.deltaTime = 0.02f;
		}
	}
}

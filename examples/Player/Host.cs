// Host example: starts a mode's first scene and carries out the console commands of DESIGN.md
// (type on an InputField or a Slider, click, key, wait, screen, quit) against the running scenes.
using System;
using System.IO;
using System.Linq;
using System.Threading;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public static class Host
{
	public static string FirstScene(string mode)
	{
		switch (mode)
		{
			case "client": return "Preloader";
			case "server": return "Server";
			case "admin": return "Admin";
			case "prototype": return "Menu";
		}
		return null;
	}

	public static void Start(string mode, string url)
	{
		SingInManager.url = url.TrimEnd('/');
		EngineHost.SceneBuilder = Scenes.Build;
		Scenes.RegisterBoltPrefabs();
		Scenes.Mode = mode;
		SceneManager.LoadScene(FirstScene(mode));
		EngineHost.Frame();
	}

	// Runs one command; false when the host quits.
	public static bool Execute(string line, TextWriter output)
	{
		try
		{
			return Run(line, output);
		}
		catch (Exception e) when (e is ArgumentException || e is NullReferenceException || e is IndexOutOfRangeException || e is FormatException)
		{
			output.WriteLine("error: " + e.Message);
			output.Flush();
			return true;
		}
	}

	static bool Run(string line, TextWriter output)
	{
		var parts = line.Trim().Split(new[] { ' ' }, 3);
		switch (parts[0])
		{
			case "type":
				var target = Find(parts[1]);
				var slider = target.GetComponent<Slider>();
				if (slider != null)
				{
					slider.value = float.Parse(parts[2], System.Globalization.CultureInfo.InvariantCulture);
					break;
				}
				var field = target.GetComponent<InputField>();
				field.text = parts.Length > 2 ? parts[2] : "";
				field.onEndEdit.Invoke(field.text);
				break;
			case "click":
				Find(parts[1]).GetComponent<Button>().OnPointerClick(new UnityEngine.EventSystems.PointerEventData(null));
				break;
			case "key":
				EngineHost.SetKey((KeyCode)Enum.Parse(typeof(KeyCode), parts[1], true), parts[2] == "down");
				break;
			case "wait":
				var end = DateTime.UtcNow.AddSeconds(float.Parse(parts[1], System.Globalization.CultureInfo.InvariantCulture));
				while (DateTime.UtcNow < end)
				{
					EngineHost.Frame();
					Thread.Sleep((int)(EngineHost.FrameTime * 1000));
				}
				break;
			case "screen":
				output.Write(Screen());
				break;
			case "quit":
				EngineHost.Quit();
				return false;
			case "":
				break;
			default:
				output.WriteLine("unknown command: " + parts[0]);
				break;
		}
		output.Flush();
		return true;
	}

	// Every active Text as "path: text" and every sprite shown as "path: [sprite]", of what is in the camera's view
	// (the prototype's menu moves its sections out of it).
	public static string Screen()
	{
		var texts = UnityEngine.Object.FindObjectsOfType<Text>().Where(t => t.enabled).Select(t => (t.transform, t.text));
		var sprites = UnityEngine.Object.FindObjectsOfType<SpriteRenderer>().Where(r => r.enabled && r.sprite != null)
			.Select(r => (r.transform, "[" + r.sprite.name + "]"));
		return string.Concat(texts.Concat(sprites)
			.Where(s => s.transform.gameObject.activeInHierarchy && Mathf.Abs(s.transform.position.x) < UnityEngine.Screen.width / 2
				&& Mathf.Abs(s.transform.position.y) < UnityEngine.Screen.height / 2)
			.Select(s => Path(s.transform) + ": " + s.Item2 + "\n"));
	}

	static string Path(Transform t)
	{
		return t.parent == null ? t.name : Path(t.parent) + "/" + t.name;
	}

	static GameObject Find(string name)
	{
		var found = GameObject.Find(name);
		if (found == null)
			throw new ArgumentException("no active object " + name);
		return found;
	}
}

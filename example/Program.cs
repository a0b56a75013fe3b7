// The host's part: starts the game at the UI_Loading scene with its data in ./save, then follows
// typed lines on standard input until they end:
//   scene NAME | wait SECONDS | tap METHOD [ID] | press X Y | drag X Y | release | show
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

Engine.Reset(Directory.CreateDirectory("save").FullName);
SceneManager.LoadScene("UI_Loading");

float x = 0f, y = 0f;
string line;
while ((line = Console.ReadLine()) != null)
{
	string[] word = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
	try
	{
		switch (word.Length == 0 ? "" : word[0])
		{
			case "wait": Engine.Run(float.Parse(word[1])); continue;
			case "show": Show(); continue;
			case "scene": SceneManager.LoadScene(word[1]); break;
			case "tap": Tap(word[1], word.Length > 2 ? int.Parse(word[2]) : 0); break;
			case "press":
			case "drag": Engine.Pointer(x = float.Parse(word[1]), y = float.Parse(word[2]), true); break;
			case "release": Engine.Pointer(x, y, false); break;
			default: Console.WriteLine("? scene NAME | wait SECONDS | tap METHOD [ID] | press X Y | drag X Y | release | show"); continue;
		}
		// One frame, so that the line takes effect.
		Engine.Run((float)Engine.Step);
	}
	catch (Exception e)
	{
		Console.WriteLine("error: " + e.Message);
	}
}

// Calls the public handler on the newest live object that has it; a GameObject argument is the
// live object with the given id.
static void Tap(string method, int id)
{
	foreach (GameObject go in Engine.Live.Reverse().Where((o) => { return o.activeInHierarchy; }))
		foreach (MonoBehaviour b in go.GetComponents<MonoBehaviour>())
		{
			MethodInfo handler = b.GetType().GetMethod(method);
			if (handler == null) continue;
			handler.Invoke(b, handler.GetParameters().Select((p) => { return p.ParameterType == typeof(GameObject) ? Engine.Live.First((o) => { return o.GetId() == id; }) : (object)id; }).ToArray());
			return;
		}
	Console.WriteLine("nothing has " + method);
}

static void Show()
{
	Console.WriteLine("scene {0}, time {1:0.00}", Engine.Scene, Time.time);
	foreach (GameObject root in Engine.Live.Where((o) => { return o.transform.parent == null; })) Print(root.transform, "  ");
}

// Active objects only: name, id, position, text, a shown image, slider value, playing animation.
static void Print(Transform t, string indent)
{
	GameObject go = t.gameObject;
	if (!go.activeInHierarchy) return;
	string line = indent + go.name + (go.GetId() != 0 ? " #" + go.GetId() : "");
	Text text = go.GetComponent<Text>();
	Image image = go.GetComponent<Image>();
	Slider slider = go.GetComponent<Slider>();
	Animation animation = go.GetComponent<Animation>();
	if (t.localPosition.sqrMagnitude > 0f) line += string.Format(" at ({0:0}, {1:0}, {2:0})", t.localPosition.x, t.localPosition.y, t.localPosition.z);
	if (text != null) line += " \"" + text.text + "\"";
	if (image != null && image.enabled && image.color.a > 0f) line += " [image]";
	if (slider != null) line += " value " + slider.value.ToString("0.00");
	if (animation != null && animation.playing != null) line += " playing " + animation.playing;
	Console.WriteLine(line);
	for (int i = 0; i < t.childCount; i++) Print(t.GetChild(i), indent + "  ");
}

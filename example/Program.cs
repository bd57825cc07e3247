// The start: does the Unity player's part. Serves the ads folder (first argument) through the ad server
// stand-in, builds the scenes, then runs a frame for each input line and prints what the screen holds.
using System;
using System.Globalization;
using System.Threading;
using UnityEngine;
using UnityPluginWp;

// The first argument names the folder to serve, and "stubs/ads" is used when none is given.
AdServer server = new AdServer(args.Length > 0 ? args[0] : "stubs/ads");
// WWW builds its HttpClient with Host.proxy, so every ad URL, whatever its host, is answered by
// this local server.
Host.proxy = server.address;
Console.WriteLine("device id: " + new SMUnity().GetDeviceId());
Scenes.Ads();
// This must be set before the first Frame, which calls buildLevel when it loads the level that
// LoadLevel(0) asked for.
Host.buildLevel = Scenes.Build;
// This only records the level: nothing is built until the loop's first Host.Frame.
Application.LoadLevel(0);
// Because the line starts empty, the first pass sets no input and just runs the frame that loads
// level 0, then prints it.
string line = "";
do
{
	// The line splits into the command word and the rest, so "touch 10 20" gives "touch" and "10
	// 20".
	string[] words = line.Split(' ', 2);
	string arg = words.Length > 1 ? words[1] : "";
	switch (words[0])
	{
		case "tilt":
			Input.acceleration = new Vector3(Number(arg), 0, 0);
			break;
		case "touch":
			string[] xy = arg.Split(' ');
			// The touch's phase is left at its default, TouchPhase.Began.
			Input.touches = new[] { new Touch { position = new Vector2(Number(xy[0]), Number(xy[1])) } };
			break;
		case "key":
			// Enum.Parse throws on a name KeyCode lacks, and that exception ends the program.
			Input.keysDown.Add(Enum.Parse<KeyCode>(arg));
			break;
		case "click":
			// An object name that matches nothing sends no message.
			Host.objects.Find(o => o.name == arg)?.SendMessage("OnMouseDown");
			break;
		case "button":
			Host.pressedButton = arg;
			break;
		case "ads":
			FullAdsController.getInstance().RequestAndDisplayFullAds(int.Parse(arg));
			break;
		case "wait":
			// waited starts at one frame's time because the Host.Frame after the switch also
			// counts, so "wait 0.1" at 0.02 s a frame runs about four frames here plus that one.
			for (float waited = Time.deltaTime, seconds = Number(arg); waited < seconds; waited += Time.deltaTime)
			{
				Host.Frame();
				// The sleep keeps real time in step, so WWW downloads running on their own tasks
				// can finish during the wait.
				Thread.Sleep((int)(Time.deltaTime * 1000));
			}
			break;
	}
	Host.Frame();
	Console.WriteLine("-- level " + Host.level);
	foreach (GameObject o in Host.objects)
	{
		// A GUITexture's texture wins, and a renderer's main texture is shown only while that
		// renderer is enabled.
		Texture texture = o.guiTexture?.texture ?? (o.renderer?.enabled == true ? o.renderer.material.mainTexture : null);
		zneGifComponent gif = o.GetComponent<zneGifComponent>();
		Console.WriteLine($"{o.name} at {o.transform.position} y {o.transform.eulerAngles.y}" + (texture != null ? $" texture {texture.width}x{texture.height}" : "") + (gif?._clip != null && gif.playing ? $" GIF of {gif._clip.frames.Count} frames playing" : ""));
	}
	Console.Write(Host.gui);
}
while ((line = Console.ReadLine()) != null);

// The invariant culture makes "0.5" parse the same whatever the machine's locale.
static float Number(string text) => float.Parse(text, CultureInfo.InvariantCulture);

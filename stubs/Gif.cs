// Stand-in for the GIF plug-in: zneGifComponent decodes a GIF's frames with StbImageSharp into a clip, and
// zneGifAnimation, while the clip plays, puts its frames one a frame on the object's texture.
using System;
using System.Collections.Generic;
using System.IO;
using StbImageSharp;
using UnityEngine;

public class zneGifClip
{
	public readonly List<Texture2D> frames = new List<Texture2D>();
	public zneGifClip(Stream stream)
	{
		try
		{
			foreach (AnimatedFrameResult frame in ImageResult.AnimatedGifFramesFromStream(stream))
				frames.Add(new Texture2D(frame.Width, frame.Height));
		}
		catch (Exception)
		{
			frames.Clear();
		}
	}
	// true when the stream is no GIF
	public bool HasError() => frames.Count == 0;
}

public class zneGifComponent : MonoBehaviour
{
	public zneGifClip _clip;
	public bool playing;
	public void LoadGifClipByStream(Stream stream) => _clip = new zneGifClip(stream);
	public void Play() => playing = true;
	public void Pause() => playing = false;
}

public class zneGifAnimation : MonoBehaviour
{
	int frame;
	void Update()
	{
		zneGifComponent gif = GetComponent<zneGifComponent>();
		if (gif._clip == null || gif._clip.HasError() || !gif.playing)
			return;
		Texture2D texture = gif._clip.frames[frame++ % gif._clip.frames.Count];
		if (renderer != null)
			renderer.material.mainTexture = texture;
		else if (guiTexture != null)
			guiTexture.texture = texture;
	}
}

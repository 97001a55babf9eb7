// Stand-in for the Unity engine (UnityEngine), not Unity itself: assets and the display, sound and
// particle components, as plain holders of what the scripts set; nothing is drawn or heard.
using System.Collections.Generic;

namespace UnityEngine
{
	public class Texture : Object { }
	public class Material : Object { }
	public class AudioClip : Object { }

	public class Font : Object
	{
		public Material material;
	}

	public class GUIText : Behaviour
	{
		public string text = string.Empty;
		public Font font;
		public Material material;
	}

	public class GUITexture : Behaviour
	{
		public Texture texture;
		public Color color = new Color(0.5f, 0.5f, 0.5f, 0.5f);
	}

	public class Renderer : Component
	{
		public bool enabled = true;
		public Material material;
	}

	public class MeshRenderer : Renderer { }

	public class ParticleEmitter : Component
	{
		public float minEmission = 50;
		public float maxEmission = 50;
	}

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public bool isPlaying { get; private set; }
		// every clip PlayOneShot was given, in order
		public List<AudioClip> playedOneShots = new List<AudioClip>();

		public void Play() { isPlaying = clip; }
		public void Stop() { isPlaying = false; }
		public void PlayOneShot(AudioClip clip) { playedOneShots.Add(clip); }

		internal override Component CloneFor(GameObject owner)
		{
			AudioSource clone = (AudioSource)base.CloneFor(owner);
			clone.playedOneShots = new List<AudioClip>();
			return clone;
		}
	}

	// a plain orthographic camera looking down Z, centred on its position
	public class Camera : Behaviour
	{
		public float orthographicSize = 5.0f;

		public static Camera main { get { return (Camera)Object.FindObjectOfType(typeof(Camera)); } }

		public Vector3 WorldToScreenPoint(Vector3 position)
		{
			float pixelsPerUnit = Screen.height / (2 * orthographicSize);
			Vector3 offset = position - transform.position;
			return new Vector3(Screen.width / 2f + offset.x * pixelsPerUnit, Screen.height / 2f + offset.y * pixelsPerUnit, offset.z);
		}
	}
}

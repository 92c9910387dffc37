// Stand-in for the Unity engine, not the engine: values, input, camera, 2D physics, sprites and
// audio, only as far as src/ and host/ use them. Nothing is drawn or played.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine {
	public struct Vector2 {
		public float x, y;
		public Vector2(float x, float y) { this.x = x; this.y = y; }
	}

	public struct Vector3 {
		public float x, y, z;
		public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
		public static Vector3 operator +(Vector3 a, Vector3 b) { return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z); }
		public static Vector3 operator -(Vector3 a, Vector3 b) { return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z); }
		public static implicit operator Vector2(Vector3 v) { return new Vector2(v.x, v.y); }
	}

	public struct Color {
		public float r, g, b, a;
		public Color(float r, float g, float b, float a) { this.r = r; this.g = g; this.b = b; this.a = a; }
	}

	public static class Mathf {
		public static int FloorToInt(float f) { return (int)System.Math.Floor(f); }
		public static int Min(int a, int b) { return a < b ? a : b; }
		public static float Min(float a, float b) { return a < b ? a : b; }
	}

	// A linear congruential generator whose whole state is seed: setting a read seed back repeats the
	// sequence.
	public static class Random {
		public static int seed = 1;
		public static int Range(int min, int max) {
			seed = seed * 1103515245 + 12345;
			return min + (int)(((uint)seed >> 16) % (uint)(max - min));
		}
	}

	public struct Touch {
		public Vector2 position;
	}

	// State that host/ sets before each frame; the mouse button is down for one frame.
	public static class Input {
		public static bool touchSupported;
		public static Touch[] touches = new Touch[0];
		public static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
		public static readonly HashSet<string> buttons = new HashSet<string>();
		public static bool mouseDown;
		public static Vector3 mousePosition;

		public static int touchCount { get { return touches.Length; } }
		public static float GetAxisRaw(string axisName) { return axes.GetValueOrDefault(axisName); }
		public static bool GetButton(string buttonName) { return buttons.Contains(buttonName); }
		public static bool GetMouseButtonDown(int button) { return button == 0 && mouseDown; }
	}

	// An orthographic camera at the origin over a 240 x 400 screen, 100 pixels a unit.
	public class Camera : Behaviour {
		public static Camera main { get { return Engine.objects.Select(o => o.GetComponent<Camera>()).FirstOrDefault(c => c != null); } }
		public Vector3 ScreenToWorldPoint(Vector3 p) { return new Vector3((p.x - 120F) / 100F, (p.y - 200F) / 100F, p.z); }
		public Vector3 WorldToScreenPoint(Vector3 p) { return new Vector3(p.x * 100F + 120F, p.y * 100F + 200F, p.z); }
	}

	public struct LayerMask {
		public int value;
		public static implicit operator int(LayerMask mask) { return mask.value; }
		public static implicit operator LayerMask(int value) { return new LayerMask { value = value }; }
	}

	public class Collider2D : Behaviour {}

	// A box centred on its object, size in world units.
	public class BoxCollider2D : Collider2D {
		public Vector2 size = new Vector2(1F, 1F);
	}

	public static class Physics2D {
		// A collider of an active object that holds the point, on the mask's layers.
		public static Collider2D OverlapPoint(Vector2 point, int layerMask = -1) {
			foreach (GameObject go in Engine.objects.Where(o => o.activeInHierarchy && (layerMask & 1 << o.layer) != 0)) {
				Vector3 c = go.transform.position;
				foreach (BoxCollider2D box in go.GetComponents<BoxCollider2D>()) {
					if (box.enabled && System.Math.Abs(point.x - c.x) <= box.size.x / 2 && System.Math.Abs(point.y - c.y) <= box.size.y / 2) {
						return box;
					}
				}
			}
			return null;
		}
	}

	public class Sprite : Object {}

	public class SpriteRenderer : Component {
		public Sprite sprite;
		public Color color = new Color(1F, 1F, 1F, 1F);
		public bool enabled = true;
		public int sortingOrder;
	}

	public class AudioClip : Object {}

	// Keeps the clip, volume, loop and whether it plays: no audio device here.
	public class AudioSource : Behaviour {
		public AudioClip clip;
		public float volume = 1F;
		public bool loop;
		public bool isPlaying { get; private set; }
		public void Play() { isPlaying = true; }
		// The one-shot clip is kept as clip.
		public void PlayOneShot(AudioClip oneShot, float volumeScale) {
			clip = oneShot;
			volume = volumeScale;
			isPlaying = true;
		}
		public void Stop() { isPlaying = false; }
	}
}

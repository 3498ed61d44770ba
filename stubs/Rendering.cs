// Stand-in for Unity's rendering, audio and camera types: they hold their data and draw nothing;
// audio prints "play: NAME". The camera is orthographic on a 1920x1080 screen.
using System;
using System.Collections.Generic;

namespace UnityEngine {
	public class Renderer : Component {
		public bool enabled = true;
		public Material sharedMaterial;
		public int sortingLayerID;
		/// <summary>
		/// Reads and writes the shared material itself, while Unity's material property makes a
		/// copy for this renderer on first use.
		/// </summary>
		public Material material { get => sharedMaterial; set => sharedMaterial = value; }
	}

	public class MeshRenderer : Renderer { }

	public class SpriteRenderer : Renderer {
		public Sprite sprite;
		public Color color = Color.white;
	}

	public class MeshFilter : Component {
		public Mesh mesh;
	}

	public class Mesh : Object {
		public Vector3[] vertices = new Vector3[0], normals = new Vector3[0];
		public int[] triangles = new int[0];
		public Vector2[] uv = new Vector2[0], uv2 = new Vector2[0];
		public Color[] colors = new Color[0];
		public void RecalculateBounds() { }
	}

	public class Shader : Object {
		/// <summary>
		/// Returns a new shader for any name, where Unity returns null when no shader has that
		/// name.
		/// </summary>
		public static Shader Find(string name) => new Shader { name = name };
	}

	public class Material : Object {
		public Shader shader;
		public Texture mainTexture;
		Dictionary<string, Color> colors = new Dictionary<string, Color>();
		public Material(Shader shader) {
			this.shader = shader;
			name = shader?.name ?? "";
		}
		public Material(string shaderDescription) : this(new Shader { name = shaderDescription }) { }
		public Material(Material source) {
			name = source.name;
			shader = source.shader;
			mainTexture = source.mainTexture;
			colors = new Dictionary<string, Color>(source.colors);
		}
		public void SetColor(string propertyName, Color color) => colors[propertyName] = color;
		public Color GetColor(string propertyName) => colors.TryGetValue(propertyName, out Color c) ? c : Color.white;
	}

	public class Texture : Object {
		public int width, height;
	}

	public class Texture2D : Texture {
		internal Color32[] pixels;
		public Texture2D(int width, int height) {
			this.width = width;
			this.height = height;
			pixels = new Color32[width * height];
		}
		public void SetPixels32(Color32[] colors) => pixels = (Color32[])colors.Clone();
		public void Apply() { }
	}

	public class Sprite : Object { }

	public class AudioClip : Object { }

	public class AudioSource : Behaviour {
		public AudioClip clip;
		public float pitch = 1, volume = 1;
		public void Play() => Console.WriteLine("play: " + clip?.name);
		public void PlayOneShot(AudioClip clip, float volumeScale = 1) => Console.WriteLine("play: " + clip?.name);
		public void Stop() { }
	}

	public class ParticleSystem : Component {
		public bool isPlaying { get; private set; }
		public void Play() => isPlaying = true;
		public void Stop() => isPlaying = false;
	}

	public static class Graphics {
		public static void DrawMesh(Mesh mesh, Matrix4x4 matrix, Material material, int layer) { }
	}

	public static class Gizmos {
		public static Color color { get; set; }
		public static void DrawCube(Vector3 center, Vector3 size) { }
		public static void DrawLine(Vector3 from, Vector3 to) { }
	}

	public static class Screen {
		public static int width => 1920;
		public static int height => 1080;
	}

	public class Camera : Behaviour {
		public float orthographicSize = 5, nearClipPlane = 0.3f;
		public float aspect => (float)Screen.width / Screen.height;
		/// (0,0) is the bottom left of the view, (1,1) the top right; z is added to the camera's z.
		public Vector3 ViewportToWorldPoint(Vector3 v) {
			Vector3 p = transform.position;
			return new Vector3(p.x + (v.x * 2 - 1) * orthographicSize * aspect, p.y + (v.y * 2 - 1) * orthographicSize, p.z + v.z);
		}
		public Vector3 ScreenToWorldPoint(Vector3 s) => ViewportToWorldPoint(new Vector3(s.x / Screen.width, s.y / Screen.height, s.z));
	}
}

// Stand-in for Unity's Camera, renderers, Material, Shader, textures, Font, Light, RenderSettings and ParticleSystem (see README).
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
	public enum CameraClearFlags { Skybox = 1, Color = 2, SolidColor = 2, Depth = 3, Nothing = 4 }
	public enum TextureFormat { Alpha8 = 1, ARGB4444 = 2, RGB24 = 3, RGBA32 = 4, ARGB32 = 5, RGB565 = 7, DXT1 = 10, DXT5 = 12, RGBA4444 = 13, PVRTC_RGB2 = 30, PVRTC_RGBA2 = 31, PVRTC_RGB4 = 32, PVRTC_RGBA4 = 33, ETC_RGB4 = 34 }
	public enum RenderTextureFormat { ARGB32 = 0, Depth = 1, ARGBHalf = 2, RGB565 = 4, ARGB4444 = 5, ARGB1555 = 6, Default = 7 }

	// Nothing is drawn: a camera holds its settings and does the projection math (the camera looks along its local +Z).
	public sealed class Camera : Behaviour
	{
		[SerializeField] private float m_FieldOfView = 60f;
		[SerializeField] private bool m_Orthographic;
		[SerializeField] private float m_OrthographicSize = 5f;
		[SerializeField] private float m_NearClipPlane = 0.3f;
		[SerializeField] private float m_FarClipPlane = 1000f;
		[SerializeField] private Color m_BackgroundColor = new Color(0.192f, 0.302f, 0.475f, 0.02f);
		[SerializeField] private CameraClearFlags m_ClearFlags = CameraClearFlags.Skybox;
		[SerializeField] private int m_CullingMask = -1;
		[SerializeField] private float m_Depth;
		[SerializeField] private Rect m_Rect = new Rect(0f, 0f, 1f, 1f);
		private float m_Aspect = -1f;

		public static Camera main
		{
			get
			{
				Camera first = null;
				foreach (Camera c in Object.FindObjectsOfType<Camera>())
				{
					if (null == c || !c.enabled) continue;
					if (c.gameObject.tag == "MainCamera") return c;
					if (null == first) first = c;
				}
				// With no enabled camera tagged MainCamera, this stub returns the first enabled
				// camera it finds, unlike Unity, which returns null.
				return first;
			}
		}

		/// <summary>
		/// This stub always returns main, unlike Unity, whose current is the camera now rendering
		/// and is null outside rendering.
		/// </summary>
		public static Camera current { get { return main; } }

		public float fieldOfView { get { return m_FieldOfView; } set { m_FieldOfView = value; } }
		public bool orthographic { get { return m_Orthographic; } set { m_Orthographic = value; } }
		public bool isOrthoGraphic { get { return m_Orthographic; } set { m_Orthographic = value; } }
		public float orthographicSize { get { return m_OrthographicSize; } set { m_OrthographicSize = value; } }
		public float nearClipPlane { get { return m_NearClipPlane; } set { m_NearClipPlane = value; } }
		public float farClipPlane { get { return m_FarClipPlane; } set { m_FarClipPlane = value; } }
		public Color backgroundColor { get { return m_BackgroundColor; } set { m_BackgroundColor = value; } }
		public CameraClearFlags clearFlags { get { return m_ClearFlags; } set { m_ClearFlags = value; } }
		public int cullingMask { get { return m_CullingMask; } set { m_CullingMask = value; } }
		public float depth { get { return m_Depth; } set { m_Depth = value; } }
		public RenderTexture targetTexture { get; set; }
		public Rect rect { get { return m_Rect; } set { m_Rect = value; } }

		public float aspect
		{
			get
			{
				if (m_Aspect > 0f) return m_Aspect;
				Rect p = pixelRect;
				return p.height > 0f ? p.width / p.height : 1f;
			}
			set { m_Aspect = value; }
		}

		private Vector2 TargetSize
		{
			get
			{
				if (null != targetTexture) return new Vector2(targetTexture.width, targetTexture.height);
				return new Vector2(Screen.width, Screen.height);
			}
		}

		public Rect pixelRect
		{
			get
			{
				Vector2 s = TargetSize;
				return new Rect(m_Rect.x * s.x, m_Rect.y * s.y, m_Rect.width * s.x, m_Rect.height * s.y);
			}
			set
			{
				Vector2 s = TargetSize;
				m_Rect = new Rect(value.x / s.x, value.y / s.y, value.width / s.x, value.height / s.y);
			}
		}

		private float TanHalfFov { get { return (float)Math.Tan(m_FieldOfView * 0.5f * Mathf.Deg2Rad); } }

		public Vector3 WorldToViewportPoint(Vector3 position)
		{
			Vector3 l = Quaternion.Inverse(transform.rotation) * (position - transform.position);
			float a = aspect;
			if (m_Orthographic)
				return new Vector3(0.5f + l.x / (2f * m_OrthographicSize * a), 0.5f + l.y / (2f * m_OrthographicSize), l.z);
			float th = TanHalfFov;
			float z = Math.Abs(l.z) < 1E-06f ? 1E-06f : l.z;
			return new Vector3(0.5f + l.x / (2f * z * th * a), 0.5f + l.y / (2f * z * th), l.z);
		}

		public Vector3 ViewportToWorldPoint(Vector3 position)
		{
			float a = aspect, z = position.z;
			Vector3 l;
			if (m_Orthographic)
				l = new Vector3((position.x - 0.5f) * 2f * m_OrthographicSize * a, (position.y - 0.5f) * 2f * m_OrthographicSize, z);
			else
			{
				float th = TanHalfFov;
				l = new Vector3((position.x - 0.5f) * 2f * th * a * z, (position.y - 0.5f) * 2f * th * z, z);
			}
			return transform.position + transform.rotation * l;
		}

		public Vector3 ScreenToViewportPoint(Vector3 position)
		{
			Rect p = pixelRect;
			return new Vector3((position.x - p.x) / p.width, (position.y - p.y) / p.height, position.z);
		}

		public Vector3 ViewportToScreenPoint(Vector3 position)
		{
			Rect p = pixelRect;
			return new Vector3(p.x + position.x * p.width, p.y + position.y * p.height, position.z);
		}

		public Vector3 WorldToScreenPoint(Vector3 position) { return ViewportToScreenPoint(WorldToViewportPoint(position)); }
		public Vector3 ScreenToWorldPoint(Vector3 position) { return ViewportToWorldPoint(ScreenToViewportPoint(position)); }

		public Ray ViewportPointToRay(Vector3 position)
		{
			Vector3 near = ViewportToWorldPoint(new Vector3(position.x, position.y, m_NearClipPlane));
			if (m_Orthographic) return new Ray(near, transform.rotation * Vector3.forward);
			return new Ray(near, near - transform.position);
		}

		public Ray ScreenPointToRay(Vector3 position) { return ViewportPointToRay(ScreenToViewportPoint(position)); }
	}

	public class Renderer : Component
	{
		[SerializeField] private bool m_Enabled = true;
		[SerializeField] private Material[] m_Materials = new Material[0];
		[SerializeField] private bool m_UseLightProbes;

		// Materials this renderer made for itself by reading .material(s); kept outside so a copy makes its own.
		private static readonly ConditionalWeakTable<Renderer, HashSet<Material>> s_Owned = new ConditionalWeakTable<Renderer, HashSet<Material>>();

		public bool enabled { get { return m_Enabled; } set { m_Enabled = value; } }
		public bool useLightProbes { get { return m_UseLightProbes; } set { m_UseLightProbes = value; } }
		public Transform lightProbeAnchor { get; set; }
		/// <summary>
		/// This stub checks only the enabled flag and active state, unlike Unity, which reports
		/// whether any camera sees the renderer.
		/// </summary>
		public bool isVisible { get { return m_Enabled && gameObject.activeInHierarchy; } }
		/// <summary>
		/// This stub takes the box from the transform's position and lossy scale, unlike Unity,
		/// which bounds the rendered geometry in world space.
		/// </summary>
		public Bounds bounds { get { return new Bounds(transform.position, transform.lossyScale); } }

		public Material sharedMaterial
		{
			get { return null != m_Materials && m_Materials.Length > 0 ? m_Materials[0] : null; }
			set
			{
				if (null == m_Materials || m_Materials.Length == 0) m_Materials = new Material[1];
				m_Materials[0] = value;
			}
		}

		public Material[] sharedMaterials
		{
			get { return (Material[])(m_Materials ?? new Material[0]).Clone(); }
			set { m_Materials = null != value ? (Material[])value.Clone() : new Material[0]; }
		}

		// As in Unity, reading material gives this renderer its own copy of the shared one.
		public Material material
		{
			get { return null != m_Materials && m_Materials.Length > 0 ? Own(0) : null; }
			set { sharedMaterial = value; }
		}

		public Material[] materials
		{
			get
			{
				Material[] r = new Material[null != m_Materials ? m_Materials.Length : 0];
				for (int i = 0; i < r.Length; i++) r[i] = Own(i);
				return r;
			}
			set { sharedMaterials = value; }
		}

		private Material Own(int i)
		{
			Material m = m_Materials[i];
			if (null == (object)m) return null;
			HashSet<Material> owned = s_Owned.GetOrCreateValue(this);
			if (owned.Contains(m)) return m;
			Material copy = new Material(m);
			copy.name = m.name + " (Instance)";
			owned.Add(copy);
			m_Materials[i] = copy;
			return copy;
		}
	}

	public class MeshRenderer : Renderer { }

	public class SkinnedMeshRenderer : Renderer { }

	public class TrailRenderer : Renderer
	{
		[SerializeField] private float m_Time = 5f;
		[SerializeField] private float m_StartWidth = 1f;
		[SerializeField] private float m_EndWidth = 1f;

		public float time { get { return m_Time; } set { m_Time = value; } }
		public float startWidth { get { return m_StartWidth; } set { m_StartWidth = value; } }
		public float endWidth { get { return m_EndWidth; } set { m_EndWidth = value; } }
	}

	public sealed class Shader : Object
	{
		private static readonly Dictionary<string, Shader> s_Shaders = new Dictionary<string, Shader>();

		internal Shader() { }

		// There are no shader files: every name gives its one Shader object.
		public static Shader Find(string name)
		{
			if (null == name) return null;
			Shader s;
			// A name with no shader still gets an object here, unlike Unity, which returns null
			// for it.
			if (!s_Shaders.TryGetValue(name, out s))
			{
				s = new Shader();
				s.name = name;
				s_Shaders[name] = s;
			}
			return s;
		}

		/// <summary>
		/// This stub always gives 2000, unlike Unity, which reads the queue from the shader.
		/// </summary>
		public int renderQueue { get { return 2000; } }
	}

	public class Material : Object
	{
		private Shader m_Shader;
		private int m_RenderQueue = -1;
		private readonly Dictionary<string, Color> m_Colors = new Dictionary<string, Color>();
		private readonly Dictionary<string, float> m_Floats = new Dictionary<string, float>();
		private readonly Dictionary<string, Texture> m_Textures = new Dictionary<string, Texture>();
		private readonly Dictionary<string, Vector4> m_Vectors = new Dictionary<string, Vector4>();
		private readonly Dictionary<string, Vector2> m_Offsets = new Dictionary<string, Vector2>();
		private readonly Dictionary<string, Vector2> m_Scales = new Dictionary<string, Vector2>();

		internal Material() { m_Colors["_Color"] = Color.white; }
		public Material(Shader shader) : this() { m_Shader = shader; name = null != shader ? shader.name : string.Empty; }
		public Material(Material source) : this()
		{
			CopyPropertiesFromMaterial(source);
			if (null != source) name = source.name;
		}

		public Shader shader { get { return m_Shader; } set { m_Shader = value; } }
		public int renderQueue
		{
			get { return m_RenderQueue >= 0 ? m_RenderQueue : (null != m_Shader ? m_Shader.renderQueue : 2000); }
			set { m_RenderQueue = value; }
		}

		public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }
		public Texture mainTexture { get { return GetTexture("_MainTex"); } set { SetTexture("_MainTex", value); } }
		public Vector2 mainTextureOffset { get { return GetTextureOffset("_MainTex"); } set { SetTextureOffset("_MainTex", value); } }
		public Vector2 mainTextureScale { get { return GetTextureScale("_MainTex"); } set { SetTextureScale("_MainTex", value); } }

		public bool HasProperty(string propertyName)
		{
			// This stub always reports _Color and _MainTex, plus any name set on the material,
			// unlike Unity, which asks the shader which properties it declares.
			return propertyName == "_Color" || propertyName == "_MainTex" || m_Colors.ContainsKey(propertyName) || m_Floats.ContainsKey(propertyName)
				|| m_Textures.ContainsKey(propertyName) || m_Vectors.ContainsKey(propertyName);
		}

		public void SetColor(string propertyName, Color c) { m_Colors[propertyName] = c; }
		public Color GetColor(string propertyName) { Color c; return m_Colors.TryGetValue(propertyName, out c) ? c : new Color(0f, 0f, 0f, 0f); }
		public void SetFloat(string propertyName, float value) { m_Floats[propertyName] = value; }
		public float GetFloat(string propertyName) { float f; return m_Floats.TryGetValue(propertyName, out f) ? f : 0f; }
		public void SetInt(string propertyName, int value) { m_Floats[propertyName] = value; }
		public int GetInt(string propertyName) { return (int)GetFloat(propertyName); }
		public void SetTexture(string propertyName, Texture t) { m_Textures[propertyName] = t; }
		public Texture GetTexture(string propertyName) { Texture t; return m_Textures.TryGetValue(propertyName, out t) ? t : null; }
		public void SetTextureOffset(string propertyName, Vector2 v) { m_Offsets[propertyName] = v; }
		public Vector2 GetTextureOffset(string propertyName) { Vector2 v; return m_Offsets.TryGetValue(propertyName, out v) ? v : Vector2.zero; }
		public void SetTextureScale(string propertyName, Vector2 v) { m_Scales[propertyName] = v; }
		public Vector2 GetTextureScale(string propertyName) { Vector2 v; return m_Scales.TryGetValue(propertyName, out v) ? v : Vector2.one; }

		public void CopyPropertiesFromMaterial(Material mat)
		{
			if (null == (object)mat) return;
			m_Shader = mat.m_Shader;
			m_RenderQueue = mat.m_RenderQueue;
			foreach (KeyValuePair<string, Color> p in mat.m_Colors) m_Colors[p.Key] = p.Value;
			foreach (KeyValuePair<string, float> p in mat.m_Floats) m_Floats[p.Key] = p.Value;
			foreach (KeyValuePair<string, Texture> p in mat.m_Textures) m_Textures[p.Key] = p.Value;
			foreach (KeyValuePair<string, Vector4> p in mat.m_Vectors) m_Vectors[p.Key] = p.Value;
			foreach (KeyValuePair<string, Vector2> p in mat.m_Offsets) m_Offsets[p.Key] = p.Value;
			foreach (KeyValuePair<string, Vector2> p in mat.m_Scales) m_Scales[p.Key] = p.Value;
		}
	}

	public class Texture : Object
	{
		[SerializeField] protected int m_Width = 2;
		[SerializeField] protected int m_Height = 2;

		public virtual int width { get { return m_Width; } set { m_Width = value; } }
		public virtual int height { get { return m_Height; } set { m_Height = value; } }
	}

	public sealed class Texture2D : Texture
	{
		private Color[] m_Pixels;

		internal Texture2D() : this(2, 2) { }
		public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true) { }
		public Texture2D(int width, int height, TextureFormat format, bool mipmap)
		{
			m_Width = Math.Max(1, width);
			m_Height = Math.Max(1, height);
			this.format = format;
		}

		public TextureFormat format { get; private set; }

		private Color[] Pixels
		{
			get
			{
				int n = m_Width * m_Height;
				if (null == m_Pixels || m_Pixels.Length != n)
				{
					m_Pixels = new Color[n];
					for (int i = 0; i < n; i++) m_Pixels[i] = new Color(0.804f, 0.804f, 0.804f, 0.804f);
				}
				return m_Pixels;
			}
		}

		private int Index(int x, int y)
		{
			x = Mathf.Clamp(x, 0, m_Width - 1);
			y = Mathf.Clamp(y, 0, m_Height - 1);
			return y * m_Width + x;
		}

		public void SetPixel(int x, int y, Color color) { Pixels[Index(x, y)] = color; }
		public Color GetPixel(int x, int y) { return Pixels[Index(x, y)]; }
		/// <summary>
		/// These are empty in this stub, unlike Unity, which uploads the pixel changes to the GPU.
		/// </summary>
		public void Apply() { }
		public void Apply(bool updateMipmaps) { }
		public void Apply(bool updateMipmaps, bool makeNoLongerReadable) { }

	}

	public sealed class RenderTexture : Texture
	{
		public RenderTexture(int width, int height, int depth) : this(width, height, depth, RenderTextureFormat.Default) { }
		public RenderTexture(int width, int height, int depth, RenderTextureFormat format)
		{
			m_Width = width;
			m_Height = height;
			this.depth = depth;
			this.format = format;
		}

		public int depth { get; set; }
		public RenderTextureFormat format { get; set; }

		/// <summary>
		/// This stub allocates nothing and always reports success.
		/// </summary>
		public bool Create() { return true; }
		public void Release() { }
	}

	public sealed class Font : Object
	{
		public Font() { }
		public Font(string name) { this.name = name; }
		public Material material { get; set; }
		/// <summary>
		/// Always false in this stub, unlike Unity, where it depends on how the font was imported.
		/// </summary>
		public bool dynamic { get { return false; } }
	}

	public sealed class Light : Behaviour
	{
		[SerializeField] private float m_Intensity = 1f;
		[SerializeField] private Color m_Color = Color.white;

		public float intensity { get { return m_Intensity; } set { m_Intensity = value; } }
		public Color color { get { return m_Color; } set { m_Color = value; } }
	}

	public static class RenderSettings
	{
		public static bool fog { get; set; }
		public static Color fogColor { get; set; } = new Color(0.5f, 0.5f, 0.5f, 1f);
		public static float fogStartDistance { get; set; }
		public static float fogEndDistance { get; set; } = 300f;
	}

	// Nothing is emitted: a system keeps its play state and its time, and stops after its duration unless it loops.
	public sealed class ParticleSystem : Component
	{
		[SerializeField] private float m_Duration = 5f;
		[SerializeField] private bool m_Loop = true;
		[SerializeField] private bool m_PlayOnAwake = true;
		[SerializeField] private float m_StartLifetime = 5f;
		[SerializeField] private float m_StartSize = 1f;
		[SerializeField] private float m_PlaybackSpeed = 1f;
		[SerializeField] private bool m_EnableEmission = true;

		private bool m_Playing;
		private bool m_Paused;
		private bool m_Started;
		private float m_Time;

		public float duration { get { return m_Duration; } }
		public bool loop { get { return m_Loop; } set { m_Loop = value; } }
		public bool playOnAwake { get { return m_PlayOnAwake; } set { m_PlayOnAwake = value; } }
		public float startSize { get { return m_StartSize; } set { m_StartSize = value; } }
		public bool enableEmission { get { return m_EnableEmission; } set { m_EnableEmission = value; } }
		public float time { get { return m_Time; } set { m_Time = value; } }

		public bool isPlaying { get { return m_Playing && !m_Paused; } }
		public bool isPaused { get { return m_Paused; } }
		public bool IsAlive() { return IsAlive(true); }
		public bool IsAlive(bool withChildren)
		{
			if (m_Playing) return true;
			if (withChildren) foreach (ParticleSystem p in Children()) if (p != this && p.m_Playing) return true;
			return false;
		}

		private ParticleSystem[] Children() { return GetComponentsInChildren<ParticleSystem>(true); }

		public void Play() { Play(true); }
		public void Play(bool withChildren)
		{
			if (withChildren) { foreach (ParticleSystem p in Children()) p.PlaySelf(); }
			else PlaySelf();
		}
		private void PlaySelf()
		{
			m_Started = true;
			if (!m_Paused) m_Time = 0f;
			m_Playing = true;
			m_Paused = false;
		}

		public void Stop() { Stop(true); }
		public void Stop(bool withChildren)
		{
			if (withChildren) { foreach (ParticleSystem p in Children()) p.StopSelf(); }
			else StopSelf();
		}
		private void StopSelf() { m_Started = true; m_Playing = false; m_Paused = false; }

		public void Pause() { Pause(true); }
		public void Pause(bool withChildren)
		{
			if (withChildren) { foreach (ParticleSystem p in Children()) p.m_Paused = p.m_Playing; }
			else m_Paused = m_Playing;
		}

		/// <summary>
		/// Empty in this stub, since no particles exist; in Unity it removes the live particles.
		/// </summary>
		public void Clear() { }
		public void Clear(bool withChildren) { }

		internal override void EngineUpdate()
		{
			if (!m_Started)
			{
				m_Started = true;
				if (m_PlayOnAwake) PlaySelf();
			}
			if (!m_Playing || m_Paused) return;
			m_Time += Time.deltaTime * m_PlaybackSpeed;
			if (m_Loop)
			{
				if (m_Duration > 0f && m_Time >= m_Duration) m_Time %= m_Duration;
			}
			else if (m_Time >= m_Duration + m_StartLifetime)
			{
				// The last particles have died.
				m_Time = m_Duration;
				m_Playing = false;
			}
		}
	}
}

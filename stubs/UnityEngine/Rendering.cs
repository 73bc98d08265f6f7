// Stand-in for the Unity engine: Camera, Renderer (MeshRenderer, SkinnedMeshRenderer), Light,
// LightShadows, Projector. Plain: nothing is drawn; the camera does the projection for Screen's size;
// a renderer is visible while it and its object are enabled and active; it sends OnBecameVisible when it starts
// and OnBecameInvisible when it stops.
namespace UnityEngine
{
	public class Camera : Behaviour
	{
		// Vertical field of view in degrees, or half the view's height when orthographic.
		public float fieldOfView = 60f;
		public bool orthographic;
		public float orthographicSize = 5f;

		// The first enabled camera tagged MainCamera in the scene.
		public static Camera main
		{
			get
			{
				foreach (GameObject go in GameObject.FindGameObjectsWithTag("MainCamera"))
					foreach (Camera c in go.GetComponents<Camera>())
						if (c.isActiveAndEnabled)
							return c;
				return null;
			}
		}

		float Aspect
		{
			get { return (float)Screen.width / Screen.height; }
		}

		// Half the view's width and height at the given distance in front of the camera.
		void HalfSize(float depth, out float halfWidth, out float halfHeight)
		{
			halfHeight = orthographic ? orthographicSize : depth * (float)System.Math.Tan(fieldOfView * System.Math.PI / 360.0);
			halfWidth = halfHeight * Aspect;
		}

		// Screen pixels (x, y) and the distance in front of the camera (z) to a world point.
		public Vector3 ScreenToWorldPoint(Vector3 position)
		{
			float hw, hh;
			HalfSize(position.z, out hw, out hh);
			float nx = position.x / Screen.width * 2f - 1f, ny = position.y / Screen.height * 2f - 1f;
			Vector3 local = new Vector3(nx * hw, ny * hh, position.z);
			return transform.position + transform.rotation * local;
		}

		// A world point to the view: (0, 0) bottom left, (1, 1) top right; z is the distance in front.
		public Vector3 WorldToViewportPoint(Vector3 position)
		{
			Vector3 local = Quaternion.Inverse(transform.rotation) * (position - transform.position);
			float hw, hh;
			HalfSize(local.z, out hw, out hh);
			return new Vector3(local.x / hw * 0.5f + 0.5f, local.y / hh * 0.5f + 0.5f, local.z);
		}
	}

	public class Renderer : Component
	{
		public bool enabled = true;
		[SerializeField] Material[] sharedMaterials = new Material[0];
		// Whether this renderer has its own copies of its materials yet (made on first use of
		// material or materials, as in Unity).
		bool ownCopies;

		public bool isVisible
		{
			get { return this != null && enabled && gameObject.activeInHierarchy; }
		}

		// Renderers that were visible at the last check.
		static readonly System.Collections.Generic.List<Renderer> s_Visible = new System.Collections.Generic.List<Renderer>();
		bool m_WasVisible;

		// Once per frame, from the frame loop: a renderer that was visible and no longer is (disabled, or its
		// object deactivated) sends OnBecameInvisible to its object's scripts, one that becomes visible OnBecameVisible.
		internal static void UpdateVisibility()
		{
			foreach (Renderer r in s_Visible.ToArray())
			{
				if (r.m_Destroyed || r.isVisible) continue;
				s_Visible.Remove(r);
				r.m_WasVisible = false;
				r.gameObject.SendMessage("OnBecameInvisible");
			}
			s_Visible.RemoveAll(r => r.m_Destroyed);
			foreach (Renderer r in Object.FindObjectsOfType<Renderer>())
				if (!r.m_WasVisible && r.isVisible)
				{
					r.m_WasVisible = true;
					s_Visible.Add(r);
					r.gameObject.SendMessage("OnBecameVisible");
				}
		}

		public Material sharedMaterial
		{
			get { return sharedMaterials.Length > 0 ? sharedMaterials[0] : null; }
		}

		public Material material
		{
			get
			{
				MakeOwnCopies();
				return sharedMaterial;
			}
			set
			{
				Material[] list = sharedMaterials.Length > 0 ? (Material[])sharedMaterials.Clone() : new Material[1];
				list[0] = value;
				sharedMaterials = list;
			}
		}

		public Material[] materials
		{
			get
			{
				MakeOwnCopies();
				return (Material[])sharedMaterials.Clone();
			}
			set
			{
				sharedMaterials = (Material[])value.Clone();
				ownCopies = true;
			}
		}

		void MakeOwnCopies()
		{
			if (ownCopies)
				return;
			ownCopies = true;
			Material[] list = new Material[sharedMaterials.Length];
			for (int i = 0; i < list.Length; i++)
				list[i] = sharedMaterials[i] != null ? new Material(sharedMaterials[i]) : null;
			sharedMaterials = list;
		}
	}

	public class MeshRenderer : Renderer
	{
	}

	public class SkinnedMeshRenderer : Renderer
	{
	}

	public enum LightShadows
	{
		None = 0,
		Hard = 1,
		Soft = 2
	}

	public class Light : Behaviour
	{
		public LightShadows shadows;
	}

	public class Projector : Behaviour
	{
		public Material material;
	}
}

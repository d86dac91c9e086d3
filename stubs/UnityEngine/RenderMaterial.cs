// Stand-in for Unity's Renderer, MeshRenderer, SkinnedMeshRenderer, Material, Shader and Mesh (engine not on this machine).
using System.Collections.Generic;

namespace UnityEngine
{
	public class Renderer : Component
	{
		Material[] mShared = new Material[0];
		bool mOwn;

		// A renderer with no material (placeholder) hands out a blank one.
		public Material sharedMaterial
		{
			get { if (mShared.Length == 0) mShared = new[] { new Material((Shader)null) }; return mShared[0]; }
			set { mShared = new[] { value }; mOwn = false; }
		}
		public Material[] sharedMaterials
		{
			get { return (Material[])mShared.Clone(); }
			set { mShared = value == null ? new Material[0] : (Material[])value.Clone(); mOwn = false; }
		}
		// Reading material(s) gives this renderer its own copies, once.
		public Material material
		{
			get { MakeOwn(); return sharedMaterial; }
			set { sharedMaterial = value; mOwn = true; }
		}
		public Material[] materials
		{
			get { MakeOwn(); return sharedMaterials; }
			set { sharedMaterials = value; mOwn = true; }
		}
		void MakeOwn()
		{
			if (mOwn) return;
			if (mShared.Length == 0) mShared = new[] { new Material((Shader)null) };
			for (int i = 0; i < mShared.Length; i++)
				if (mShared[i] != null) mShared[i] = new Material(mShared[i]) { name = mShared[i].name + " (Instance)" };
			mOwn = true;
		}
	}

	public class MeshRenderer : Renderer { }

	public class SkinnedMeshRenderer : Renderer
	{
		Mesh mMesh;
		public Transform[] bones = new Transform[0];
		public bool updateWhenOffscreen;
		// A placeholder renderer holds a blank mesh.
		public Mesh sharedMesh
		{
			get { if (mMesh == null) mMesh = new Mesh { name = gameObject != null ? gameObject.name : "Mesh" }; return mMesh; }
			set { mMesh = value; }
		}
		public void BakeMesh(Mesh mesh) { mesh.name = sharedMesh.name; }
	}

	// A mesh here has no geometry but its bounds: a collider treats it as the quad over them in their XY plane, a unit quad at its
	// origin unless the content gives the mesh other bounds.
	public class Mesh : Object
	{
		public Bounds bounds = new Bounds(Vector3.zero, new Vector3(1f, 1f, 0f));
	}

	public class Shader : Object
	{
		static Dictionary<string, Shader> sShaders = new Dictionary<string, Shader>();
		public static Shader Find(string name)
		{
			if (name == null) return null;
			Shader s;
			if (!sShaders.TryGetValue(name, out s)) sShaders[name] = s = new Shader { name = name };
			return s;
		}
	}

	public class Material : Object
	{
		Dictionary<string, object> mProps = new Dictionary<string, object>();
		Shader mShader;

		public Material(Shader shader) { mShader = shader; name = ""; }
		public Material(Material source)
		{
			mShader = source.mShader; name = source.name;
			mProps = new Dictionary<string, object>(source.mProps);
		}

		public Shader shader
		{
			get { return mShader ?? (mShader = Shader.Find("Standard")); }
			set { mShader = value; }
		}
		public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }
		public Texture mainTexture { get { return GetTexture("_MainTex"); } set { SetTexture("_MainTex", value); } }

		// Properties the material holds are those set on it.
		public bool HasProperty(string n) { return mProps.ContainsKey(n); }
		public void SetColor(string n, Color c) { mProps[n] = c; }
		Color GetColor(string n) { object o; return mProps.TryGetValue(n, out o) && o is Color ? (Color)o : Color.white; }
		public void SetTexture(string n, Texture t) { mProps[n] = t; }
		public Texture GetTexture(string n) { object o; return mProps.TryGetValue(n, out o) ? o as Texture : null; }
	}
}

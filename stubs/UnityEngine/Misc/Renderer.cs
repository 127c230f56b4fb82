// Stand-in for Unity's renderers: Renderer, MeshRenderer, TrailRenderer, Material, and ParticleSystem. Nothing
// is drawn: a renderer keeps its enabled flag and its own material (with its colour); having no mesh, its bounds
// are an empty box at its position.
namespace UnityEngine
{
	public class Material : Object
	{
		private Color _color = Color.white;

		internal Material()
		{
		}

		public Color color
		{
			get { return _color; }
			set { _color = value; }
		}
	}

	public class Renderer : Component
	{
		private bool _enabled = true;
		private Material _material;

		public bool enabled
		{
			get { return _enabled; }
			set { _enabled = value; }
		}

		public Material material
		{
			get
			{
				if (_material == null)
					_material = new Material { name = gameObject.name + " (Instance)" };
				return _material;
			}
		}

		public Bounds bounds
		{
			get { return new Bounds(transform.position, Vector3.zero); }
		}
	}

	public class MeshRenderer : Renderer
	{
	}

	public class TrailRenderer : Renderer
	{
	}

	public class ParticleSystem : Component
	{
	}
}

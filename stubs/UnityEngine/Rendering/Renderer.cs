// Stand-in for the Unity engine (UnityEngine): Renderer, MeshRenderer, LineRenderer.
// Holders of what is set (enabled, materials, line points and widths); nothing is drawn.
namespace UnityEngine
{
    public class Renderer : Component
    {
        // The renderer's materials, one per sub-mesh; a prefab may list them under this name.
        private Material[] _sharedMaterials = new Material[] { new Material { name = "Default-Material" } };
        private bool _instanced;

        public bool enabled = true;

        // No mesh is loaded, so the world bounds are an empty box at the object's position.
        public Bounds bounds
        {
            get { return new Bounds(transform.position, Vector3.zero); }
        }

        public Material sharedMaterial
        {
            get { return _sharedMaterials.Length > 0 ? _sharedMaterials[0] : null; }
        }

        // As in the engine, reading material(s) gives this renderer its own copies of the shared materials.
        public Material material
        {
            get
            {
                MakeInstances();
                return _sharedMaterials.Length > 0 ? _sharedMaterials[0] : null;
            }
            set
            {
                if (_sharedMaterials.Length == 0)
                {
                    _sharedMaterials = new Material[1];
                }
                _sharedMaterials[0] = value;
            }
        }

        public Material[] materials
        {
            get
            {
                MakeInstances();
                return (Material[])_sharedMaterials.Clone();
            }
        }

        private void MakeInstances()
        {
            if (_instanced)
            {
                return;
            }
            for (int i = 0; i < _sharedMaterials.Length; i++)
            {
                if (_sharedMaterials[i] != null)
                {
                    _sharedMaterials[i] = new Material(_sharedMaterials[i]);
                }
            }
            _instanced = true;
        }
    }

    public class MeshRenderer : Renderer
    {
    }

    public class LineRenderer : Renderer
    {
        private Vector3[] _positions = new Vector3[2];

        public Color startColor = Color.white;
        public Color endColor = Color.white;
        public float startWidth = 1f;
        public float endWidth = 1f;

        public void SetPosition(int index, Vector3 position)
        {
            if (index >= _positions.Length)
            {
                System.Array.Resize(ref _positions, index + 1);
            }
            _positions[index] = position;
        }
    }
}

// Stand-in for Unity's rendering types, written from the project's own calls (not Unity's source).
// Nothing is drawn: they keep what is set.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Texture : Object
    {
    }

    public class Sprite : Object
    {
    }

    public class Mesh : Object
    {
    }

    public class Shader : Object
    {
    }

    public class Material : Object
    {
        public Texture mainTexture;
        Dictionary<string, Vector2> offsets = new Dictionary<string, Vector2>();

        // The renderer that made this material as its own copy.
        internal Renderer instanceOf;

        public Material(Shader shader) { }

        public Material(Material source)
        {
            name = source.name;
            mainTexture = source.mainTexture;
            offsets = new Dictionary<string, Vector2>(source.offsets);
        }

        public void SetTextureOffset(string name, Vector2 value) { offsets[name] = value; }

        public Vector2 GetTextureOffset(string name)
        {
            Vector2 value;
            return offsets.TryGetValue(name, out value) ? value : Vector2.zero;
        }
    }

    public class Renderer : Component
    {
        public bool enabled = true;
        Material shared;

        public Material sharedMaterial
        {
            get { return shared; }
            set { shared = value; }
        }

        // The first read makes this renderer its own copy of the shared material.
        public Material material
        {
            get
            {
                if (shared != null && shared.instanceOf != this)
                {
                    shared = new Material(shared) { name = shared.name + " (Instance)" };
                    shared.instanceOf = this;
                }
                return shared;
            }
        }
    }

    public class MeshRenderer : Renderer
    {
    }

    public class TrailRenderer : Renderer
    {
        public bool autodestruct;
    }

    public class LineRenderer : Renderer
    {
        Vector3[] positions = new Vector3[2];

        public void SetPosition(int index, Vector3 position) { positions[index] = position; }
        public Vector3 GetPosition(int index) { return positions[index]; }
    }

    public class MeshFilter : Component
    {
        public Mesh sharedMesh;
    }
}

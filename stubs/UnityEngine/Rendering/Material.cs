// Stand-in for the Unity engine (UnityEngine): Material and Shader. A material keeps its colour and the
// values set on it; a shader is a named placeholder.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Material : Object
    {
        private readonly Dictionary<string, float> _floats = new Dictionary<string, float>();

        public Shader shader;
        public Color color = Color.white;

        public Material(Shader shader)
        {
            this.shader = shader;
            name = shader != null ? shader.name : string.Empty;
        }

        internal Material(Material source)
        {
            shader = source.shader;
            color = source.color;
            name = source.name;
            foreach (KeyValuePair<string, float> pair in source._floats)
            {
                _floats[pair.Key] = pair.Value;
            }
        }

        internal Material()
        {
        }

        public void SetFloat(string propertyName, float value)
        {
            _floats[propertyName] = value;
        }
    }

    public class Shader : Object
    {
        private static readonly Dictionary<string, Shader> Shaders = new Dictionary<string, Shader>();

        private Shader()
        {
        }

        public static Shader Find(string shaderName)
        {
            Shader shader;
            // Any name gives a shader in this stub, unlike Unity, where Shader.Find returns null
            // for a shader it cannot find.
            if (!Shaders.TryGetValue(shaderName, out shader))
            {
                shader = new Shader();
                shader.name = shaderName;
                Shaders[shaderName] = shader;
            }
            return shader;
        }
    }
}

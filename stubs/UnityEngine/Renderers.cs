// Stand-in for Unity's renderers, materials and shaders, written for this project from Unity's documented behaviour; not the real library. Nothing is drawn.
using System.Collections.Generic;

namespace UnityEngine
{
    #region Shader

    /// <summary>A shader known by name only.</summary>
    public class Shader : Object
    {
        private static readonly Dictionary<string, Shader> s_Shaders = new Dictionary<string, Shader>();

        /// <summary>The shader of that name, made on first request.</summary>
        public static Shader Find(string pName)
        {
            if (!s_Shaders.TryGetValue(pName, out Shader lShader))
            {
                lShader = new Shader { name = pName };
                s_Shaders[pName] = lShader;
            }
            return lShader;
        }
    }

    #endregion

    #region Material

    /// <summary>Keeps the values set by name, keywords and render queue. "_Color" starts white.</summary>
    public class Material : Object
    {
        private const string _COLOR = "_Color";

        private readonly Dictionary<string, float> _Floats = new Dictionary<string, float>();
        private readonly Dictionary<string, Color> _Colors = new Dictionary<string, Color>();
        private readonly HashSet<string> _Keywords = new HashSet<string>();

        public Shader shader;
        public int renderQueue = 2000;

        /// <summary>The renderer this material was instanced for by Renderer.material(s).</summary>
        internal Renderer Owner;

        public Material(Shader pShader)
        {
            shader = pShader;
            name = pShader != null ? pShader.name : "Material";
            _Colors[_COLOR] = Color.white;
        }

        public Material(Material pSource)
        {
            shader = pSource.shader;
            name = pSource.name + " (Instance)";
            renderQueue = pSource.renderQueue;
            _Floats = new Dictionary<string, float>(pSource._Floats);
            _Colors = new Dictionary<string, Color>(pSource._Colors);
            _Keywords = new HashSet<string>(pSource._Keywords);
        }

        public Color color
        {
            get => GetColor(_COLOR);
            set => SetColor(_COLOR, value);
        }

        public bool HasProperty(string pName) => _Floats.ContainsKey(pName) || _Colors.ContainsKey(pName);
        public void SetFloat(string pName, float pValue) => _Floats[pName] = pValue;
        public void SetInt(string pName, int pValue) => _Floats[pName] = pValue;
        public void SetColor(string pName, Color pValue) => _Colors[pName] = pValue;
        public Color GetColor(string pName) => _Colors.TryGetValue(pName, out Color lValue) ? lValue : default;
        public void EnableKeyword(string pKeyword) => _Keywords.Add(pKeyword);
        public void DisableKeyword(string pKeyword) => _Keywords.Remove(pKeyword);
    }

    #endregion

    #region Renderer

    /// <summary>
    /// Base renderer. material / materials give this renderer's own copies (made on first access, as
    /// Unity does). bounds is localBounds placed by the transform (position, |lossyScale|, rotation
    /// ignored).
    /// </summary>
    public class Renderer : Component
    {
        private Material[] _Materials = new Material[0];

        public bool enabled { get; set; } = true;
        public int sortingOrder;
        public virtual Bounds localBounds { get; }

        public Bounds bounds
        {
            get
            {
                Bounds lLocal = localBounds;
                Vector3 lScale = transform.lossyScale;
                Vector3 lAbs = new Vector3(Mathf.Abs(lScale.x), Mathf.Abs(lScale.y), Mathf.Abs(lScale.z));
                return new Bounds(transform.position + Vector3.Scale(lLocal.center, lScale), Vector3.Scale(lLocal.size, lAbs));
            }
        }

        public Material material
        {
            get => _Materials.Length > 0 ? OwnMaterial(0) : null;
            set => _Materials = new[] { value };
        }

        public Material[] materials
        {
            get
            {
                Material[] lResult = new Material[_Materials.Length];
                for (int i = 0; i < lResult.Length; i++)
                {
                    lResult[i] = OwnMaterial(i);
                }
                return lResult;
            }
        }

        private Material OwnMaterial(int pIndex)
        {
            Material lMaterial = _Materials[pIndex];
            if (lMaterial != null && lMaterial.Owner != this)
            {
                lMaterial = new Material(lMaterial) { Owner = this };
                _Materials[pIndex] = lMaterial;
            }
            return lMaterial;
        }
    }

    #endregion

    #region SpriteRenderer

    /// <summary>
    /// Sprite renderer with the default sprite material. There are no sprite images here: size
    /// (1 × 1 by default) stands for the sprite's size and gives the bounds.
    /// </summary>
    public class SpriteRenderer : Renderer
    {
        public Color color = Color.white;
        public Vector2 size = Vector2.one;

        public SpriteRenderer()
        {
            material = new Material(Shader.Find("Sprites/Default")) { renderQueue = 3000 };
        }

        public override Bounds localBounds => new Bounds(Vector3.zero, size);
    }

    #endregion

    #region LineRenderer

    /// <summary>Holds its points and widths.</summary>
    public class LineRenderer : Renderer
    {
        private Vector3[] _Positions = new Vector3[0];

        public float startWidth = 1f;
        public float endWidth = 1f;

        public int positionCount
        {
            get => _Positions.Length;
            set => System.Array.Resize(ref _Positions, value);
        }

        public Vector3 GetPosition(int pIndex) => _Positions[pIndex];

        /// <summary>Copies as many points as positionCount holds.</summary>
        public void SetPositions(Vector3[] pPositions)
        {
            System.Array.Copy(pPositions, _Positions, Mathf.Min(pPositions.Length, _Positions.Length));
        }
    }

    #endregion

    #region SkinnedMeshRenderer

    /// <summary>No mesh here: localBounds stays empty, so bounds is a point at the transform.</summary>
    public class SkinnedMeshRenderer : Renderer
    {
    }

    #endregion
}

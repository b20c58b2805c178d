// Stand-in for the Unity engine (headless, no rendering, no sound): built-in components, assets and 2D picking.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public float orthographicSize = 5f;
        public float aspect { get { return (float)Screen.width / Screen.height; } }

        public static Camera main
        {
            get
            {
                var cams = EngineHost.objects.Where(g => !g.destroyed && g.activeInHierarchy).SelectMany(g => g.components.OfType<Camera>()).Where(c => c.enabled).ToList();
                // Falls back to any enabled camera when none is tagged MainCamera; Unity returns
                // null in that case.
                return cams.FirstOrDefault(c => c.tag == "MainCamera") ?? cams.FirstOrDefault();
            }
        }

        /// <summary>
        /// Assumes an orthographic, unrotated camera, so the screen centre maps to the camera's own
        /// x and y; Unity also handles perspective cameras and camera rotation.
        /// </summary>
        public Vector3 ScreenToWorldPoint(Vector3 p)
        {
            Vector3 c = transform.position;
            return new Vector3(c.x + (p.x / Screen.width * 2f - 1f) * orthographicSize * aspect, c.y + (p.y / Screen.height * 2f - 1f) * orthographicSize, c.z + p.z);
        }
        public Ray ScreenPointToRay(Vector3 p) { Vector3 o = ScreenToWorldPoint(p); o.z = transform.position.z; return new Ray(o, new Vector3(0, 0, 1)); }
    }

    public struct Ray
    {
        public Vector3 origin, direction;
        public Ray(Vector3 origin, Vector3 direction) { this.origin = origin; this.direction = direction; }
    }

    public class Collider2D : Behaviour
    {
        public Vector2 offset;
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = Vector2.one;
    }

    public struct RaycastHit2D
    {
        public Collider2D collider { get; internal set; }
    }

    public static class Physics2D
    {
        /// <summary>
        /// Only tests whether origin lies inside each enabled BoxCollider2D's scaled, unrotated box
        /// and ignores direction; Unity casts along the direction against every 2D collider shape
        /// and sorts the hits by distance.
        /// </summary>
        public static RaycastHit2D[] RaycastAll(Vector2 origin, Vector2 direction)
        {
            var hits = new List<RaycastHit2D>();
            foreach (GameObject go in EngineHost.objects)
                if (!go.destroyed && go.activeInHierarchy)
                    foreach (BoxCollider2D b in go.components.OfType<BoxCollider2D>())
                    {
                        Vector3 s = b.transform.localScale, p = b.transform.position;
                        float cx = p.x + b.offset.x * s.x, cy = p.y + b.offset.y * s.y;
                        if (b.enabled && Mathf.Abs(origin.x - cx) <= Mathf.Abs(b.size.x * s.x) / 2f && Mathf.Abs(origin.y - cy) <= Mathf.Abs(b.size.y * s.y) / 2f)
                            hits.Add(new RaycastHit2D { collider = b });
                    }
            return hits.ToArray();
        }
    }

    public class Material : Object
    {
        public Color color = Color.white;
        public Material(Material source) { color = source.color; name = source.name; }
        internal Material() { }
    }

    public class Renderer : Component
    {
        internal Material mat;
        public Material material { get { return mat ?? (mat = new Material()); } set { mat = value; } }
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color = Color.white;
    }

    public class Texture : Object
    {
        public virtual int width { get; set; }
        public virtual int height { get; set; }
    }

    public class Texture2D : Texture
    {
        public Texture2D(int width, int height) { this.width = width; this.height = height; }
    }

    public class Sprite : Object
    {
        public Texture2D texture { get; private set; }
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
        {
            return new Sprite { texture = texture, name = texture.name };
        }
    }

    public class TextAsset : Object
    {
        public string text { get; private set; }
        public TextAsset(string text) { this.text = text; }
    }

    public class Animator : Behaviour
    {
        public string CurrentState { get; private set; }
        public void Rebind() { CurrentState = null; }
        public void Play(string stateName) { CurrentState = stateName; }
    }

    public class ParticleSystem : Component
    {
        bool emissionEnabled = true;
        public bool isPlaying { get; private set; }
        public EmissionModule emission { get { return new EmissionModule(this); } }

        public void Play(bool withChildren = true)
        {
            foreach (ParticleSystem p in withChildren ? GetComponentsInChildren<ParticleSystem>(true) : new[] { this }) p.isPlaying = true;
        }

        public struct EmissionModule
        {
            readonly ParticleSystem system;
            internal EmissionModule(ParticleSystem system) { this.system = system; }
            public bool enabled { get { return system.emissionEnabled; } set { system.emissionEnabled = value; } }
        }
    }
}

// A plain stand-in for the Unity engine (not Unity): rendering, camera, animator, audio, particles
// and the UI types, with no drawing and no sound.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Material
    {
        public Color color { get; set; } = Color.white;
    }

    public class Renderer : Component
    {
        Material m_material;

        public bool enabled { get; set; } = true;
        public Material material { get { return m_material ?? (m_material = new Material()); } }

        /// <summary>
        /// True while enabled, active, and within one unit of an enabled camera's view.
        /// </summary>
        public bool isVisible
        {
            get
            {
                if (!enabled || !gameObject.activeInHierarchy) return false;
                foreach (Camera camera in Physics2D.Live<Camera>())
                {
                    Vector3 d = transform.position - camera.transform.position;
                    float halfHeight = camera.orthographicSize;
                    float halfWidth = halfHeight * Screen.width / Screen.height;
                    if (Math.Abs(d.x) <= halfWidth + 1 && Math.Abs(d.y) <= halfHeight + 1) return true;
                }
                return false;
            }
        }

        internal override void Cloned(Dictionary<Object, Object> map)
        {
            if (m_material != null) m_material = new Material { color = m_material.color };
        }
    }

    public class SpriteRenderer : Renderer
    {
        public Color color { get; set; } = Color.white;
    }

    public class Sprite : Object { }

    public class Camera : Behaviour
    {
        public float orthographicSize { get; set; } = 5;
    }

    public struct AnimatorStateInfo
    {
        public float normalizedTime { get; internal set; }
    }

    /// <summary>
    /// Parameters only; with no clips, the state's time is the seconds since a bool or trigger last
    /// changed, times speed.
    /// </summary>
    public class Animator : Behaviour
    {
        Dictionary<string, object> parameters = new Dictionary<string, object>();
        float changedAt;

        public float speed { get; set; } = 1;

        public void SetBool(string name, bool value)
        {
            if (GetBool(name) != value) changedAt = Time.time;
            parameters[name] = value;
        }

        public bool GetBool(string name)
        {
            object value;
            return parameters.TryGetValue(name, out value) && value is bool && (bool)value;
        }

        public void SetTrigger(string name) { SetBool(name, true); }

        public void SetFloat(string name, float value) { parameters[name] = value; }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            return new AnimatorStateInfo { normalizedTime = (Time.time - changedAt) * speed };
        }

        internal override void Cloned(Dictionary<Object, Object> map)
        {
            parameters = new Dictionary<string, object>(parameters);
        }
    }

    /// <summary>
    /// A blank clip; it lasts one second.
    /// </summary>
    public class AudioClip : Object
    {
        public float length { get { return 1; } }
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip { get; set; }
        public bool isPlaying { get; private set; }

        public void Play() { isPlaying = true; }
        public void Stop() { isPlaying = false; }

        /// <summary>
        /// Plays the clip without making it this source's clip.
        /// </summary>
        public void PlayOneShot(AudioClip clip) { isPlaying = true; }

        /// <summary>
        /// Plays the clip on a new object at the position, removed when the clip ends.
        /// </summary>
        public static void PlayClipAtPoint(AudioClip clip, Vector3 position)
        {
            var go = new GameObject("One shot audio");
            go.transform.position = position;
            AudioSource source = go.AddComponent<AudioSource>();
            source.clip = clip;
            source.Play();
            Destroy(go, clip.length);
        }
    }

    public enum ParticleSystemTriggerEventType
    {
        Inside
    }

    /// <summary>
    /// While playing, emits 20 particles a second that fly at 5 units a second along the object's
    /// angle and live 1 s; particles inside a trigger collider send OnParticleTrigger.
    /// </summary>
    public class ParticleSystem : Component
    {
        List<Particle> particles = new List<Particle>();
        TriggerModule m_trigger = new TriggerModule();
        float toEmit;

        public bool isPlaying { get; private set; }
        public TriggerModule trigger { get { return m_trigger; } }

        public struct Particle
        {
            public Vector3 position { get; set; }
            internal Vector3 velocity;
            internal float age;
        }

        public class TriggerModule
        {
            internal List<Collider2D> colliders = new List<Collider2D>();

            public void SetCollider(int index, Component collider)
            {
                while (colliders.Count <= index) colliders.Add(null);
                colliders[index] = (Collider2D)collider;
            }
        }

        public void Play() { isPlaying = true; }
        public void Stop() { isPlaying = false; }

        public int GetTriggerParticles(ParticleSystemTriggerEventType type, List<Particle> list)
        {
            list.Clear();
            list.AddRange(particles.FindAll(Inside));
            return list.Count;
        }

        bool Inside(Particle p)
        {
            foreach (Collider2D c in m_trigger.colliders)
            {
                if (c == null || !c.enabled || !c.gameObject.activeInHierarchy) continue;
                if (c.bounds.Contains(p.position)) return true;
            }
            return false;
        }

        internal static void Step()
        {
            foreach (ParticleSystem system in Physics2D.Live<ParticleSystem>())
            {
                if (system.isPlaying)
                {
                    float angle = system.transform.rotation.z * Mathf.PI / 180;
                    for (system.toEmit += 20 * Time.deltaTime; system.toEmit >= 1; system.toEmit--)
                    {
                        system.particles.Add(new Particle { position = system.transform.position, velocity = new Vector3(Mathf.Cos(angle), Mathf.Sin(angle)) * 5 });
                    }
                }
                system.particles = system.particles.ConvertAll(p => new Particle { position = p.position + p.velocity * Time.deltaTime, velocity = p.velocity, age = p.age + Time.deltaTime });
                system.particles.RemoveAll(p => p.age > 1);
                if (system.particles.Exists(system.Inside)) system.gameObject.SendMessage("OnParticleTrigger");
            }
        }

        internal override void Cloned(Dictionary<Object, Object> map)
        {
            particles = new List<Particle>();
            m_trigger = new TriggerModule();
        }
    }
}

namespace UnityEngine.UI
{
    public class Text : MonoBehaviour
    {
        public string text { get; set; } = "";
        public Color color { get; set; } = Color.white;
    }

    public class Image : MonoBehaviour
    {
        public Sprite sprite { get; set; }
        public float fillAmount { get; set; } = 1;
        public Color color { get; set; } = Color.white;
    }

    public class Toggle : MonoBehaviour
    {
        public bool isOn { get; set; }
    }

    public class Slider : MonoBehaviour
    {
        public float value { get; set; }
    }
}

namespace UnityEngine.EventSystems
{
    public class BaseEventData { }

    public class PointerEventData : BaseEventData
    {
        public Vector2 position { get; set; }
    }
}

// Stand-in for the Unity engine (not Unity's code): physics, sprites, animator, sound, camera and UI text.
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine {
    public class Rigidbody2D : Component {
        public void MovePosition(Vector2 position) {
            transform.position = position;
        }
    }

    // Two colliders touch when their world positions are less than half a unit apart on both axes.
    public class Collider2D : Behaviour {
    }

    public class BoxCollider2D : Collider2D {
    }

    public class CircleCollider2D : Collider2D {
    }

    // The art is missing: the text renderer draws each sprite as this one-character placeholder.
    public class SpriteRenderer : Behaviour {
        public char glyph = '?';
    }

    public class Animator : Behaviour {
        Dictionary<string, int> integers = new Dictionary<string, int>();
        Dictionary<string, bool> bools = new Dictionary<string, bool>();
        Dictionary<string, (float length, string endEvent)> clips = new Dictionary<string, (float, string)>();

        // Set by the scene: the clip a trigger plays, and the method its end calls on the object (an animation event).
        public void AddClip(string trigger, float length, string endEvent) {
            clips[trigger] = (length, endEvent);
        }

        public void SetInteger(string name, int value) {
            integers[name] = value;
        }

        public int GetInteger(string name) {
            return integers.TryGetValue(name, out int value) ? value : 0;
        }

        public void SetBool(string name, bool value) {
            bools[name] = value;
        }

        public bool GetBool(string name) {
            return bools.TryGetValue(name, out bool value) && value;
        }

        public void SetTrigger(string name) {
            if (clips.TryGetValue(name, out var clip)) {
                Engine.StartCoroutine(gameObject, play(clip.length, clip.endEvent));
            }
        }

        IEnumerator play(float length, string endEvent) {
            yield return new WaitForSeconds(length);
            foreach (MonoBehaviour behaviour in gameObject.components.OfType<MonoBehaviour>().ToArray()) {
                Engine.Call(behaviour, endEvent);
            }
        }
    }

    // A named placeholder: there is no sound data.
    public class AudioClip : Object {
        public AudioClip(string name) {
            this.name = name;
        }
    }

    public class AudioSource : Behaviour {
        public static AudioClip lastPlayed;
        public AudioClip clip;
        public float volume = 1f;
        public readonly List<AudioClip> played = new List<AudioClip>();
        bool paused;

        public bool isPlaying { get; private set; }

        public void Play() {
            isPlaying = true;
            paused = false;
        }

        public void Pause() {
            paused = isPlaying;
            isPlaying = false;
        }

        public void UnPause() {
            isPlaying = isPlaying || paused;
            paused = false;
        }

        public void PlayOneShot(AudioClip clip, float volumeScale) {
            played.Add(clip);
            lastPlayed = clip;
        }

        internal string state {
            get { return isPlaying ? "playing" : paused ? "paused" : "stopped"; }
        }
    }

    public class Camera : Behaviour {
        public Rect rect = new Rect { width = 1f, height = 1f };
    }
}

namespace UnityEngine.UI {
    public class Text : Behaviour {
        public string text = "";
        public int fontSize = 14;
    }
}

// Stand-in for the Unity engine: the components the game's scripts use, doing only what they rely
// on. Nothing is drawn and no sound is made; what a player would see or hear is printed.
using System;

namespace UnityEngine
{
    /// <summary>
    /// The rotation is its object's z angle in degrees.
    /// </summary>
    public class Rigidbody2D : Component
    {
        public float rotation
        {
            get { return transform.eulerAngles.z; }
        }

        public void MoveRotation(float angle)
        {
            transform.eulerAngles = new Vector3(0f, 0f, angle);
        }
    }

    /// <summary>
    /// A circle trigger around its object's position.
    /// </summary>
    public class Collider2D : Component
    {
        public float radius = 0.5f;
    }

    /// <summary>
    /// Its time grows by deltaTime times pitch each frame while it plays.
    /// </summary>
    public class AudioSource : Component
    {
        public float time;
        public float pitch = 1f;

        public bool isPlaying { get; private set; }

        public void Play()
        {
            time = 0f;
            isPlaying = true;
            Engine.Show(gameObject, " playing");
        }

        public void Stop()
        {
            if (isPlaying)
                Engine.Show(gameObject, " stopped");
            isPlaying = false;
        }
    }

    public struct AnimatorStateInfo
    {
        public int fullPathHash;
    }

    /// <summary>
    /// Remembers the full path of the state last played, in the base layer; a state never ends.
    /// </summary>
    public class Animator : Behaviour
    {
        int state;

        public void Play(string stateName)
        {
            state = StringToHash("Base Layer." + stateName);
            Engine.Show(gameObject, " plays " + stateName);
        }

        public void SetTrigger(string name)
        {
            Engine.Show(gameObject, " trigger " + name);
        }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            return new AnimatorStateInfo { fullPathHash = state };
        }

        public static int StringToHash(string name)
        {
            return name.GetHashCode();
        }
    }

    /// <summary>
    /// An orthographic camera of size 5 on a 16:9 screen, looking from its transform's position.
    /// </summary>
    public class Camera : Component
    {
        public Vector3 ViewportToWorldPoint(Vector3 position)
        {
            Vector3 at = transform.position;
            return new Vector3(at.x + (position.x - 0.5f) * 10f * 16f / 9f, at.y + (position.y - 0.5f) * 10f, at.z + position.z);
        }
    }

    public class SpriteRenderer : Component
    {
        public Color color = Color.white;
    }

    public class TextMesh : Component
    {
        string shown;

        public string text
        {
            get { return shown; }
            set { shown = Engine.NewText(gameObject, shown, value); }
        }
    }

    public class Texture : Object
    {
    }

    public struct WebCamDevice
    {
        public string name;
        public bool isFrontFacing;
    }

    /// <summary>
    /// A device stand-in: the texture of the named device, with no image.
    /// </summary>
    public class WebCamTexture : Texture
    {
        /// <summary>
        /// One stand-in device that is not front-facing, unless set otherwise.
        /// </summary>
        public static WebCamDevice[] devices = { new WebCamDevice { name = "Stand-in webcam" } };

        public WebCamTexture(string deviceName)
        {
            name = deviceName;
        }

        public void Play()
        {
        }

        public void Stop()
        {
        }
    }

    public class HideInInspector : Attribute
    {
    }
}

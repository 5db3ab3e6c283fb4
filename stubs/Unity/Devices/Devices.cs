// Stands in for Unity's devices and renderer parts: the camera feed (WebCamTexture gives frames
// of its size showing the picture the host put before the camera, or blank ones), sound (an AudioSource plays for its clip's length), and cameras, lights,
// materials, renderers and colliders that only keep their values.
using System;

namespace UnityEngine
{
    public struct WebCamDevice
    {
        public string name { get; internal set; }

        public bool isFrontFacing { get; internal set; }
    }

    public class WebCamTexture : Texture
    {
        private bool playing;

        public WebCamTexture(string deviceName, int requestedWidth, int requestedHeight)
        {
            this.deviceName = deviceName;
            // The requested size becomes the frame size at once, whereas Unity treats it as a
            // request and the device may deliver another resolution.
            width = requestedWidth;
            height = requestedHeight;
        }

        public WebCamTexture(string deviceName, int requestedWidth, int requestedHeight, int requestedFPS)
            : this(deviceName, requestedWidth, requestedHeight) { }

        /// <summary>What the cameras see (the host's photo command), stretched over each frame;
        /// null: nothing, blank frames.</summary>
        public static Texture2D Picture { get; set; }

        /// <summary>
        /// Always the same two devices, a back one and a front-facing one, whatever the machine
        /// has; Unity lists the cameras actually present.
        /// </summary>
        public static WebCamDevice[] devices
        {
            get { return new[] { new WebCamDevice { name = "back" }, new WebCamDevice { name = "front", isFrontFacing = true } }; }
        }

        public string deviceName { get; private set; }

        public bool isPlaying { get { return playing; } }

        public void Play() { playing = true; }

        public void Pause() { playing = false; }

        public void Stop() { playing = false; }

        public Color[] GetPixels() { return GetPixels(0, 0, width, height); }

        public Color[] GetPixels(int x, int y, int blockWidth, int blockHeight)
        {
            var block = new Color[blockWidth * blockHeight];
            if (Picture == null) return block;
            for (int j = 0; j < blockHeight; j++)
                for (int i = 0; i < blockWidth; i++)
                    block[j * blockWidth + i] = Picture.GetPixel((x + i) * Picture.width / width, (y + j) * Picture.height / height);
            return block;
        }
    }

    public class AudioClip : Object
    {
        public float length { get; set; } = 1f;
    }

    public class AudioSource : Behaviour
    {
        private float endTime = -1;

        public AudioClip clip { get; set; }

        public bool loop { get; set; }

        public bool isPlaying { get { return endTime >= 0 && (loop || Time.time < endTime); } }

        public void Play() { endTime = Time.time + (clip != null ? clip.length : 1f); }

        public void Stop() { endTime = -1; }
    }

    public class Material : Object
    {
        public Color color { get; set; } = Color.white;

        private readonly System.Collections.Generic.Dictionary<string, Color> colors = new System.Collections.Generic.Dictionary<string, Color>();

        public Color GetColor(string name) { return colors.TryGetValue(name, out Color c) ? c : color; }

        public void SetColor(string name, Color value) { colors[name] = value; }
    }

    public class Renderer : Component
    {
        private Material instance;

        /// <summary>
        /// A missing material is made as a new white one on first read, whereas Unity gives a copy
        /// of the renderer's shared material.
        /// </summary>
        public Material material { get { return instance ?? (instance = new Material()); } set { instance = value; } }
    }

    public class MeshRenderer : Renderer { }

    public class Camera : Behaviour
    {
        public float orthographicSize { get; set; } = 5f;
    }

    public class Light : Behaviour
    {
        public Color color { get; set; } = Color.white;
    }

    public class Collider : Behaviour { }

    public class BoxCollider : Collider { }
}

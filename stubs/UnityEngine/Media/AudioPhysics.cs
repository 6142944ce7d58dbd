// Part of the stand-in for the Unity engine: audio (state only, no sound is made) and physics (a tap's collider is hit).
using System;

namespace UnityEngine
{
    public class AudioClip : Object
    {
        public float length;
    }

    public class AudioListener : Behaviour { }

    public class AudioSource : Behaviour
    {
        bool playing, paused;
        float start;
        public AudioClip clip;
        public float volume = 1f, pitch = 1f;
        public bool loop, mute;
        // A clip that is not looping stops once its length has passed.
        public bool isPlaying => playing && !paused && clip != null && (loop || Time.time - start < clip.length / Math.Max(Math.Abs(pitch), 1e-6f));
        public void Play() { playing = true; paused = false; start = Time.time; }
        public void PlayOneShot(AudioClip c) { }
        public void Stop() { playing = false; paused = false; }
        public void Pause() { paused = true; }
    }

    public struct RaycastHit
    {
        public Collider collider;
    }

    // Nothing is drawn, so no ray is traced: a ray hits the collider that a tap holds the pointer over (Input), where
    // that collider is enabled, active and on a layer of the ray's mask, and misses otherwise.
    public static class Physics
    {
        public static bool Raycast(Ray ray, out RaycastHit hitInfo) { return Raycast(ray, out hitInfo, float.PositiveInfinity); }
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask = -5)
        {
            Collider c = Input.UnderPointer;
            bool hit = c && c.enabled && c.gameObject.activeInHierarchy && (layerMask & (1 << c.gameObject.layer)) != 0;
            hitInfo = hit ? new RaycastHit { collider = c } : default;
            return hit;
        }
    }

    public class Collider : Component
    {
        public bool enabled = true;
    }

    public class BoxCollider : Collider { }

    public class SphereCollider : Collider
    {
        public Vector3 center;
        public float radius = 0.5f;
    }

    public class MeshCollider : Collider { }

    public enum FullScreenMovieControlMode { CancelOnInput = 2 }
    public enum FullScreenMovieScalingMode { AspectFill = 2 }

    public static class Handheld
    {
        public static void Vibrate() { }
        public static bool PlayFullScreenMovie(string path, Color bgColor, FullScreenMovieControlMode controlMode, FullScreenMovieScalingMode scalingMode) => true;
    }
}

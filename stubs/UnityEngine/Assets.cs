// Stand-in for the Unity engine's assets and components without behaviour here: Material,
// Texture, MeshRenderer, AudioClip and AudioSource. No sound device is rebuilt: a played clip is
// written to the engine log.
namespace UnityEngine
{
    public class Texture : Object
    {
    }

    public class Material : Object
    {
        public Texture mainTexture;
    }

    public class MeshRenderer : Component
    {
        public Material material;
    }

    public class AudioClip : Object
    {
    }

    public class AudioSource : Component
    {
        public void PlayOneShot(AudioClip clip, float volumeScale)
        {
            Debug.Log("PlayOneShot " + clip.name + " volume " + volumeScale);
        }
    }
}

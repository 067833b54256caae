// Stand-in for the Unity engine (UnityEngine): the hooks through which the frame loop drives the media part.
namespace UnityEngine
{
    public partial class Component
    {
        // Called each time a component that is not a MonoBehaviour becomes enabled on an active GameObject
        // of a live scene (where a MonoBehaviour gets OnEnable): AudioSource.playOnAwake,
        // Animation.playAutomatically, ParticleSystem.playOnAwake.
        internal virtual void EngineOnEnable() { }
    }

    internal static class MediaFrame
    {
        // Once a frame, after LateUpdate and before OnGUI: animations catch up (queued ones start, ended ones
        // stop) and every enabled camera renders (its scripts get OnPostRender).
        internal static void AfterLateUpdate()
        {
            Animation.SyncAll();
            Camera.RenderAll();
        }

        // With Engine.Reset: the media part's static state.
        internal static void Reset()
        {
            RenderTexture.ResetAll();
            AudioListener.ResetAll();
            QualitySettings.antiAliasing = 0;
            GUI.ClickedLabel = null;
        }
    }
}

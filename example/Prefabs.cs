// The prefabs and blank art that Resources.Load finds: the customers (Characters/<model>) with their
// strands, their sounds (Characters/<model>_Sounds), the shampoo bubble, particles, the transition
// material, sounds and textures, all registered with the engine stand-in.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Example
{
    // Where each strand of a customer sits: under the prefab's "head" object, its root at Root (head space),
    // turned by Angle degrees about z so that its local +y ("out of the root") points away from the scalp,
    // its width in localScale.x. Front strands lie slightly in front (+z, toward the camera), back ones behind.
    public static class StrandLayout
    {
        public struct Strand
        {
            public string Name, Tag;
            public Vector3 Root;
            public float Angle, Width;
            public bool Back;
            // World down (for hair that hangs) in the strand's own space.
            public Vector2 Down => new Vector2(-Mathf.Sin(Angle * Mathf.Deg2Rad), -Mathf.Cos(Angle * Mathf.Deg2Rad));
        }

        public static readonly Dictionary<string, Strand[]> Models = new Dictionary<string, Strand[]>
        {
            ["Anton"] = Make(20, 6, 4),
            ["Havanna"] = Make(24, 0, 0),
            ["Mac"] = Make(12, 8, 4),
        };

        static float Lerp(float a, float b, int i, int n) => n < 2 ? (a + b) / 2 : a + (b - a) * i / (n - 1);
        static float Rad(float deg) => deg * Mathf.Deg2Rad;

        static Strand[] Make(int hair, int beard, int mustache)
        {
            var list = new List<Strand>();
            int back = hair / 4, front = hair - back;
            for (int i = 0; i < hair; i++)
            {
                bool isBack = i >= front;
                int j = isBack ? i - front : i, n = isBack ? back : front;
                float a = isBack ? Lerp(155, 25, j, n) : Lerp(170, 10, j, n), r = isBack ? 0.25f : 0.27f;
                // out of the scalp, and the further down the side, the more it hangs down
                float dir = Mathf.Clamp(a + 0.8f * (a - 90), -80, 260);
                list.Add(new Strand
                {
                    Name = $"hair_{i + 1:00}", Tag = "Hair1", Back = isBack, Width = 0.025f, Angle = dir - 90,
                    Root = new Vector3(r * Mathf.Cos(Rad(a)), r * Mathf.Sin(Rad(a)) + 0.03f, isBack ? -0.08f : 0.03f),
                });
            }
            for (int j = 0; j < beard; j++)
            {
                float a = Lerp(215, 325, j, beard);
                list.Add(new Strand
                {
                    Name = $"beard_{j + 1:00}", Tag = "Beard1", Width = 0.02f, Angle = 270 + (a - 270) * 0.4f - 90,
                    Root = new Vector3(0.24f * Mathf.Cos(Rad(a)), 0.24f * Mathf.Sin(Rad(a)) - 0.02f, 0.06f),
                });
            }
            for (int j = 0; j < mustache; j++)
            {
                float x = Lerp(-0.08f, 0.08f, j, mustache);
                list.Add(new Strand { Name = $"mustache_{j + 1:00}", Tag = "Mustache", Width = 0.015f, Angle = (x < 0 ? 250 : 290) - 90, Root = new Vector3(x, -0.13f, 0.12f) });
            }
            return list.ToArray();
        }
    }

    // Holds the animated face parts at their rest pose at the start of each frame, as a playing clip does in
    // Unity, so that FollowAnimation and RotationAnimation add their offsets to the pose instead of piling up.
    public class RestPose : MonoBehaviour
    {
        static readonly string[] Parts = { "head", "face", "l_eyeball", "r_eyeball", "l_eyebrow", "r_eyebrow" };
        readonly List<(Transform t, Vector3 p, Quaternion r)> pose = new List<(Transform, Vector3, Quaternion)>();

        void Awake()
        {
            foreach (var t in GetComponentsInChildren<Transform>(true))
                if (Parts.Contains(t.name)) pose.Add((t, t.localPosition, t.localRotation));
        }

        void Update()
        {
            foreach (var (t, p, r) in pose) if (t != null) { t.localPosition = p; t.localRotation = r; }
        }
    }

    public static class Prefabs
    {
        public static readonly string[] ModelNames = { "Anton", "Havanna", "Mac" };
        static readonly string[] CharacterClips = { "enter", "reaction1", "razor_start", "face_spray_start", "shower_start", "style_start", "select" };

        // Every sound path the game loads (Resources.Load, SoundManager.PlaySoundClip, ToolSounds, ButtonSoundFx,
        // CharacterSounds under Sounds/character_sounds/), with its length in seconds.
        static IEnumerable<(string path, float length)> Sounds()
        {
            foreach (var s in new[] { "ui_button_pressed", "ui_button_down", "ui_startbutton_pressed", "customer_enters", "camera_action",
                "photobooth_background_action", "shave_action2", "comb_action", "scissors_action",
                "hairdry_select", "spray_select", "comb_select", "scissors_select", "grow_select", "shave_select", "razor_select",
                "shower_select", "straightener_select", "curl_select", "frizz_select", "towel_select", "shampoo_select",
                "shampoo_action1", "shampoo_action2", "shampoo_action3", "towel_action_1", "towel_action_2", "towel_action_3",
                "razor_action", "hairdry_action", "shower_action", "grow_action", "spray_action", "curl_action",
                "straightener_action", "frizz_action", "shampoo_loop", "shower_hits_head" })
                yield return ("Sounds/" + s, 1f);
            yield return ("Sounds/hs2_jingle", 3f);
            yield return ("Sounds/hs2_drumloop", 4f);
            foreach (var s in new[] { "Shop-Show", "Shop-Hide", "Shop-Purchase" }) yield return ("Shop/" + s, 1f);
            foreach (var m in ModelNames) foreach (var c in CharacterClips) yield return ("Sounds/character_sounds/" + SoundName(m, c), 1f);
        }

        static string SoundName(string model, string clip) => model.ToLowerInvariant() + "_" + clip;

        public static void RegisterAll()
        {
            foreach (var (path, length) in Sounds()) Engine.RegisterAsset(path, new AudioClip(path.Substring(path.LastIndexOf('/') + 1), length));
            for (int i = 1; i <= 6; i++) Engine.RegisterAsset("PhotoBooth/Textures/PhotoBoothBg" + i, new Texture2D(4, 4) { name = "PhotoBoothBg" + i });
            Engine.RegisterAsset("Materials/TransitionMaterial", Build.Mat(Color.white, "TransitionMaterial"));

            var plane = Build.Obj("ShampooPlane");
            Engine.RegisterAsset("Hair/ShampooPlane", plane);
            plane.transform.localScale = new Vector3(0.06f, 0.06f, 1);
            plane.Look(Color.white).Clips(false, ("shampoo_bounce", 0.3f), ("shampoo_destroy", 0.35f));

            Particles("Particles/ShampooParticle", 1f);
            Particles("Shop/PurchaseGlitter", 3f);

            foreach (var m in ModelNames)
            {
                Character(m);
                var sounds = Build.Obj(m + "_Sounds");
                Engine.RegisterAsset("Characters/" + m + "_Sounds", sounds);
                sounds.With<CharacterSounds>(s => s.soundInformation = CharacterClips.Where(c => c != "select")
                    .Select(c => new CharacterSoundInfo { animationName = c, soundName = SoundName(m, c), delay = c == "enter" ? 0.5f : 0.1f }).ToList());
            }
        }

        public static string SelectSound(string model) => "Sounds/character_sounds/" + SoundName(model, "select");

        static void Particles(string path, float duration)
        {
            var go = Build.Obj(path.Substring(path.LastIndexOf('/') + 1));
            Engine.RegisterAsset(path, go);
            go.With<ParticleSystem>(p => p.duration = duration);
        }

        static readonly Dictionary<string, Color32[]> HairColors = new Dictionary<string, Color32[]>
        {   // root, base, center1, center2, tip
            ["Anton"] = new Color32[] { new Color32(60, 35, 20, 255), new Color32(100, 60, 30, 255), new Color32(120, 75, 40, 255), new Color32(140, 90, 50, 255), new Color32(160, 110, 60, 255) },
            ["Havanna"] = new Color32[] { new Color32(150, 100, 40, 255), new Color32(220, 170, 80, 255), new Color32(230, 185, 95, 255), new Color32(240, 200, 110, 255), new Color32(250, 215, 130, 255) },
            ["Mac"] = new Color32[] { new Color32(110, 40, 20, 255), new Color32(180, 70, 30, 255), new Color32(195, 85, 40, 255), new Color32(210, 100, 50, 255), new Color32(225, 120, 60, 255) },
        };

        // A customer: the root stands at the origin with its Animation (enter first: it plays on enable),
        // the face parts that CharacterAnimation and Accessory find, a HeadHairGroup, and the strands.
        static void Character(string model)
        {
            var root = Build.Obj(model);
            Engine.RegisterAsset("Characters/" + model, root);
            root.Clips(true, ("enter", 2f), ("idle1", 4f), ("idle2", 4f), ("idle3", 4f), ("blink", 0.3f), ("reaction1", 1.5f),
                ("select", 1.5f), ("blowdry", 1f), ("razor_start", 0.5f), ("razor", 1f), ("face_spray_start", 0.5f), ("face_spray", 1f),
                ("shower_start", 0.5f), ("shower", 1f), ("style_start", 0.5f), ("style", 1f), ("photo_faces", 1f));
            root.AddComponent<RestPose>();
            Build.Obj("body", root).Local(0, 1.1f, 0).Look(new Color(0.3f, 0.5f, 0.8f));
            Build.Obj("neck", root).Local(0, 1.55f, 0);
            var head = Build.Obj("head", root).Local(0, 2.0f, 0);
            var face = Build.Obj("face", head).Local(0, -0.05f, 0.05f);
            face.Look(new Color(1f, 0.85f, 0.7f));
            foreach (var (side, x) in new[] { ("l", -0.1f), ("r", 0.1f) })
            {
                Build.Obj(side + "_eyeball", face).Local(x, 0.05f, 0.05f);
                Build.Obj(side + "_eyebrow", face).Local(x, 0.14f, 0.05f);
                Build.Obj(side + "_over_eye", face).Local(x, 0.09f, 0.06f);
                Build.Obj(side + "_under_eye", face).Local(x, 0.01f, 0.06f);
            }
            Build.Obj("nose", face).Local(0, -0.03f, 0.08f);
            Build.Obj("mouth", face).Local(0, -0.12f, 0.06f);
            Build.Obj("HeadHairGroup", head).Look(HairColors[model][1]);

            var colors = HairColors[model];
            var hairMaterial = Build.Mat(Color.white, model + "Hair");
            foreach (var s in StrandLayout.Models[model])
            {
                var strand = Build.Obj(s.Name, head).Tag(s.Tag);
                strand.transform.localPosition = s.Root;
                strand.transform.localRotation = Quaternion.Euler(0, 0, s.Angle);
                strand.transform.localScale = new Vector3(s.Width, 1, 1);
                strand.With<HairInfo>(h =>
                {
                    h.rootColor = colors[0]; h.baseColor = colors[1]; h.centerColor1 = colors[2]; h.centerColor2 = colors[3]; h.tipColor = colors[4];
                    h.hairVariance = 0.1f; h.isBackHair = s.Back;
                });
                strand.AddComponent<MeshFilter>().sharedMesh = new Mesh { name = s.Name };
                strand.AddComponent<MeshRenderer>().sharedMaterial = hairMaterial;
            }
        }
    }
}

/*
 * Runs the two components through a scripted sequence and prints what they do after each step.
 * RunAnchor wires a Ship holding Default Pos, an Anchor with a Rigidbody and a "bottom att" child,
 * and a Splash into an AnchorSplashExploration. It sends Awake once, then 30 Updates, setting the
 * rope length itself on each frame. RunMeshCombiner lays a Deck of one-triangle pieces, steps the
 * combiner's inspector, and uses the shared pieces list to report which renderers end up switched
 * off.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEditor;
using UnityEngine;

namespace explorationbridge
{
    // Does Unity's part: builds the objects, fills their inspector fields, sends Awake and Update, clicks the inspector's buttons.
    public static class Program
    {
        /// <summary>
        /// Every renderer that Piece creates, in creation order; RunMeshCombiner reads their
        /// enabled flags to list the pieces that were switched off.
        /// </summary>
        private static readonly List<MeshRenderer> pieces = new List<MeshRenderer>();

        public static void Main()
        {
            RunAnchor();
            RunMeshCombiner();
        }

        private static void RunAnchor()
        {
            Transform defaultPos = new GameObject("Default Pos").transform;
            // The Ship is the parent so that exploration.ship can be read back from
            // defaultPos.parent. With worldPositionStays false and the Ship at the origin, the
            // local position set next is also the world position.
            defaultPos.SetParent(new GameObject("Ship").transform, false);
            defaultPos.localPosition = new Vector3(0f, 3f, 4f);
            GameObject anchor = new GameObject("Anchor");
            Transform bottom = new GameObject("bottom att").transform;
            bottom.SetParent(anchor.transform, false);
            bottom.localPosition = new Vector3(0f, -0.5f, 0f);
            anchor.AddComponent<Rigidbody>();
            GameObject splash = new GameObject("Splash");

            AnchorSplashExploration exploration = new GameObject("Anchor Splash").AddComponent<AnchorSplashExploration>();
            exploration.ropeController = new GameObject("Rope").AddComponent<RopeControllerAnchor>();
            exploration.particle = splash.AddComponent<ParticleSystem>();
            exploration.audio = splash.AddComponent<AudioSource>();
            exploration.ship = defaultPos.parent;
            exploration.splash = splash.transform;
            exploration.anchor = anchor.AddComponent<Anchor>();
            exploration.defaultPos = defaultPos;
            exploration.rotateAnchor = true;

            Console.WriteLine("Anchor: two drops, each after 5 frames with the rope wound");
            // Awake goes to every component of the Anchor Splash object that has the method, here
            // only the exploration, and is sent once before any Update.
            exploration.SendMessage("Awake");
            // Frames 1 to 5 give length 0, frame 6 gives (5 - 4) * 0.5 = 0.5 and frame 15 gives
            // 5.0. Frame 16 wraps back to 0, so frames 16 to 30 repeat the first drop.
            for (int frame = 1; frame <= 30; frame++)
            {
                // 5 frames wound, then 10 paying out 0.5 a frame, while physics lowers the freed anchor by that
                float length = Math.Max(0, (frame - 1) % 15 - 4) * 0.5f;
                exploration.ropeController.currentLength = length;
                // While the rope is wound, the anchor keeps whatever position Update gave it. Once
                // paid out, it hangs that far under Default Pos; for example, length 2 puts it at
                // (0, 1, 4).
                if (length > 0f)
                    anchor.transform.position = defaultPos.position - new Vector3(0f, length, 0f);

                exploration.SendMessage("Update");
                Console.Write($"frame {frame}: rope {length:F1}, bottom att y {bottom.position.y:F2}, anchorLocked {exploration.anchorLocked}");
                // the splash is over before the next frame
                if (exploration.particle.isPlaying)
                    Console.Write($", splash played at {splash.transform.position}");
                // Stopping both here means isPlaying on the next frame reports only a Play started
                // by that frame's Update.
                exploration.particle.Stop();
                exploration.audio.Stop();
                Console.WriteLine();
            }
        }

        private static void RunMeshCombiner()
        {
            Material wood = new Material();
            Transform deck = new GameObject("Deck").transform;
            GameObject plank = Piece("Plank 1", deck, new Vector3(0f, 0f, 0f), wood);
            Piece("Plank 2", deck, new Vector3(2f, 0f, 0f), wood);
            // The Peg hangs under Plank 1, one level deeper than the other pieces, and stands at
            // world (0, 1, 0).
            Piece("Peg", plank.transform, new Vector3(0f, 1f, 0f), wood);
            Piece("Rail", deck, new Vector3(0f, 1f, 1f), new Material());
            Piece("Stowed Plank", deck, new Vector3(0f, 0f, 2f), wood).SetActive(false);
            // Far Plank stands 49 units from the combiner at (1, 0, 0), beyond the limitRange of
            // 10 set below; Rail uses a different Material and Stowed Plank is inactive.
            Piece("Far Plank", deck, new Vector3(50f, 0f, 0f), wood);
            ExplorationMeshCombiner combiner = new GameObject("Combiner").AddComponent<ExplorationMeshCombiner>();
            combiner.transform.SetParent(deck, false);
            combiner.transform.localPosition = new Vector3(1f, 0f, 0f);
            combiner.materialToCombine = wood;
            combiner.limitRange = 10f;

            Console.WriteLine("\nMesh combiner: the inspector's buttons, then the combine toggle");
            // A single editor, found through its [CustomEditor] attribute, serves all four steps;
            // it is null if no editor class names ExplorationMeshCombiner.
            Editor editor = Editor.CreateEditor(combiner);
            foreach (string step in new[] { "Combine Meshes", "Combine Meshes", "Revert Combined Meshes", "combine" })
            {
                // a button is clicked in the inspector, the combine toggle is ticked and Update sent
                Console.WriteLine(step == "combine" ? "tick combine" : $"click {step}");
                // GUILayout.Button answers true once to the text stored here and then clears it.
                // The step "combine" matches no button, so that pass draws the inspector without a
                // click.
                GUILayout.clicked = step;
                editor.OnInspectorGUI();
                // The toggle is true only on the last step, while Update is sent on every step, so
                // the first three steps exercise the buttons alone.
                combiner.combine = step == "combine";
                combiner.SendMessage("Update");

                // Iterating a Transform visits only its direct children, which is where the
                // combined objects are looked for.
                foreach (Transform child in combiner.transform)
                {
                    Mesh mesh = child.GetComponent<MeshFilter>().sharedMesh;
                    // GetAssetPath gives an empty string for a mesh that was never saved as an
                    // asset.
                    Console.WriteLine($"  {child.name}: {mesh.vertexCount} vertices, saved at {AssetDatabase.GetAssetPath(mesh)}");
                }
                Console.WriteLine($"  {combiner.transform.Cast<Transform>().Count()} combined; renderers off: {string.Join(", ", pieces.Where(renderer => !renderer.enabled).Select(renderer => renderer.name))}");
            }
        }

        // a child holding one triangle drawn with the material
        private static GameObject Piece(string name, Transform parent, Vector3 position, Material material)
        {
            GameObject piece = new GameObject(name);
            piece.transform.SetParent(parent, false);
            piece.transform.localPosition = position;
            // Every piece gets its own Mesh holding the same local triangle (0,0,0), (1,0,0),
            // (0,0,1).
            piece.AddComponent<MeshFilter>().sharedMesh = new Mesh { vertices = new[] { Vector3.zero, new Vector3(1f, 0f, 0f), new Vector3(0f, 0f, 1f) }, triangles = new[] { 0, 1, 2 } };
            MeshRenderer renderer = piece.AddComponent<MeshRenderer>();
            renderer.sharedMaterial = material;
            pieces.Add(renderer);
            return piece;
        }
    }
}

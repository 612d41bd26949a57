/*
 * Tests ExplorationMeshCombiner through its inspector buttons, its combine and revert toggles and
 * CombineMeshesInEditor. Each result is read as the MeshFilter meshes on the combiner's children.
 * Every test gets a fresh deck with the combiner at (1, 0, 0) under it, but AssetDatabase and
 * GUILayout.clicked are static and carry over between tests. Each piece is one triangle over
 * zeroed vertices, so its combined positions come from its transforms alone.
 */
using System.Collections.Generic;
using System.IO;
using UnityEditor;
using UnityEngine;
using Xunit;

namespace explorationbridge
{
    public class ExplorationMeshCombinerTests
    {
        private readonly Material wood = new Material();
        private readonly Transform deck = new GameObject("Deck").transform;
        private readonly ExplorationMeshCombiner combiner = new GameObject("Combiner").AddComponent<ExplorationMeshCombiner>();

        public ExplorationMeshCombinerTests()
        {
            combiner.transform.SetParent(deck, false);
            combiner.transform.localPosition = new Vector3(1f, 0f, 0f);
            combiner.materialToCombine = wood;
            combiner.limitRange = 10f;
        }

        // a child of parent holding a mesh of vertexCount vertices
        private MeshRenderer Piece(Transform parent, Vector3 position, Material material, int vertexCount = 3)
        {
            GameObject piece = new GameObject("Piece");
            piece.transform.SetParent(parent, false);
            piece.transform.localPosition = position;
            // new Vector3[vertexCount] is all zeros, so every vertex lands at the piece's own
            // origin, and the triangle always indexes the first three.
            piece.AddComponent<MeshFilter>().sharedMesh = new Mesh { vertices = new Vector3[vertexCount], triangles = new[] { 0, 1, 2 } };
            MeshRenderer renderer = piece.AddComponent<MeshRenderer>();
            renderer.sharedMaterial = material;
            return renderer;
        }

        private void Click(string button)
        {
            GUILayout.clicked = button;
            // A new editor is created for each click; the button whose text matches answers true
            // once.
            Editor.CreateEditor(combiner).OnInspectorGUI();
        }

        private List<Mesh> Combined()
        {
            List<Mesh> meshes = new List<Mesh>();
            foreach (Transform child in combiner.transform)
                meshes.Add(child.GetComponent<MeshFilter>().sharedMesh);
            return meshes;
        }

        [Fact]
        public void CombineAndRevertButtons()
        {
            MeshRenderer plank = Piece(deck, new Vector3(0f, 0f, 2f), wood);
            // The peg is a child of the plank, so it stands at world (0, 1, 2) and checks that
            // nested pieces are found.
            MeshRenderer peg = Piece(plank.transform, new Vector3(0f, 1f, 0f), wood);

            Click("Combine Meshes");
            Mesh mesh = Assert.Single(Combined());
            // the pieces' vertices in the combiner's space, the combiner standing at (1, 0, 0)
            Assert.Equal(new Vector3(-1f, 0f, 2f), mesh.vertices[0]);
            Assert.Equal(new Vector3(-1f, 1f, 2f), mesh.vertices[5]);
            // Six indices in order: the peg's triangle 0, 1, 2 is shifted by the plank's three
            // vertices to 3, 4, 5.
            Assert.Equal(new[] { 0, 1, 2, 3, 4, 5 }, mesh.triangles);
            Assert.Equal("Assets/ExplorationCombinedMeshes", Path.GetDirectoryName(AssetDatabase.GetAssetPath(mesh)));
            Assert.False(plank.enabled || peg.enabled);

            Click("Revert Combined Meshes");
            Assert.Empty(Combined());
            Assert.True(plank.enabled && peg.enabled);
        }

        [Fact]
        public void TogglesRunOnceAndTurnOff()
        {
            Piece(deck, Vector3.zero, wood);
            // Setting the field and sending Update mimics ticking the inspector checkbox; each
            // toggle is expected to clear itself after one run.
            combiner.combine = true;
            combiner.SendMessage("Update");
            Assert.Single(Combined());
            Assert.False(combiner.combine);

            combiner.revert = true;
            combiner.SendMessage("Update");
            Assert.Empty(Combined());
            Assert.False(combiner.revert);
        }

        [Theory]
        [InlineData(10f, false)]
        [InlineData(0f, true)]
        public void CombinesOnlyActiveEnabledPiecesOfTheMaterialInRange(float limitRange, bool farCombined)
        {
            // limitRange 10 leaves out the far piece, 49 from the combiner, while 0 takes it in,
            // giving 6 combined vertices instead of 3.
            combiner.limitRange = limitRange;
            MeshRenderer near = Piece(deck, Vector3.zero, wood);
            MeshRenderer far = Piece(deck, new Vector3(50f, 0f, 0f), wood);
            MeshRenderer brass = Piece(deck, Vector3.zero, new Material());
            MeshRenderer stowed = Piece(deck, Vector3.zero, wood);
            stowed.gameObject.SetActive(false);
            MeshRenderer hidden = Piece(deck, Vector3.zero, wood);
            hidden.enabled = false;
            // The combiner's own wood mesh and renderer sit on the combiner itself and must stay
            // out of the result and stay enabled.
            combiner.gameObject.AddComponent<MeshFilter>().sharedMesh = new Mesh { vertices = new Vector3[3] };
            combiner.gameObject.AddComponent<MeshRenderer>().sharedMaterial = wood;

            combiner.CombineMeshesInEditor();

            Assert.Equal(farCombined ? 6 : 3, Assert.Single(Combined()).vertexCount);
            Assert.False(near.enabled);
            Assert.Equal(farCombined, !far.enabled);
            Assert.True(brass.enabled && stowed.enabled && combiner.GetComponent<MeshRenderer>().enabled);
        }

        [Fact]
        public void GroupsSplitBefore65535Vertices()
        {
            // 40000 + 40000 = 80000 exceeds the 65535 vertices that 16-bit indices allow, so the
            // pieces come out as two meshes rather than one.
            Piece(deck, Vector3.zero, wood, 40000);
            Piece(deck, Vector3.zero, wood, 40000);
            combiner.CombineMeshesInEditor();
            Assert.Equal(new[] { 40000, 40000 }, Combined().ConvertAll(mesh => mesh.vertexCount));
        }

        [Theory]
        [InlineData("no material")]
        [InlineData("no parent")]
        [InlineData("not reverted")]
        public void RefusesWithAnError(string fault)
        {
            Piece(deck, Vector3.zero, wood);
            // Three cases: no material, a combiner with no parent, or a second combine before the
            // first is reverted.
            if (fault == "no material")
                combiner.materialToCombine = null;
            if (fault == "no parent")
                combiner.transform.SetParent(null, false);
            if (fault == "not reverted")
                combiner.CombineMeshesInEditor();
            // Counted after the case is set up, so for "not reverted" the count already includes
            // the first combine's mesh.
            int before = Combined().Count;

            // Debug.LogError writes "Error: " lines to Console.Error, so the stream is swapped to
            // capture them and restored before asserting.
            TextWriter console = System.Console.Error;
            StringWriter errors = new StringWriter();
            System.Console.SetError(errors);
            combiner.CombineMeshesInEditor();
            System.Console.SetError(console);

            Assert.StartsWith("Error: ", errors.ToString());
            Assert.Equal(before, Combined().Count);
        }
    }
}

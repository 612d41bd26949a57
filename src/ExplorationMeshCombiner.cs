using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Rendering;
#if UNITY_EDITOR
using UnityEditor;
#endif

namespace explorationbridge
{
    [ExecuteInEditMode]
    public class ExplorationMeshCombiner : MonoBehaviour
    {
        public Material materialToCombine;
        public bool combine;
        public bool revert;
        public float limitRange;

        [SerializeField]
        private GameObject[] combinedObjects;

        [SerializeField]
        private Mesh[] generatedMeshes;

        private List<List<MeshFilter>> meshes;
        private List<MeshFilter> currentList;
        private List<GameObject> combinedObjectsList;
        private int vertexCount;

        private const string GeneratedFolder = "Assets/ExplorationCombinedMeshes";

        // the inspector's combine and revert toggles run once, then turn themselves off
        private void Update()
        {
            if (combine)
            {
                combine = false;
                CombineMeshesInEditor();
            }

            if (revert)
            {
                revert = false;
                RevertMeshesInEditor();
            }
        }

        public void CombineMeshesInEditor()
        {
            if (combinedObjects != null && combinedObjects.Length > 0)
            {
                Debug.LogError("Can't combine; revert previous combined meshes first.", this);
                return;
            }

            if (materialToCombine == null)
            {
                Debug.LogError("Assign Material To Combine before combining meshes.", this);
                return;
            }
            if (transform.parent == null)
            {
                Debug.LogError("ExplorationMeshCombiner needs a parent GameObject to search beneath.", this);
                return;
            }

            meshes = new List<List<MeshFilter>>();
            combinedObjectsList = new List<GameObject>();
            vertexCount = 0;
            currentList = null;
            AddChildren(transform.parent.gameObject);

            List<GameObject> createdObjects = new List<GameObject>();
            List<Mesh> createdMeshes = new List<Mesh>();

            try
            {
                foreach (List<MeshFilter> list in meshes)
                {
                    if (list.Count == 0)
                        continue;

                    GameObject combinedObject = CombineMeshes(list, createdMeshes);
                    if (combinedObject != null)
                        createdObjects.Add(combinedObject);
                }

                combinedObjects = combinedObjectsList.ToArray();
                generatedMeshes = createdMeshes.ToArray();

                foreach (GameObject combinedObject in combinedObjects)
                {
                    if (combinedObject == null)
                        continue;

                    MeshRenderer renderer = combinedObject.GetComponent<MeshRenderer>();
                    if (renderer != null)
                        renderer.enabled = false;
                }

#if UNITY_EDITOR
                EditorUtility.SetDirty(this);
#endif
                Debug.Log("ExplorationMeshCombiner: combined meshes and saved generated mesh assets.", this);
            }
            catch (Exception exception)
            {
                Debug.LogException(exception, this);

                foreach (GameObject combinedObject in combinedObjectsList)
                {
                    if (combinedObject == null)
                        continue;

                    MeshRenderer renderer = combinedObject.GetComponent<MeshRenderer>();
                    if (renderer != null)
                        renderer.enabled = true;
                }

                foreach (GameObject createdObject in createdObjects)
                {
                    if (createdObject != null)
                        DestroyImmediate(createdObject);
                }

                foreach (Mesh createdMesh in createdMeshes)
                {
#if UNITY_EDITOR
                    if (createdMesh != null && !AssetDatabase.Contains(createdMesh))
#else
                    if (createdMesh != null)
#endif
                        DestroyImmediate(createdMesh);
                }

                combinedObjects = null;
                generatedMeshes = null;
            }
        }
        public void RevertMeshesInEditor()
        {
            RevertCombinedMeshes();

#if UNITY_EDITOR
            EditorUtility.SetDirty(this);
#endif
            Debug.Log("ExplorationMeshCombiner: reverted combined meshes.", this);
        }

        private void AddNewMeshList()
        {
            currentList = new List<MeshFilter>();
            meshes.Add(currentList);
            vertexCount = 0;
        }

        private void AddChildren(GameObject obj)
        {
            if (currentList == null)
                AddNewMeshList();

            foreach (Transform child in obj.transform)
            {
                MeshFilter filter = child.GetComponent<MeshFilter>();
                MeshRenderer renderer = child.GetComponent<MeshRenderer>();
                bool withinLimitRange = limitRange <= 0f || Vector3.Distance(child.position, transform.position) <= limitRange;

                // Explicitly check if we are reaching the limit range
                if (
                child.gameObject != gameObject &&
                child.gameObject.activeInHierarchy &&
                withinLimitRange &&
                filter != null &&
                renderer != null &&
                renderer.enabled &&
                filter.sharedMesh != null &&
                renderer.sharedMaterial == materialToCombine)
                {
                    int childVertexCount = filter.sharedMesh.vertexCount;
                    if (vertexCount > 0 && vertexCount + childVertexCount > 65535)
                        AddNewMeshList();

                    currentList.Add(filter);
                    combinedObjectsList.Add(child.gameObject);
                    vertexCount += childVertexCount;
                }

                AddChildren(child.gameObject);
            }
        }

        private GameObject CombineMeshes(List<MeshFilter> list, List<Mesh> createdMeshes)
        {
            if (list == null || list.Count == 0)
                return null;

#if UNITY_EDITOR
            EnsureGeneratedFolder();
#endif

            GameObject combinedObject = new GameObject("Combined Mesh");
#if UNITY_EDITOR
            Undo.RegisterCreatedObjectUndo(combinedObject, "Create combined mesh");
#endif
            combinedObject.transform.SetParent(transform, false);

            combinedObject.transform.localPosition = Vector3.zero;
            combinedObject.transform.localRotation = Quaternion.identity;
            combinedObject.transform.localScale = Vector3.one;

            MeshFilter combinedFilter = combinedObject.AddComponent<MeshFilter>();
            MeshRenderer combinedRenderer = combinedObject.AddComponent<MeshRenderer>();
            combinedRenderer.sharedMaterial = materialToCombine;

            CombineInstance[] combine = new CombineInstance[list.Count];
            int listVertexCount = 0;

            for (int i = 0; i < list.Count; i++)
            {
                combine[i].mesh = list[i].sharedMesh;
                combine[i].transform = transform.worldToLocalMatrix * list[i].transform.localToWorldMatrix;
                listVertexCount += list[i].sharedMesh.vertexCount;
            }

            Mesh combinedMesh = new Mesh();
            combinedMesh.name = $"CombinedMesh_{Guid.NewGuid():N}";

            // If vertex count exceeds 65535 use uint index format
            if (listVertexCount > 65535)
                combinedMesh.indexFormat = IndexFormat.UInt32;

            combinedMesh.CombineMeshes(combine, true, true);

#if UNITY_EDITOR
            string assetPath = AssetDatabase.GenerateUniqueAssetPath($"{GeneratedFolder}/{combinedMesh.name}.asset");
            AssetDatabase.CreateAsset(combinedMesh, assetPath);
            AssetDatabase.SaveAssets();

            combinedFilter.sharedMesh = AssetDatabase.LoadAssetAtPath<Mesh>(assetPath);
#else
            combinedFilter.sharedMesh = combinedMesh;
#endif
            createdMeshes.Add(combinedFilter.sharedMesh);

#if UNITY_EDITOR
            EditorUtility.SetDirty(combinedObject);
#endif

            return combinedObject;
        }
        
#if UNITY_EDITOR
        private static void EnsureGeneratedFolder()
        {
            if (!AssetDatabase.IsValidFolder(GeneratedFolder))
            {
                AssetDatabase.CreateFolder("Assets", "ExplorationCombinedMeshes");
            }
        }

#endif


        private void RevertCombinedMeshes()
        {
            if (combinedObjects != null)
            {
                foreach (GameObject item in combinedObjects)
                {
                    if (item == null)
                    {
                        continue;
                    }

                    MeshRenderer renderer = item.GetComponent<MeshRenderer>();

                    if (renderer != null)
                        renderer.enabled = true;
                }
            }

            List<GameObject> combinedMeshObjects = new List<GameObject>();

            foreach (Transform child in transform)
            {
                if (child.GetComponent<MeshFilter>() != null && child.GetComponent<MeshRenderer>() != null && child.name == "Combined Mesh")
                {
                    combinedMeshObjects.Add(child.gameObject);
                }
            }

            foreach (GameObject combinedMeshObject in combinedMeshObjects)
            {
                MeshFilter filter = combinedMeshObject.GetComponent<MeshFilter>();
                Mesh combinedMesh = filter != null ? filter.sharedMesh : null;

                DestroyImmediate(combinedMeshObject);

#if UNITY_EDITOR
                if (combinedMesh != null)
                    Debug.Log($"Combined mesh asset retained at: {AssetDatabase.GetAssetPath(combinedMesh)}", this);
#endif
            }

            combinedObjects = null;
            generatedMeshes = null;
        }
    }

#if UNITY_EDITOR
    [CustomEditor(typeof(ExplorationMeshCombiner))]
    public class ExplorationMeshCombinerEditor : Editor
    {
        public override void OnInspectorGUI()
        {
            DrawDefaultInspector();
            ExplorationMeshCombiner combiner = (ExplorationMeshCombiner)target;

            EditorGUILayout.Space();

            if (GUILayout.Button("Combine Meshes"))
            {
                combiner.CombineMeshesInEditor();
            }

            if (GUILayout.Button("Revert Combined Meshes"))
            {
                combiner.RevertMeshesInEditor();
            }
        }
    }
#endif
}

// Stand-in for Unity's editor: AssetDatabase, the project's folders and assets kept in memory.
using System.Collections.Generic;
using System.IO;
using Object = UnityEngine.Object;

namespace UnityEditor
{
    public static class AssetDatabase
    {
        private static readonly HashSet<string> folders = new HashSet<string> { "Assets" };
        private static readonly Dictionary<string, Object> assets = new Dictionary<string, Object>();

        public static bool IsValidFolder(string path)
        {
            return folders.Contains(path);
        }

        /// <summary>
        /// Returns nothing in this stub, where Unity's CreateFolder returns the new folder's GUID.
        /// </summary>
        public static void CreateFolder(string parentFolder, string newFolderName)
        {
            folders.Add(parentFolder + "/" + newFolderName);
        }

        // the path, or the first free "name N.ext" beside it
        public static string GenerateUniqueAssetPath(string path)
        {
            string extension = Path.GetExtension(path);
            string unique = path;
            for (int i = 1; assets.ContainsKey(unique); i++)
                unique = $"{path.Substring(0, path.Length - extension.Length)} {i}{extension}";
            return unique;
        }

        public static void CreateAsset(Object asset, string path)
        {
            assets[path] = asset;
        }

        /// <summary>
        /// Does nothing in this stub, where Unity writes changed assets to disk.
        /// </summary>
        public static void SaveAssets()
        {
        }

        public static T LoadAssetAtPath<T>(string path) where T : Object
        {
            return assets.TryGetValue(path, out Object asset) ? asset as T : null;
        }

        public static bool Contains(Object obj)
        {
            return assets.ContainsValue(obj);
        }

        public static string GetAssetPath(Object asset)
        {
            foreach (KeyValuePair<string, Object> pair in assets)
            {
                if (pair.Value == asset)
                    return pair.Key;
            }
            return "";
        }
    }
}

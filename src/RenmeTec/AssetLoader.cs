/*
 * Loads an asset by path, preferring downloaded asset bundles over Resources. Load picks candidate
 * file extensions from the requested type. LoadAsset expands the path into full paths under
 * Assets/AssetBundles/data/Main/ and asks AssetBundles for a bundle holding each in turn. If none
 * matches, it falls back to Resources.Load and logs a warning when that also finds nothing.
 */
using System.Collections.Generic;
using UnityEngine;

namespace RenmeTec {

    public abstract class AssetLoader {
        private static Logger _logger = new Logger("AssetLoader");
        
        public static T Load<T>(string assetPath) where T : UnityEngine.Object {
            T asset;
            if (typeof(T) == typeof(Texture2D)) {
                var valid = new string[] {".png", ".tga", ".psd"};
                asset = LoadAsset<T>(assetPath, valid);
            } else if (typeof(T) == typeof(TextAsset)) {
                var valid = new string[] {".txt"};
                asset = LoadAsset<T>(assetPath, valid);
            } else if (typeof(T).IsSubclassOf(typeof(MonoBehaviour))) {
                var valid = new string[] {".prefab"};
                var prefab = LoadAsset<GameObject>(assetPath, valid);
                asset = prefab != null ? prefab.GetComponent<T>() : null;
            } else if (typeof(T).IsSubclassOf(typeof(ScriptableObject))) {
                var valid = new string[] {".asset"};
                asset = LoadAsset<T>(assetPath, valid);
            } else {
                var valid = new string[] {".prefab", ".mat", ".fbx", ".txt"};
                asset = LoadAsset<T>(assetPath, valid);
            }
            return asset;
        }
        
        
        /// <summary>
        /// Stops at the first suffix the path ends with.
        /// </summary>
        private static bool EndWithValidSuffix(string assetPath, string[] validSuffixes) {
            bool endsInValidSuffix = false;
            foreach (var suffix in validSuffixes) {
                if (assetPath.EndsWith(suffix)) {
                    endsInValidSuffix = true;
                    break;
                }
            }
            return endsInValidSuffix;
        }
        private static T LoadAssetFromBundle<T>(string assetPath) where T : UnityEngine.Object {
            T asset = null;
            if (!AssetBundles.LoadingFromBundles()) return asset;

            AssetBundle bundle = AssetBundles.GetAssetBundleWithAsset(assetPath);
            if (bundle != null) {
                asset = bundle.LoadAsset<T>(assetPath);
            }

            return asset;
        }

        private static T LoadAsset<T>(string assetPath, string[] validSuffixes = null) where T : UnityEngine.Object {
            // True only when suffixes are given and the path lacks one; otherwise a single empty
            // suffix keeps the path as it is. For Texture2D, "ui/icon" tries .png, .tga and then
            // .psd, while "ui/icon.png" is tried once unchanged.
            var validSuffixesSpecified = validSuffixes != null && validSuffixes.Length > 0 && !EndWithValidSuffix(assetPath, validSuffixes);
            if (!validSuffixesSpecified) {
                validSuffixes = new string[] {string.Empty};
            }

            List<string> fullAssetPaths = new List<string>();
            foreach (var suffix in validSuffixes) {
                fullAssetPaths.Add("Assets/AssetBundles/data/Main/" + assetPath + suffix);
            }
            T asset = null;
            foreach (var fullAssetPath in fullAssetPaths) {
                asset = LoadAssetFromBundle<T>(fullAssetPath);
                if (asset != null) {
                    break;
                }
            }
            if (asset == null) {
                // The fallback uses the path without the bundle prefix or any added suffix.
                asset = Resources.Load<T>(assetPath);
            }

            if (asset == null) {
                _logger.Warning(string.Format("Could not find asset {0} in any bundle or Resources folder!", assetPath));
            }

            return asset;
        }
    }
}

/*
 * Tracks asset bundle downloads in a static map from bundle name to its UnityWebRequest.
 * ScheduleAssetBundleDownload builds each URL from the versioned root path and starts the request.
 * When the first bundle of a batch finds a commit id different from the saved one, Unity's bundle
 * cache is cleared. IsReady, LoadFailed and GetDownloadProgress poll a request by name, and
 * AllBundlesAreReady is polled until it returns true, raising once a download fails.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Experimental.Networking;

namespace RenmeTec {
    public class AssetBundles {
        static Dictionary<string, UnityWebRequest> assetBundleDownloads = new Dictionary<string, UnityWebRequest>();

        private static bool allAssetBundlesAreReady = false;

        private static Logger _logger = new Logger("AssetBundles");

        /// <summary>
        /// Builds "/photofinish/assetbundles/{build}/{commit}/{platform}", so build 57 and commit
        /// "abc" give "/photofinish/assetbundles/57/abc/Android". A null commit id throws instead.
        /// </summary>
        public static string BuildS3AssetBundleRootPath() {
            string scmCommitId = TTUtils.GetCloudBuildScmCommitId();
            int assetBundleVersion = CurrentBundleVersion.buildNumber;
            string formattedVersion = "";
            if (scmCommitId != null) {
                formattedVersion = assetBundleVersion + "/" + scmCommitId;
            } else {
                throw new Exception("Could not determine commit id in order to build asset bundle path!");
            }

            string domainName = "photofinish";

            string bundlesRootPath = String.Format("/{0}/assetbundles", domainName);
            string assetBundleRootpath = String.Format("{0}/{1}/{2}", bundlesRootPath, formattedVersion, Platform());

            return assetBundleRootpath;
        }

        public static bool LoadingFromBundles() {
            return true;
        }

        public static string Platform() {
            return "Android";
        }

        /// <summary>
        /// Emptying the map also makes the next scheduled bundle rerun the commit id cache check,
        /// since that check runs only on an empty map.
        /// </summary>
        public static void ClearScheduledAssetBundleDownloads() {
            assetBundleDownloads.Clear();
        }

        public static void ScheduleAssetBundleDownload(string assetBundleName) {
            if (!LoadingFromBundles()) {
                return;
            }

            string baseUri = "https://assets.gamestudio.example";
            // The root path already begins with a slash, so it is appended straight to the host.
            string uri = String.Format("{0}{1}/{2}", baseUri, BuildS3AssetBundleRootPath(), assetBundleName);

            if (assetBundleDownloads.Count == 0) {
                string scmCommitId = TTUtils.GetCloudBuildScmCommitId();
                // Use asset bundle scm commit id for local caching. not exact, but do we care?
                string scmCommitIdPrefKey = "com.jalvenex.assetbundles.cache.scmCommitId";
                string cachedCommitId = null;
                if (PlayerPrefs.HasKey(scmCommitIdPrefKey)) {
                    cachedCommitId = PlayerPrefs.GetString(scmCommitIdPrefKey);
                }
                // A missing saved id also counts as different, so the first run on a device clears
                // the cache too.
                if (scmCommitId != cachedCommitId) {
                    _logger.Debug("Clearing asset bundle cache...");
                    Caching.CleanCache();
                }
                PlayerPrefs.SetString(scmCommitIdPrefKey, scmCommitId);
            }
            // This will probably not matter since we're passing a hash along with the URI, but just to be sure,
            // versions should only be incremented if it is a mandatory app upgrade.
            var assetBundleVersion = (uint)1;

            // A duplicate name is logged and ignored, leaving the first request in place.
            if (assetBundleDownloads.ContainsKey(assetBundleName)) {
                _logger.Error("Trying to schedule asset bundle " + assetBundleName + " for download twice");
                return;
            }
            _logger.Debug("Downloading asset bundle " + uri);
            // Reset so that AllBundlesAreReady runs its one-time load pass again for the enlarged
            // set.
            allAssetBundlesAreReady = false;
            UnityWebRequest req = UnityWebRequest.GetAssetBundle(uri, assetBundleVersion, 0);
            req.Send();
            assetBundleDownloads.Add(assetBundleName, req);
        }

        /// <summary>
        /// Ready means finished with no error text; a name never scheduled makes the dictionary
        /// lookup throw.
        /// </summary>
        public static bool IsReady(string assetBundleName) {
            var req = assetBundleDownloads[assetBundleName];
            if (req.isDone && string.IsNullOrEmpty(req.error)) {
                return true;
            }
            return false;
        }

        public static bool LoadFailed(string assetBundleName) {
            var req = assetBundleDownloads[assetBundleName];
            if (req.isDone && !string.IsNullOrEmpty(req.error)) {
                _logger.Warning("Detected load failure for asset bundle at " + req.url);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Reports 1.0 once done, even if the download failed.
        /// </summary>
        public static float GetDownloadProgress(string assetBundleName) {
            var req = assetBundleDownloads[assetBundleName];
            return req.isDone ? 1.0f : req.downloadProgress;
        }

        public static AssetBundle GetAssetBundle(string assetBundleName) {
            if (!IsReady(assetBundleName)) {
                throw new Exception("Asset bundle " + assetBundleName + " is being accessed before it is ready!");
            }
            if (LoadFailed(assetBundleName)) {
                throw new Exception("Asset bundle " + assetBundleName + " is being accessed when its load failed!");
            }

            var req = assetBundleDownloads[assetBundleName];
            // The bundle is read from the request's download handler; a null result is turned into
            // an exception.
            var bundle = ((DownloadHandlerAssetBundle)req.downloadHandler).assetBundle;
            if (bundle == null) {
                throw new Exception("Asset bundle " + assetBundleName + " succeeded at null download?!");
            }
            return bundle;
        }

        /// <summary>
        /// Scans ready bundles for one that lists the path, lowercased to match the bundle's asset
        /// names, and returns the first hit or null.
        /// </summary>
        public static AssetBundle GetAssetBundleWithAsset(string assetPath) {
            var awaitingAssetBundles = new List<string>(assetBundleDownloads.Keys);
            foreach (var abName in awaitingAssetBundles) {
                var req = assetBundleDownloads[abName];
                if (IsReady(abName)) {
                    var bundle = ((DownloadHandlerAssetBundle)req.downloadHandler).assetBundle;
                    int index = Array.IndexOf(bundle.GetAllAssetNames(), assetPath.ToLower());
                    if (index != -1) {
                        return bundle;
                    }
                }
            }
            return null;
        }

        public static bool AllBundlesAreReady() {
            bool allBundlesReady = true;
            var awaitingAssetBundles = new List<string>(assetBundleDownloads.Keys);
            foreach (var abName in awaitingAssetBundles) {
                allBundlesReady &= IsReady(abName);
            }
            // No chaining: if all bundles are ready, load them into memory and return true ONLY this frame
            if (!allAssetBundlesAreReady && allBundlesReady) {
                foreach (var abName in awaitingAssetBundles) {
                    GetAssetBundle(abName);
                }

                allAssetBundlesAreReady = true;
            } else {
                // While any bundle is still pending, a single failed download raises
                // AssetBundleDownloadFailedException instead of returning false.
                foreach(var abName in awaitingAssetBundles) {
                    if(LoadFailed(abName)) {
                        throw new AssetBundleDownloadFailedException();
                    }
                }
            }

            return allAssetBundlesAreReady;
        }
    }
}

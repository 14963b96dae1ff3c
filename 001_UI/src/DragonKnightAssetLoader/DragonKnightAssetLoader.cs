using System;

namespace DragonKnightAssetLoader
{
    /// <summary>
    /// Loads a mode's asset bundles before the mode starts: each bundle goes through the
    /// BundleManager and counts one step of the loading cover; onLoaded runs once all are in.
    /// </summary>
    public class DragonKnightAssetLoader
    {
        private static DragonKnightAssetLoader _instance;

        public static DragonKnightAssetLoader Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new DragonKnightAssetLoader();
                }
                return _instance;
            }
        }

        public void Initialize(string[] bundles, Action onLoaded)
        {
            if (bundles != null)
            {
                for (int i = 0; i < bundles.Length; i++)
                {
                    BundleManager.Instance.LoadBasicBundle(bundles[i]);
                    LoadingScreenDivide.Instance.Step();
                }
            }
            if (onLoaded != null)
            {
                onLoaded();
            }
        }
    }
}

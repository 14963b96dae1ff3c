namespace QuadaNo
{
    using System.IO;
    using UnityEngine;

    /// <summary>
    /// Brings the text tables up to the versions the manifest names: each table whose version
    /// differs from the one last downloaded is fetched from base_url and kept on the device.
    /// Finished is set once every download has ended, whether or not it came through.
    /// </summary>
    public class LocalizationSynchro
    {
        private string _baseUrl;
        private string _loadingVersion;
        private string _gameVersion;

        public bool Finished { get; private set; }

        public void SetLocalizationInfo(string baseUrl, string loadingVersion, string gameVersion)
        {
            _baseUrl = baseUrl;
            _loadingVersion = loadingVersion;
            _gameVersion = gameVersion;
        }

        public void StartSync()
        {
            LoaderBatch batch = new LoaderBatch();
            AddIfOutdated(batch, Localization.LOADING, _loadingVersion);
            AddIfOutdated(batch, Localization.IN_GAME, _gameVersion);
            if (batch.Loaders.Count == 0)
            {
                Finished = true;
                return;
            }
            batch.onAllFinish = b =>
            {
                foreach (LoaderInfo info in b.Loaders)
                {
                    if (info.ResData != null)
                    {
                        string path = Localization.SyncedPath(info.Name);
                        Directory.CreateDirectory(Path.GetDirectoryName(path));
                        File.WriteAllBytes(path, info.ResData);
                        PlayerPrefs.SetString(VersionKey(info.Name), info.Name == Localization.LOADING ? _loadingVersion : _gameVersion);
                    }
                }
                PlayerPrefs.Save();
                Finished = true;
            };
            LoaderManager.inst.Add(batch, false);
        }

        private void AddIfOutdated(LoaderBatch batch, string name, string version)
        {
            if (PlayerPrefs.GetString(VersionKey(name), string.Empty) == version && File.Exists(Localization.SyncedPath(name)))
            {
                return;
            }
            batch.Add(name, string.Format("{0}/{1}.csv?v={2}", _baseUrl, name, version), null, true, 1, false);
        }

        private static string VersionKey(string name)
        {
            return "localization_version_" + name;
        }
    }
}

/*
 * Each load adds one CSV source to I2's LocalizationManager and then reapplies the stored
 * language. This lets the Loading table come first and the InGame table be added later. The
 * language code is kept in PlayerPrefs; setting it saves at once but does not reload any text, so
 * a later load applies it.
 */
namespace QuadaNo
{
    using System.IO;
    using UnityEngine;

    /// <summary>
    /// Loads the game's texts into I2 Localization: the small "Loading" table for the splash and
    /// the full "InGame" table once logged in, each from the copy LocalizationSynchro downloaded
    /// if there is one, else from the shipped TextAsset/Localization/&lt;name&gt;.
    /// </summary>
    public class Localization
    {
        private static Localization _instance;

        public static Localization Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new Localization();
                }
                return _instance;
            }
        }

        public const string LOADING = "Loading";
        public const string IN_GAME = "InGame";
        private const string LANGUAGE_KEY = "language";

        public string CurrentLanguage
        {
            // Falls back to "en" when no language has been stored.
            get { return PlayerPrefs.GetString(LANGUAGE_KEY, "en"); }
            set
            {
                PlayerPrefs.SetString(LANGUAGE_KEY, value);
                PlayerPrefs.Save();
            }
        }

        public static string SyncedPath(string name)
        {
            // For example, "InGame" maps to Localization/InGame.csv under persistentDataPath.
            // LocalizationSynchro uses the same path when it writes and checks its copy.
            return Path.Combine(Application.persistentDataPath, "Localization", name + ".csv");
        }

        public void ReloadLoadingLanguage()
        {
            Load(LOADING);
        }

        public void ReloadInGameLanguage()
        {
            Load(IN_GAME);
        }

        private void Load(string name)
        {
            string text = null;
            // A downloaded copy, whenever present, is used in place of the shipped asset.
            if (File.Exists(SyncedPath(name)))
            {
                text = File.ReadAllText(SyncedPath(name));
            }
            else
            {
                var asset = AssetManager.Instance.Load("TextAsset/Localization/" + name, typeof(TextAsset)) as TextAsset;
                if (asset != null)
                {
                    text = asset.text;
                }
            }
            // If neither source exists, nothing is added, but the language is still set below.
            if (text != null)
            {
                I2.Loc.LocalizationManager.AddSource(I2.Loc.LanguageSource.FromCsv(text));
            }
            // Runs after every load, so a language changed through CurrentLanguage takes effect on
            // the next reload.
            I2.Loc.LocalizationManager.CurrentLanguage = CurrentLanguage;
        }
    }
}

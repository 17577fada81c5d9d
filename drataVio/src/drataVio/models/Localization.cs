/*
 * Holds one language's text table keyed by string ID and turns keys into display text.
 * TryReadFromFile first tries a cached file whose name carries the current culture's two-letter
 * code and the app version. Otherwise it builds a version-0 table from the bundled JSON resource
 * for that culture. SaveToFile writes the cache under the same name. Lookups go through TryGet,
 * and Get adds a visible "#key" fallback.
 */
using System.Collections.Generic;
using System.Text;
using drataVio.core;
using UnityEngine;

namespace drataVio.models {
	public sealed class Localization : ChangeEventSource<Localization> {
		/// <summary>
		/// {0} becomes the two-letter language code; because the app version is in the name, a
		/// cache written by another version is not found by Load.
		/// </summary>
		private static readonly string SERIALIZATION_FILE = "i18n_{0}-" + App.APP_VERSION + ".data";
		private static readonly string ALL_SERIALIZATION_FILES = "i18n*.data";
		
		public Dictionary<string, string> texts;

		public override Models.Types type { get { return Models.Types.i18n; } }

		public static Localization TryReadFromFile() {
			string fileName = string.Format(SERIALIZATION_FILE, App.Culture.TwoLetterISOLanguageName);
			Localization loaded = new FileSerializer<Localization>().Load(fileName);
			if (loaded != null)
			{
				Debug.Log("loaded i18n at version " + loaded.version);
				return loaded;
			}
			
			// we load straight up json
			TextAsset data = Resources.Load<TextAsset>("Localization/i18n_" + App.Culture.TwoLetterISOLanguageName);
			// A missing resource yields an empty table, so every Get then returns "#"-prefixed
			// keys.
			return new Localization(data == null ? new Dictionary<string, string>() : JsonHelper.Deserialize<Dictionary<string, string>>(data.text), 0);
		}

		[Newtonsoft.Json.JsonConstructor]
		public Localization(Dictionary<string, string> texts, int version) {
			this.texts = texts;
			this.version = version;
		}

		public void SaveToFile() {
			string fileName = string.Format(SERIALIZATION_FILE, App.Culture.TwoLetterISOLanguageName);
			new FileSerializer<Localization>().SaveOne(fileName, ALL_SERIALIZATION_FILES, this);
		}

		public string Get(string key) {
			// Missing keys show as "#" plus the key, e.g. "#menu.ok", so gaps are visible on
			// screen.
			return TryGet(key) ?? ("#" + key);
		}

		public string Get(string key, params object[] args) {
			return TryGet(key, args) ?? ("#" + key);
		}

		public string TryGet(string key) {
			string result;
			return texts.TryGetValue(key, out result) ? result : null;
		}

		//we need args as pairs of "key value" -> so always even
		public string TryGet(string key, params object[] args) {
			string result;
			if(!texts.TryGetValue(key, out result)) {
				return null;
			}

			if ((args.Length & 1) == 1) {
				Debug.LogError("Get(" + key + ") w/ invalid args = " + JsonHelper.Serialize(args));
				return "#ERROR#" + key;
			}

			StringBuilder sb = new StringBuilder(result);
			for (int i = 0, n = args.Length; i < n; i += 2) {
				if(!(args[i] is string) || args[i+1] == null) {
					Debug.LogError("Get(" + key + ") w/ invalid args = " + JsonHelper.Serialize(args));
					return "#ERROR#" + key;
				}
				sb.Replace("&&" + args[i] + "&&", args[i + 1].ToString());
			}
			return sb.ToString();
		}
	}
}

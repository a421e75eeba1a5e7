/*
 * Applies the player's selected genestealer skin to shared materials and eye lights when the
 * object wakes. Awake looks up the configured option by the skin id from SystemSettings and
 * assigns its textures and eye colour. GenestealerConfigOption loads its textures from Resources
 * on demand and caches them in static fields.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

public class GenestealerSkinSwitcher : MonoBehaviour {
	[Serializable]
	public class GenestealerConfigOption {
		public string configKey;

		public Color eyeColor;

		public string skinTexturePath = "Models/Genestealer/diffuse_";
		public string skinTexture2Path = "Models/Genestealer/diffuse_ noUpperBody";

		/// <summary>
		/// These fields are static, so every option shares one cache slot. It reloads when a
		/// different configKey is read than the last one. For example, reading "a", then "b", then
		/// "a" loads three times.
		/// </summary>
		static Texture _skinTexture;
		static Texture _skinTexture2;
		static string cachedConfigKey;
		static string cached2ConfigKey;
		public Texture skinTexture {
			get {
				if (cachedConfigKey != configKey || _skinTexture == null) {
					cachedConfigKey = configKey;
					_skinTexture = Resources.Load(skinTexturePath) as Texture;
				}
				return _skinTexture;
			}
		}

		public Texture skinTexture2 {
			get {
				if (cached2ConfigKey!= configKey || _skinTexture2 == null) {
					cached2ConfigKey = configKey;
					_skinTexture2 = Resources.Load(skinTexture2Path) as Texture;
				}
				return _skinTexture2;
			}
		}
	}

	[SerializeField] List<GenestealerConfigOption> options;

	[SerializeField] 
	Material genestealerMat;

	[SerializeField] 
	Material noUpperBodyMat;

	[SerializeField]
	Material eyeMat;
	[SerializeField]
	Light EyeLight1;
	[SerializeField]
	Light EyeLight2;

	void Awake () {
		// If the lookup returns null, nothing is changed and the materials keep whatever texture
		// they had.
		GenestealerConfigOption option = GetConfigForKey(SystemSettings.Instance.GenestealerSkinId);

		if (option != null) {
			genestealerMat.mainTexture = option.skinTexture;
			if (noUpperBodyMat != null) {
				noUpperBodyMat.mainTexture = option.skinTexture2;
			}
			// The eye material takes the same diffuse texture as the body.
			eyeMat.mainTexture = option.skinTexture;

			if (EyeLight1 != null && EyeLight2 != null) {
				EyeLight1.color = option.eyeColor;
				EyeLight2.color = option.eyeColor;
			}
		}
	}

	GenestealerConfigOption GetConfigForKey(string key) {
		// An empty skin id falls back to the "spacehulk" option. The first option whose configKey
		// matches wins, and a key with no match gives a warning and null.
		if (key == string.Empty) {
			key = "spacehulk";
		}

		foreach (var option in options) {
			if (option.configKey == key) {
				return option;
			}
		}

		Debugger.LW("Genestealer config trying to access unknown config: " + key);

		return null;
	}

	public Material GenestealerMaterial {
		get {
			return genestealerMat;
		}
	}

	public Material EyesMaterial {
		get {
			return eyeMat;
		}
	}
}

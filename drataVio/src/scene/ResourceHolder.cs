/*
 * Turns sprite and texture arrays assigned in the Unity inspector into static lookup tables keyed
 * by asset name. Awake records the instance, then converts each array into a Bundle keyed either
 * by the asset name as a string or by that name parsed as an integer. For a missing key a bundle
 * logs an error and returns a shared empty sprite or texture. The static members are filled only
 * once this Awake has run.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace scene
{
	public class ResourceHolder : MonoBehaviour
	{
		/// <summary>
		/// Each serialized array is paired with a public static Bundle named the same plus Named.
		/// The bundle's key type decides whether asset names must be numeric.
		/// </summary>
		[SerializeField] Sprite[] achievements;
		
		public static Bundle<int, Sprite> achievementsNamed;

		[SerializeField] Sprite[] quests;

		public static Bundle<int, Sprite> questsNamed;

		[SerializeField] Sprite[] questRewards;

		public static Bundle<string, Sprite> questRewardsNamed;

		[SerializeField] Sprite[] ranks;

		public static Bundle<int, Sprite> ranksNamed;

		[SerializeField] Sprite[] challengeRanks;

		public static Bundle<int, Sprite> challengeRanksNamed;

		[SerializeField] Sprite[] resources;

		public static Bundle<string, Sprite> resourcesNamed;

		[SerializeField] Sprite[] productions;

		public static Bundle<string, Sprite> productionsNamed;

		[SerializeField] Sprite[] mapStates;

		public static Bundle<string, Sprite> mapStatesNamed;

		[SerializeField] Sprite[] mapImages;

		public static Bundle<int, Sprite> mapImagesNamed;

		[SerializeField] Sprite[] buildings;

		public static Bundle<string, Sprite> buildingsNamed;

		[SerializeField] Sprite[] buildingIcons;

		public static Bundle<string, Sprite> buildingIconsNamed;

		[SerializeField] Sprite[] units;

		public static Bundle<string, Sprite> unitsNamed;

		[SerializeField] Sprite[] unitIcons;

		public static Bundle<string, Sprite> unitIconsNamed;

		[SerializeField] Sprite[] unitIconsGreen;

		public static Bundle<string, Sprite> unitIconsGreenNamed;

		[SerializeField] Sprite[] unitIconsRed;

		public static Bundle<string, Sprite> unitIconsRedNamed;

		[SerializeField] Sprite[] paymentBgCoins;

		public static Bundle<string, Sprite> paymentBgCoinsNamed;

		[SerializeField] Sprite[] boosterIcons;

		public static Bundle<string, Sprite> boosterIconsNamed;

		[SerializeField] Sprite[] logoGroupBackground;

		public static Bundle<int, Sprite> logoGroupBackgroundNamed;

		[SerializeField] Sprite[] logoGroupForeground;

		public static Bundle<int, Sprite> logoGroupForegroundNamed;

		[SerializeField] Sprite[] logoGroupMiddle;

		public static Bundle<int, Sprite> logoGroupMiddleNamed;

		[SerializeField] Sprite[] logoGroupColor;

		public static Bundle<int, Sprite> logoGroupColorNamed;

		[SerializeField] Sprite[] premiumIcons;

		public static Bundle<string, Sprite> premiumIconsNamed;

		[SerializeField] Sprite[] durationIcons;

		public static Bundle<string, Sprite> durationIconsNamed;

		[SerializeField] Sprite[] skinImages;

		public static Bundle<string, Sprite> skinImagesNamed;

		[SerializeField] Sprite[] skinIcons;

		public static Bundle<string, Sprite> skinIconsNamed;

		[SerializeField] Sprite[] groupMemberStatus;

		public static Bundle<string, Sprite> groupMemberStatusNamed;

		[SerializeField] Sprite[] bikeItems;

		public static Bundle<int, Sprite> bikeItemsNamed;

		[SerializeField] Sprite[] bikeIcons;

		public static Bundle<int, Sprite> bikeIconsNamed;

		[SerializeField]
		Sprite[] decorationImages;

		public static Bundle<int, Sprite> decorationImagesNamed;

		[SerializeField] Sprite[] decorationIcons;

		public static Bundle<int, Sprite> decorationIconsNamed;

		[SerializeField] Sprite[] decorationWareImages;

		public static Bundle<string, Sprite> decorationWareImagesNamed;

		[SerializeField] Sprite[] positionIcons;

		public static Bundle<int, Sprite> positionIconsNamed;

		[SerializeField] Sprite[] avatarBg;

		public static Bundle<int, Sprite> avatarBgNamed;

		[SerializeField] Sprite[] avatarFrame;

		public static Bundle<int, Sprite> avatarFrameNamed;

		[SerializeField] Sprite[] avatarItems;

		public static Bundle<int, Sprite> avatarItemsNamed;

		[SerializeField] Sprite[] avatarIcons;

		public static Bundle<int, Sprite> avatarIconsNamed;

		[SerializeField] Texture2D[] patchBackground;

		public static Bundle<int, Texture2D> patchBackgroundNamed;

		[SerializeField] Texture2D[] patchMiddle;

		public static Bundle<int, Texture2D> patchMiddleNamed;

		[SerializeField] Texture2D[] patchForeground;

		public static Bundle<int, Texture2D> patchForegroundNamed;

		/// <summary>
		/// Fallback that every sprite bundle returns for an unknown key; it is also exposed
		/// statically as emptySprite.
		/// </summary>
		[SerializeField] Sprite _emptySprite;

		public static Sprite emptySprite;

		[SerializeField] Texture2D _emptyTexture2D;

		public static Texture2D emptyTexture2D;

		/// <summary>
		/// Set first in Awake because the Translate helpers read the fallback assets through it.
		/// </summary>
		static ResourceHolder _instance;

		public void Awake()
		{
			_instance = this;

			// The key type of the ref target selects the string or integer overload. If an integer
			// bundle meets a name that is not a whole number, int.Parse throws, Awake stops there,
			// and the remaining bundles stay unassigned.
			TranslateSprites(achievements, ref achievementsNamed);
			TranslateSprites(quests, ref questsNamed);
			TranslateSprites(questRewards, ref questRewardsNamed);
			TranslateSprites(ranks, ref ranksNamed);
			TranslateSprites(challengeRanks, ref challengeRanksNamed);
			TranslateSprites(resources, ref resourcesNamed);
			TranslateSprites(productions, ref productionsNamed);
			TranslateSprites(mapStates, ref mapStatesNamed);
			TranslateSprites(mapImages, ref mapImagesNamed);
			TranslateSprites(buildings, ref buildingsNamed);
			TranslateSprites(buildingIcons, ref buildingIconsNamed);
			TranslateSprites(units, ref unitsNamed);
			TranslateSprites(unitIcons, ref unitIconsNamed);
			TranslateSprites(unitIconsGreen, ref unitIconsGreenNamed);
			TranslateSprites(unitIconsRed, ref unitIconsRedNamed);
			TranslateSprites(paymentBgCoins, ref paymentBgCoinsNamed);
			TranslateSprites(boosterIcons, ref boosterIconsNamed);
			TranslateSprites(logoGroupBackground, ref logoGroupBackgroundNamed);
			TranslateSprites(logoGroupMiddle, ref logoGroupMiddleNamed);
			TranslateSprites(logoGroupForeground, ref logoGroupForegroundNamed);
			TranslateSprites(logoGroupColor, ref logoGroupColorNamed);
			TranslateSprites(premiumIcons, ref premiumIconsNamed);
			TranslateSprites(durationIcons, ref durationIconsNamed);
			TranslateSprites(skinImages, ref skinImagesNamed);
			TranslateSprites(skinIcons, ref skinIconsNamed);
			TranslateSprites(groupMemberStatus, ref groupMemberStatusNamed);
        	TranslateSprites(bikeItems, ref bikeItemsNamed);
			TranslateSprites(bikeIcons, ref bikeIconsNamed);
			TranslateSprites(decorationImages, ref decorationImagesNamed);
			TranslateSprites(decorationIcons, ref decorationIconsNamed);
			TranslateSprites(decorationWareImages, ref decorationWareImagesNamed);
			TranslateSprites(positionIcons, ref positionIconsNamed);
			TranslateSprites(avatarBg, ref avatarBgNamed);
			TranslateSprites(avatarFrame, ref avatarFrameNamed);
			TranslateSprites(avatarItems, ref avatarItemsNamed);
			TranslateSprites(avatarIcons, ref avatarIconsNamed);

			// Textures use integer keys and fall back to the empty texture.
			TranslateTextures(patchBackground, ref patchBackgroundNamed);
			TranslateTextures(patchMiddle, ref patchMiddleNamed);
			TranslateTextures(patchForeground, ref patchForegroundNamed);

			// Static fallbacks are assigned last, after every bundle exists.
			emptySprite = _emptySprite;
			emptyTexture2D = _emptyTexture2D;
		}

		/// <summary>
		/// Builds a new string-keyed bundle sized to the array. A duplicate sprite name throws from
		/// Dictionary.Add.
		/// </summary>
		private static void TranslateSprites(Sprite[] origin, ref Bundle<string, Sprite> target)
		{
			target = new Bundle<string, Sprite>(origin.Length, _instance._emptySprite);
			foreach (var sprite in origin)
			{
				target.Add(sprite.name, sprite);
			}
		}

		private static void TranslateSprites(Sprite[] origin, ref Bundle<int, Sprite> target)
		{
			target = new Bundle<int, Sprite>(origin.Length, _instance._emptySprite);
			foreach (var sprite in origin)
			{
				// Example: a sprite named "7" is stored under key 7. The names "07" and "7" both
				// parse to 7 and collide.
				target.Add(int.Parse(sprite.name), sprite);
			}
		}

		private static void TranslateTextures(Texture2D[] origin, ref Bundle<int, Texture2D> target)
		{
			target = new Bundle<int, Texture2D>(origin.Length, _instance._emptyTexture2D);
			foreach (var texture in origin)
			{
				target.Add(int.Parse(texture.name), texture);
			}
		}

		/// Die Bundle-Klasse kapselt ein Dictionary. 
		public class Bundle<K,V> : IEnumerable<KeyValuePair<K,V>> where V : class
		{
			/// <summary>
			/// With the dictionary constructor this is the caller's own instance, so changes made
			/// through either reference are shared.
			/// </summary>
			private readonly Dictionary<K, V> _dict;
			/// <summary>
			/// Returned by the indexer for any missing key; null when no fallback was given.
			/// </summary>
			private readonly V _fallback;

			public Bundle(V fallback = null)
			{
				_dict = new Dictionary<K, V>();
				_fallback = fallback;
			}
			/// <param name="capacity">Optimierung: die Angabe einer Zielgröße spart Umkopieren/Garbage
			/// bei weiterem "Add()".</param>
			/// <param name="fallback">Rückgabewert für nicht gefundene Schlüssel.</param>
			public Bundle(int capacity, V fallback = null)
			{
				_dict = new Dictionary<K, V>(capacity);
				_fallback = fallback;
			}
			/// <param name="fallback">Rückgabewert für nicht gefundene Schlüssel.</param>
			public Bundle(Dictionary<K, V> dict, V fallback = null)
			{
				_dict = dict;
				_fallback = fallback;
			}

			/// <summary>
			/// Throws on a duplicate key, as Dictionary.Add does.
			/// </summary>
			public void Add(K k, V v)
			{
				_dict.Add(k, v);
			}

			/// <summary>
			/// Read-only lookup: a missing key logs an error and yields _fallback instead of
			/// throwing.
			/// </summary>
			public V this[K k]
			{
				get
				{
					V result;
					if (!_dict.TryGetValue(k, out result))
					{
						Debug.LogError("couldn't find key '" + k + "'");
						return _fallback;
					}
					return result;
				}
			}
			public int Count
			{
				get { return _dict.Count; }
			}

		
			/// <summary>
			/// Enumerates the pairs of the underlying dictionary in its own order.
			/// </summary>
			public IEnumerator<KeyValuePair<K, V>> GetEnumerator()
			{
				return _dict.GetEnumerator();
			}

			IEnumerator IEnumerable.GetEnumerator()
			{
				return _dict.GetEnumerator();
			}
		}
	}
}

/*
 * Plays a reward overlay. A Content built from a consumed inventory item or from a single reward
 * holds a caption, a description and AnimatedItems, each with a sprite, an amount and a Waypoint
 * target. Show lays the items out in a row and runs Play: the background fades in, items pop in
 * staggered and count up, there is a pause, then each item in turn flies to its HUD target while
 * that target's number counts up to its current value, and finally the background fades out and
 * everything is torn down. A click during playback stops the sequence and tears down at once. HUD
 * anchors come from AnimatedOverlayTarget's static instance, set in its Awake, and the small tween
 * coroutines are in Tools.
 */
using System;
using System.Collections;
using drataVio.core;
using drataVio.core.actions;
using drataVio.models;
using UnityEngine;
using UnityEngine.UI;

namespace prefabs.ui.overlay.animated
{
	public sealed class AnimatedOverlayController : MonoBehaviour
	{
		/// <summary>
		/// Items are 222 units apart, and the row is centred by offsetting half a width per extra
		/// item.
		/// </summary>
		private const int ITEM_WIDTH = 222;
		private const int ITEM_Y_DELTA = -50;

		public Text caption;
		public Text description;

		[Header("Background")] public Image background;
		[Header("Item")] public AnimatedOverlayItem itemPrefab;
		
		[Header("Timings")] public float bgFadeInDuration = 0.3f;
		public float bgFadeOutDuration = 0.3f;
		public float itemFadeInDuration = 0.3f;
		public float itemChargesCountDuration = 0.5f;
		public float itemFlyDuration = 0.5f;
		public float pauseDuration = 2f;
		public float appearDelay = 0.3f;
		public float bgAlphaMax = 0.9f;
		
		private AnimatedOverlayItem[] _currentItems;
		
		/// <summary>
		/// Called at most once per showing: PreDisappear invokes it and then clears it.
		/// </summary>
		private Action _onCloseAction;

		public void OnClick()
		{
			// _currentItems is null when nothing is showing, either before Show or after
			// PostDisappear, so such clicks are ignored.
			if (_currentItems == null) return;
			// Stops Play, the background fade and every item.Appear, because all of them were
			// started on this component.
			StopAllCoroutines();

			InstantDisappear();
		}

		public void SetOnClose(Action onCloseAction)
		{
			_onCloseAction = onCloseAction;
		}

		public void Show(Content content)
		{
			_currentItems = new AnimatedOverlayItem[content.animatedItems.Length];

			// Three items give startOffset -222 and x positions -222, 0 and 222.
			var startOffset = -111f * (content.animatedItems.Length - 1);
			var i = 0;
			foreach (var animatedItem in content.animatedItems)
			{
				var pos = Vector3.zero;
				pos.x += startOffset + (i * ITEM_WIDTH);
				pos.y += ITEM_Y_DELTA;

				var item = Instantiate(itemPrefab, transform);
				item.transform.localPosition = pos;
				item.SetData(animatedItem);

				_currentItems[i] = item;
				i++;
			}

			// Activated before StartCoroutine, because Unity cannot start a coroutine on an
			// inactive object.
			gameObject.SetActive(true);

			StartCoroutine(Play(content));
		}

		private IEnumerator Play(Content content)
		{
			// Appearing yields only for the stagger delays. With defaults and 3 items, the last
			// item starts at 0.6 s and the pause begins at 0.9 s, while that item is still
			// popping.
			yield return AppearOverlapping(content);
			yield return Tools.Wait(pauseDuration);
			yield return Disappear();
		}

		private IEnumerator AppearOverlapping(Content content)
		{
			caption.text = content.caption;
			description.text = content.description;

			caption.SetActive(true);
			description.SetActive(true);

			// Not awaited, so the items begin appearing while the background fades in.
			StartCoroutine(Tools.FadeAlpha(background, 0, bgAlphaMax, bgFadeInDuration));

			foreach (var item in _currentItems)
			{
				StartCoroutine(item.Appear(itemFadeInDuration, itemChargesCountDuration));
				yield return Tools.Wait(appearDelay);
			}
		}

		/// <summary>
		/// Shared by both teardown paths: the close callback fires before any fly animation, and
		/// the captions are hidden.
		/// </summary>
		private void PreDisappear()
		{
			if (_onCloseAction != null)
			{
				_onCloseAction();
				_onCloseAction = null;
			}
			caption.SetActive(false);
			description.SetActive(false);
		}

		/// <summary>
		/// Destroying the items also ends any coroutines still running on them.
		/// </summary>
		private void PostDisappear()
		{
			gameObject.SetActive(false);
			foreach (var item in _currentItems) Destroy(item.gameObject);
			_currentItems = null;
			Feedback.Show();
		}

		private void InstantDisappear()
		{
			PreDisappear();
			PostDisappear();
		}

		private IEnumerator Disappear()
		{
			PreDisappear();

			// Items fly one after another: 3 items at 0.5 s take 1.5 s before the background fade
			// starts.
			foreach (var item in _currentItems)
			{
				yield return item.Disappear(itemFlyDuration);
			}

			yield return Tools.FadeAlpha(background, bgAlphaMax, 0, bgFadeOutDuration);
			PostDisappear();
		}
	}

	/// <summary>
	/// One reward icon in the overlay: it pops in, counts up its amount, and then flies to its HUD
	/// target while shrinking away.
	/// </summary>
	public sealed class AnimatedOverlayItem : MonoBehaviour
	{
		public Image icon;
		public Text charges;

		private Content.AnimatedItem _animatedItem;

		
		public void SetData(Content.AnimatedItem animatedItem)
		{
			_animatedItem = animatedItem;
			icon.sprite = _animatedItem.sprite;
			charges.text = "";
			// Scale zero keeps the item invisible until Appear scales it up.
			transform.localScale = Vector3.zero;
		}

		public IEnumerator Appear(float fadeInDuration, float countUpDuration)
		{
			Func<int, string> formatter = GetFormatter(_animatedItem);

			// The pop uses 60% of the time to grow to 1.2, holds for 20%, and settles to 1 over
			// the last 20%: with 0.3 s that is 0.18, 0.06 and 0.06 s.
			yield return Tools.FadeScale(transform, 0, 1.2f, fadeInDuration * 0.6f);
			yield return Tools.Wait(fadeInDuration * 0.2f);
			yield return Tools.FadeScale(transform, 1.2f, 1, fadeInDuration * 0.2f);
			

			// The count-up runs only for amounts above 1; the final text is always set, and some
			// formatters return an empty string.
			if (_animatedItem.charges > 1)
			{
				yield return Tools.CountUp(charges, 0, _animatedItem.charges, countUpDuration, formatter);				
			}
			charges.text = formatter(_animatedItem.charges);
		}

		public IEnumerator Disappear(float duration)
		{
			// Needs AnimatedOverlayTarget to have run Awake; an unknown target throws.
			var targetComponents = AnimatedOverlayTarget.GetTargetComponents(_animatedItem.target);
			targetComponents.SetActive(true);
			charges.SetActive(false);
			
			if (targetComponents.text)
			{
				// The HUD number counts from currentValue minus the amount up to currentValue:
				// coin 500 with an amount of 100 counts 400 to 500.
				var startValue = targetComponents.currentValue - _animatedItem.charges;
				StartCoroutine(Tools.CountUp(targetComponents.text, startValue, targetComponents.currentValue, duration, GetFormatter(_animatedItem)));
			}
			
			// Runs alongside the move: scale 1 to 2 over the first half, then 2 to 0, so the item
			// vanishes as it arrives.
			StartCoroutine(UpAndDown(duration));
			yield return Tools.MoveTo(transform, targetComponents.transform.position, duration);

			targetComponents.SetActive(false);
		}

		private IEnumerator UpAndDown(float duration)
		{
			yield return Tools.FadeScale(transform, 1, 2, duration * 0.5f);
			yield return Tools.FadeScale(transform, 2, 0, duration * 0.5f);
		}

		/// <summary>
		/// Chooses the label format from the item's clazz; an unknown clazz logs a warning and
		/// falls back to plain "N0".
		/// </summary>
		private static Func<int, string> GetFormatter(Content.AnimatedItem animatedItem)
		{
			switch (animatedItem.clazz)
			{
				case "avatarItem":
					return emptyFormatter;
				case "avatarItemChoice":
					return numTimesFormatter;
				case "bikeItem":
					return emptyFormatter;
				case "bikeItemChoice":
					return numTimesFormatter;
				case "booster":
					return numTimesFormatter;
				case "constructionTime":
					return timeFormatter;
				case "decoration":
					return emptyFormatter;
				case "durationItem":
					return numTimesFormatter;
				case "other":
					// The elite item shows no number; any other "other" shows "+ n".
					return animatedItem.type == "elite" ? emptyFormatter : plusNumFormatter;
				case "production":
					return numTimesFormatter;
				case "resource":
					return shortNumFormatter;
				case "units":
					return numFormatter;
				default:
					Debug.LogWarning("animatedItem clazz = " + animatedItem.clazz + ", type = " + animatedItem.type + " using fallback format");
					return numFormatter;
			}
		}

		private static string timeFormatter(int v)
		{
			return Utilities.FormatTime((double) v);
		}

		private static string numFormatter(int v)
		{
			return v.ToString("N0");
		}

		private static string numTimesFormatter(int v)
		{
			return v.ToString("N0") + " x";
		}

		private static string plusNumFormatter(int v)
		{
			return "+ " + v.ToString("N0");
		}

		private static string emptyFormatter(int v)
		{
			return "";
		}

		private static string shortNumFormatter(int v)
		{
			return Utilities.ShortNum(v, false);
		}
	}

	public sealed class AnimatedOverlayTarget : MonoBehaviour
	{
		/// <summary>
		/// A HUD target. Built from a transform alone it has no text and a currentValue of 0, and
		/// Disappear skips the count-up when text is missing.
		/// </summary>
		public sealed class Components
		{
			public readonly RectTransform transform;
			public readonly Text text;
			public readonly int currentValue;

			public Components(RectTransform transform)
			{
				this.transform = transform;
			}

			public Components(RectTransform transform, Text text, int currentValue)
			{
				this.transform = transform;
				this.text = text;
				this.currentValue = currentValue;
			}

			public void SetActive(bool b)
			{
				transform.SetActive(b);
			}
		}


		public RectTransform shop;
		public RectTransform building;

		[Header("Rank")] public RectTransform rank;
		public Slider slider;
		public Image icon;

		[Header("Units")] public RectTransform nomads;
		public RectTransform charter;
		public Sprite unitsNormal;
		public Sprite unitsWarning;
		public Image unitsImage;
		public Text unitsText;

		[Header("Wares Targets")] public RectTransform coin;
		public RectTransform money;
		public RectTransform cig;
		public RectTransform car;
		public RectTransform tech;
		public RectTransform arms;

		[Header("Wares Values")] public Text coinText;
		public Text moneyText;
		public Text cigText;
		public Text carText;
		public Text techText;
		public Text armsText;

		[Header("Avatar")] public RectTransform avatar;
		public Logo logo;

		/// <summary>
		/// Set in Awake, so the most recently awakened target is the one used.
		/// </summary>
		private static AnimatedOverlayTarget _instance;
		
		private void Awake()
		{
			_instance = this;
		}
		
		/// <summary>
		/// Refreshes the HUD values every time the object is enabled. The units sprite switches to
		/// the warning version when any battle unit is recruitable, and each ware turns red once it
		/// reaches its maximum: money 1000 with a max of 1000 is red.
		/// </summary>
		private void OnEnable()
		{
			var user = Models.user;
			var town = Models.town;
			icon.sprite = Models.con.GetRankSprite(user.rank);
			slider.value = (float) user.rankProgress;

			unitsImage.sprite = UnitClass.BATTLE.GetRecruitableUnitCount() > 0 ? unitsWarning : unitsNormal;
			unitsText.text = UnitClass.BATTLE.GetUnitCount().ToString("N0");

			coinText.text = Utilities.ShortNum(user.coin, false);
			moneyText.text = Utilities.ShortNum(town.wares.money, false);
			cigText.text = Utilities.ShortNum(town.wares.cig, false);
			carText.text = Utilities.ShortNum(town.wares.car, false);
			techText.text = Utilities.ShortNum(town.wares.tech, false);
			armsText.text = Utilities.ShortNum(town.wares.arms, false);

			moneyText.color = town.wares.money < town.maxWares.money ? Color.white : Color.red;
			cigText.color = town.wares.cig < town.maxWares.cig ? Color.white : Color.red;
			carText.color = town.wares.car < town.maxWares.car ? Color.white : Color.red;
			techText.color = town.wares.tech < town.maxWares.tech ? Color.white : Color.red;
			armsText.color = town.wares.arms < town.maxWares.arms ? Color.white : Color.red;

			logo.SetData(Models.user, false);
		}

		public static Components GetTargetComponents(Waypoint.Target target)
		{
			var user = Models.user;
			var town = Models.town;
			
			switch (target)
			{
				case Waypoint.Target.shop:
					return new Components(_instance.shop);
				case Waypoint.Target.rank:
					return new Components(_instance.rank);
				case Waypoint.Target.nomads:
					return new Components(_instance.nomads);
				case Waypoint.Target.charter:
					return new Components(_instance.charter);
				case Waypoint.Target.units:
					// The units target flies to the nomads anchor but counts up in the units text.
					return new Components(_instance.nomads, _instance.unitsText, UnitClass.BATTLE.GetUnitCount());
				case Waypoint.Target.building:
					return new Components(_instance.building);
				case Waypoint.Target.coin:
					return new Components(_instance.coin, _instance.coinText, user.coin);
				case Waypoint.Target.money:
					return new Components(_instance.money, _instance.moneyText, town.wares.money);
				case Waypoint.Target.cig:
					return new Components(_instance.cig, _instance.cigText, town.wares.cig);
				case Waypoint.Target.car:
					return new Components(_instance.car, _instance.carText, town.wares.car);
				case Waypoint.Target.tech:
					return new Components(_instance.tech, _instance.techText, town.wares.tech);
				case Waypoint.Target.arms:
					return new Components(_instance.arms, _instance.armsText, town.wares.arms);
				case Waypoint.Target.avatar:
					return new Components(_instance.avatar);
				default:
					throw new ArgumentOutOfRangeException("target", target, null);
			}
		}
	}

	public sealed class Content
	{
		public readonly string caption;
		public readonly string description;
		public readonly AnimatedItem[] animatedItems;

		private Content(string caption, string description, params AnimatedItem[] animatedItems)
		{
			this.caption = caption;
			this.description = description;
			this.animatedItems = animatedItems;
		}

		public static Content For(ConsumeInventoryItem.Result consumed)
		{
			// Entries with an amount of 0 or less are dropped; the capacity is sized for all of
			// them.
			var list = new System.Collections.Generic.List<AnimatedItem>(consumed.received.Length);
			foreach (var reward in consumed.received)
			{
				if (reward.amount > 0)
				{
					list.Add(AnimatedItem.FromInventory(reward));
				}
			}

			return new Content(Models.i18n.Get("animatedOverview_inventory_caption", "item", consumed.item.GetCaption()), consumed.item.GetDescription(), list.ToArray());
		}

		public static Content For(models.types.Reward reward)
		{
			// A single reward produces a single item.
			return new Content(Models.i18n.Get("animatedOverview_reward_caption"), GetAddedItemCaption(reward), AnimatedItem.ToInventory(reward) );
		}

		private static string GetAddedItemCaption(models.types.Reward reward)
		{
			// Boosters, decorations, coins and the elite item show only their caption; every other
			// reward adds a second, localized line.
			if (reward.clazz == "booster" ||
				reward.clazz == "decoration" ||
				(reward.clazz == "resource" && reward.type == "coin") ||
				(reward.clazz == "other" && reward.type == "elite")
			)
			{
				return reward.GetCaption();
			}
			else
			{
				return reward.GetCaption() + "\n" + Models.i18n.Get("nowInInventory");
			}
		}
		
		public sealed class AnimatedItem
		{
			public readonly string clazz;
			public readonly string type;
			public readonly int charges;
			public readonly Sprite sprite;
			public readonly Waypoint.Target target;

			private AnimatedItem(models.types.Reward reward, Waypoint.Target _target)
			{
				clazz = reward.clazz;
				type = reward.type;
				charges = reward.amount;
				sprite = reward.GetSprite();
				target = _target;
			}

			/// <summary>
			/// Picks the reward target table; FromInventory uses the inventory table.
			/// </summary>
			public static AnimatedItem ToInventory(models.types.Reward reward)
			{
				return new AnimatedItem(reward, Waypoint.TargetByReward(reward));
			}

			public static AnimatedItem FromInventory(models.types.Reward reward)
			{
				return new AnimatedItem(reward, Waypoint.TargetByInventory(reward));
			}
		}
	}

	public static class Tools
	{
		public static IEnumerator FadeAlpha(Graphic image, float start, float end, float duration)
		{
			// Every tween uses elapsed times 1/duration as t, which Lerp clamps, and sets the
			// exact end value after the loop; with a duration of 0 the loop is skipped and the end
			// is set at once.
			var invDuration = 1f / duration;
			float elapsed = 0;
			var c = image.color;
			while (elapsed < duration)
			{
				elapsed += Time.deltaTime;
				c.a = Mathf.Lerp(start, end, elapsed * invDuration);
				image.color = c;
				yield return null;
			}

			c.a = end;
			image.color = c;
		}

		/// <summary>
		/// Counts frame deltaTime and returns on the first frame at which the total reaches
		/// duration.
		/// </summary>
		public static IEnumerator Wait(float duration)
		{
			float elapsed = 0;
			while (elapsed < duration)
			{
				elapsed += Time.deltaTime;
				yield return null;
			}
		}

		public static IEnumerator FadeScale(Transform target, float start, float end, float duration)
		{
			var invDuration = 1f / duration;
			// Only x and y are tweened; the Vector2 values widen to Vector3 with a z of 0.
			var startVector = new Vector2(start, start);
			var endVector = new Vector2(end, end);

			float elapsed = 0;

			while (elapsed < duration)
			{
				elapsed += Time.deltaTime;
				target.localScale = Vector3.Lerp(startVector, endVector, elapsed * invDuration);
				yield return null;
			}

			target.localScale = endVector;
		}

		public static IEnumerator CountUp(Text target, int start, int end, float duration, Func<int, string> formatter)
		{
			var invDuration = 1f / duration;
			float elapsed = 0;

			while (elapsed < duration)
			{
				elapsed += Time.deltaTime;
				// Interpolates as floats and rounds each frame: 0 to 5 halfway through gives 2.5,
				// which RoundToInt turns into 2.
				var lerp = Mathf.Lerp(start, end, elapsed * invDuration);
				target.text = formatter(Mathf.RoundToInt(lerp));
				yield return null;
			}

			target.text = formatter(end);
		}

		public static IEnumerator MoveTo(Transform transform, Vector3 targetPosition, float duration)
		{
			var invDuration = 1f / duration;
			// World position, captured when the coroutine first runs, so a move started after
			// another one begins from wherever that left it.
			var startPosition = transform.position;
			float elapsed = 0;

			while (elapsed < duration)
			{
				elapsed += Time.deltaTime;
				var lerpPosition = Vector3.Lerp(startPosition, targetPosition, elapsed * invDuration);
				transform.position = lerpPosition;
				yield return null;
			}

			transform.position = targetPosition;
		}
	}

	public static class Waypoint
	{
		public enum Target
		{
			shop,
			rank,
			nomads,
			charter,
			units,
			building,
			coin,
			money,
			cig,
			car,
			tech,
			arms,
			avatar
		}

		/// <summary>
		/// Target for items coming out of the inventory. Any resource parses reward.type as a
		/// Target name, so the type must match a member such as "money" or Enum.Parse throws; an
		/// unlisted clazz throws.
		/// </summary>
		public static Target TargetByInventory(models.types.Reward reward)
		{
			switch (reward.clazz)
			{
				case "avatarItem":
					return Target.avatar;
				case "avatarItemChoice":
					return Target.avatar;
				case "bikeItem":
					return Target.avatar;
				case "bikeItemChoice":
					return Target.avatar;
				case "constructionTime":
					return Target.building;
				case "durationItem":
					return Target.shop;
				case "other":
					return Target.rank;
				case "resource":
					return (Target) Enum.Parse(typeof(Target), reward.type);
				case "units":
					return Target.units;
				default:
					throw new InvalidOperationException("TargetByInventory - reward = " + reward);
			}
		}

		/// <summary>
		/// Target for granted rewards: the defensive boosters go to charter and the other boosters
		/// to nomads, coin goes to coin, elite goes to rank, and most other rewards go to shop; an
		/// unlisted clazz throws.
		/// </summary>
		public static Target TargetByReward(models.types.Reward reward)
		{
			switch (reward.clazz)
			{
				case "avatarItemChoice":
					return Target.shop;
				case "bikeItemChoice":
					return Target.shop;
				case "booster":
					return reward.type == "powerDefensive" || reward.type == "healthDefensive" ? Target.charter : Target.nomads;
				case "constructionTime":
					return Target.shop;
				case "decoration":
					return Target.building;
				case "durationItem":
					return Target.shop;
				case "other":
					return reward.type == "elite" ? Target.rank : Target.shop;
				case "production":
					return Target.shop;
				case "resource":
					return reward.type == "coin" ? Target.coin : Target.shop;
				case "units":
					return Target.shop;
				default:
					throw new InvalidOperationException("TargetByReward - reward = " + reward);
			}
		}
	}
}

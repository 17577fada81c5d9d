/*
 * Central static access point for the model singletons, and a change notification hub filtered by
 * type. Each listener registers with a Types mask and is wrapped in a filtering handler. The pair
 * is kept in _changeHandlers, so the wrapper can later be found from the caller's delegate and
 * unsubscribed. MaybeFire broadcasts a set of changed types to all wrappers. A newly added wrapper
 * is called at once with the types whose sources can already fire.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Delegate=System.Delegate;

namespace drataVio.models {
	public static class TypesExtensions {
		/// <summary>
		/// True when the two masks share any bit.
		/// </summary>
		public static bool Has(this Models.Types v, Models.Types f) { return (v & f) > 0; }
	}
	
	public abstract class Models	{
		/// <summary>
		/// Links the caller's delegate to the filtering wrapper that is actually subscribed, since
		/// the wrapper is a new lambda the caller cannot pass back.
		/// </summary>
		private struct DelegateMapping {
			private readonly Delegate _userHandler;
			private readonly ChangeHandler _internalHandler;
			
			public DelegateMapping(Delegate userHandler, ChangeHandler internalHandler) {
				this._userHandler = userHandler;
				this._internalHandler = internalHandler;
			}

			/// <summary>
			/// Delegate equality compares target and method, so a freshly created delegate for the
			/// same method and target also matches.
			/// </summary>
			public bool Handles(Delegate userHandler) { return this._userHandler == userHandler; }
			public ChangeHandler internalHandler { get { return this._internalHandler; } }
		}

		[Flags]
		public enum Types {
			none = 0,
			user = 1,
			town = 2,
			map = 4,
			group = 8,
			wares = 16,
			con = 32,
			i18n = 64,
			/// <summary>
			/// all is a bit of its own, not the union of the other values.
			/// </summary>
			all = 128,
			payment = 256
		}

		private static readonly LinkedList<DelegateMapping> _changeHandlers = new LinkedList<DelegateMapping>();

		public delegate void ChangeHandlerSimple();
		public delegate void ChangeHandler(Types types);
		private static ChangeHandler _changed;
        
		/// <summary>
		/// Adding a handler immediately calls it with the union of types whose sources report they
		/// can fire, so a late listener still sees data that has already loaded.
		/// </summary>
		private static event ChangeHandler Changed {
			add {
				_changed += value;

				var canFire = ChangeEventSource<User>.CanFire();
				canFire |= ChangeEventSource<Town>.CanFire();
				canFire |= ChangeEventSource<Map>.CanFire();
				canFire |= ChangeEventSource<Group>.CanFire();
				canFire |= ChangeEventSource<Wares>.CanFire();
				canFire |= ChangeEventSource<Constants>.CanFire();
				canFire |= ChangeEventSource<Localization>.CanFire();
				canFire |= ChangeEventSource<All>.CanFire();
				canFire |= ChangeEventSource<Payment>.CanFire();
				if (canFire != Types.none)
					value(canFire);
			}
			remove { _changed -= value; }
		}

		public static void AddListener(Types registeredTypes, ChangeHandlerSimple onChangedSimple) {
			// The wrapper calls the handler only when the changed types overlap registeredTypes;
			// this also filters the immediate call made on subscribing.
			DoAddListener(onChangedSimple, types => {
				if ((types & registeredTypes) != 0)
					onChangedSimple();
			});
		}

		public static void AddListener(Types registeredTypes, ChangeHandler onChanged) {
			DoAddListener(onChanged, types => {
				if ((types & registeredTypes) != 0)
					onChanged(types);
			});
		}

		private static void DoAddListener(Delegate userHandler, ChangeHandler internalHandler) {
			_changeHandlers.AddLast(new DelegateMapping(userHandler, internalHandler));
			Changed += internalHandler;
		}

		public static void RemoveListener(ChangeHandlerSimple onChanged) {
			DoRemoveListener(onChanged);
		}

		public static void RemoveListener(ChangeHandler onChanged) {
			DoRemoveListener(onChanged);
		}

		private static void DoRemoveListener(Delegate onChanged) {
			// Scans from the newest registration and removes only the first match, so a handler
			// added twice needs two removals.
			for (var node = _changeHandlers.Last; node != null; node = node.Previous) {
				if (node.Value.Handles(onChanged)) {
					Changed -= node.Value.internalHandler;
					_changeHandlers.Remove(node);
					break;
				}
			}
		}

		public static void MaybeFire(Types types) {
			if (types == Types.none)
				return;
			// Reads the delegate once so the null check and the call use the same value.
			var changed = _changed;
			if (changed != null)
				changed(types);
		}

		/// <summary>
		/// Each accessor returns the instance held by ChangeEventSource for that model type.
		/// </summary>
		public static User user { get { return ChangeEventSource<User>.instance; } }
		public static Town town { get { return ChangeEventSource<Town>.instance; } }
		public static Group group { get { return ChangeEventSource<Group>.instance; } }
		public static Map map { get { return ChangeEventSource<Map>.instance; } }

		public static Wares wares { get { return ChangeEventSource<Wares>.instance; } }
		public static All all { get { return ChangeEventSource<All>.instance; } }
		public static Constants con { get { return ChangeEventSource<Constants>.instance; } }
		public static Localization i18n { get { return ChangeEventSource<Localization>.instance; } }
        public static Payment payment { get { return ChangeEventSource<Payment>.instance; } }
    }
}

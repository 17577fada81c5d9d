/*
 * Holds a battle unit's count for a party and unit type, and reports changes through two events.
 * Every assignment to amount raises AmountChanged with the old and new values, even when they are
 * equal. ApplyDamage subtracts without clamping, so damage 5 on an amount of 3 leaves -2, and
 * AmountChanged fires before DamageEvent.
 */
using System;
using static drataVio.models.Constants;

namespace battle
{
	public class UnitModel
	{
		private int _amount;

		public event EventHandler<UnitModelAmountEvent> AmountChanged;

		public event ApplyDamageDelegate DamageEvent;

		public BattlePartyType partyType { get; private set; }
		public string type { get; private set; }

		public int amount
		{
			get => _amount;
			set
			{
				var oldAmount = _amount;
				_amount = value;
				AmountChanged?.Invoke(this, new UnitModelAmountEvent(oldAmount, _amount));
			}
		}

		public int startAmount { get; private set; }

		public UnitModel(BattlePartyType partyType, string type, int amount)
		{
			this.partyType = partyType;
			this.type = type;
			// No handler can be attached yet, so this assignment raises nothing.
			this.amount = amount;
			startAmount = amount;
		}

		public void ApplyDamage(Unit origin, int damage)
		{
			amount -= damage;
			if (DamageEvent != null)
			{
				DamageEvent(origin, damage);
			}
		}

		public class UnitModelAmountEvent : EventArgs
		{
			public int oldAmount { get; private set; }
			public int newAmount { get; private set; }

			public int GetDelta()
			{
				// Positive for losses: a change from 10 to 7 gives 3.
				return oldAmount - newAmount;
			}

			public UnitModelAmountEvent(int oldAmount, int newAmount)
			{
				this.oldAmount = oldAmount;
				this.newAmount = newAmount;
			}
		}

		public delegate void ApplyDamageDelegate(Unit origin, int damage);
	}
}

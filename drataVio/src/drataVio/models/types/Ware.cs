/*
 * Immutable set of five resource amounts, money plus four illegal wares, built from JSON or code.
 * It offers lookup by resource name, value equality, element-wise comparison and arithmetic, and
 * every operator returns a new instance.
 */
using System;
using Newtonsoft.Json;

namespace drataVio.models.types
{
	// consts
	public static class WareTypes
	{
		/// <summary>
		/// Names match the indexer cases; ILLEGAL is ALL without money.
		/// </summary>
		public static readonly string[] ILLEGAL = { "cig", "car", "tech", "arms" };
		public static readonly string[] ALL = { "money", "cig", "car", "tech", "arms" };
	}

	public sealed class Ware
	{
		// resources
		public readonly int money;
		public readonly int cig;
		public readonly int car;
		public readonly int tech;
		public readonly int arms;

		// constructor
		[JsonConstructor]
		public Ware(int money, int cig, int car, int tech, int arms)
		{
			this.money = money;
			this.cig = cig;
			this.car = car;
			this.tech = tech;
			this.arms = arms;
		}
		public Ware(int money) : this(money, 0, 0, 0, 0) { }
		public Ware(Ware w) : this(w.money, w.cig, w.car, w.tech, w.arms) { }

		// properties
		public bool IsEmpty { get { return money == 0 && cig == 0 && car == 0 && tech == 0 && arms == 0; } }
		/// <summary>
		/// True only when all five amounts are nonzero; negative amounts count as in use.
		/// </summary>
		public bool EverythingInUse { get { return money != 0 && cig != 0 && car != 0 && tech != 0 && arms != 0; } }

		// equals for dictionary
		public override bool Equals(object obj)
		{
			Ware w = obj as Ware;
			// A null or non-Ware argument gives false.
			return w != null && w.money == money && w.cig == cig && w.car == car && w.tech == tech && w.arms == arms;
		}
		/// <summary>
		/// Consistent with Equals, but every Ware hashes to 0, so all dictionary keys share one
		/// bucket.
		/// </summary>
		public override int GetHashCode()
		{
			// get generated warning by mono compiler if no GetHashCode method is provided
			return 0;
		}

		// accessor
		public int this[string res]
		{
			get
			{
				switch (res)
				{
					case "money":
						return money;
					case "cig":
						return cig;
					case "car":
						return car;
					case "tech":
						return tech;
					case "arms":
						return arms;
					default:
						// Any name outside the five resources throws.
						throw new ArgumentException("resource type " + res + " invalid");
				}
			}
		}

		// operators
		public static bool operator <=(Ware w1, Ware w2)
		{
			// Holds only if each amount is at most w2's; for (5,0,0,0,1) and (10,0,0,0,0) neither
			// <= nor >= is true.
			return w1.money <= w2.money && w1.cig <= w2.cig && w1.car <= w2.car && w1.tech <= w2.tech && !(w1.arms > w2.arms);
		}

		public static bool operator >=(Ware w1, Ware w2)
		{
			return w1.money >= w2.money && w1.cig >= w2.cig && w1.car >= w2.car && w1.tech >= w2.tech && !(w1.arms < w2.arms);
		}

		public static Ware operator *(Ware w1, int scalar)
		{
			// Plain int multiplication of each amount, e.g. (2,1,0,0,0) * 3 gives (6,3,0,0,0).
			return new Ware(w1.money * scalar, w1.cig * scalar, w1.car * scalar, w1.tech * scalar, w1.arms * scalar);
		}
		public static Ware operator -(Ware w1, Ware w2)
		{
			// Results can go negative, e.g. money 10 minus 15 gives -5.
			return new Ware(w1.money - w2.money, w1.cig - w2.cig, w1.car - w2.car, w1.tech - w2.tech, w1.arms - w2.arms);
		}
		public static Ware operator -(Ware w)
		{
			return new Ware(-w.money, -w.cig, -w.car, -w.tech, -w.arms);
		}

	}

}

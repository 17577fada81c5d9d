/*
 * NPC profile identified by faction; its name is a localized string chosen by faction, its image
 * is fixed, and setting either throws.
 */
using System;

namespace drataVio.models.profiles
{
	public class NpcProfile : INpcProfile
	{
		public NpcProfile(string faction)
		{
			this.faction = faction;
		}
		public void Accept(IProfileView view)
		{
			view.Visit(this);
		}

		// meta
		public string name
		{
			get
			{
				// Only these four factions have names; any other faction, null included, throws
				// when name is read.
				switch (faction)
				{
					case "lobos":
						return Models.i18n.Get("npc");
					case "scarecrow":
						return Models.i18n.Get("HalloweenEvent.bossSector.bossName");
					case "frosty":
						return Models.i18n.Get("XmasEvent.bossSector.bossName");
					case "bunny":
						return Models.i18n.Get("easterEvent.bossSector.bossName");
					default:
						throw new NotImplementedException("faction '" + faction + "' doesn't exist");
				}
			}
			set { throw new NotImplementedException(); }
		}

		public string image
		{
			get { return "1.1.1"; }
			set { throw new NotImplementedException(); }
		}

		// npc
		public string faction { get; set; }

		public override string ToString()
		{
			return "npc(" + faction + ")";
		}
	}
}

/*
 * Full group profile that extends the basic one with rank points, members keyed by int, texts,
 * flags, achievements and war and happening counts; GetBossID reads the members map.
 */
using System.Collections.Generic;

namespace drataVio.models.profiles
{
	public class GroupProfileable : GroupProfile, IGroupProfileable
	{
		// others
		public int rankPoints { get; set; }
		public Dictionary<int, Group.Member> members { get; set; }
		public string profileText { get; set; }
		public string motd { get; set; }
		public bool applying { get; set; }
		public bool searching { get; set; }
		public types.Achievement[] achievements { get; set; }
		public int groupWarsTotal { get; set; }
		public int groupWarsWon { get; set; }
		public int happeningWins { get; set; }

		public override string ToString()
		{
			return "groupProfile(" + groupID + ")";
		}
	}
}

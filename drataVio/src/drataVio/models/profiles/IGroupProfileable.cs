/*
 * Extends the group profile with full detail: rank points, members keyed by int, profile text and
 * message of the day, applying and searching flags, achievements, and war and happening counters.
 */
using System.Collections.Generic;

namespace drataVio.models.profiles
{
	public interface IGroupProfileable : IGroupProfile
	{
		int rankPoints { get; set; }
		Dictionary<int, Group.Member> members { get; set; }
		string profileText { get; set; }
		string motd { get; set; }
		bool applying { get; set; }
		bool searching { get; set; }
		types.Achievement[] achievements { get; set; }
		int groupWarsTotal { get; set; }
		int groupWarsWon { get; set; }
		int happeningWins { get; set; }
	}
}

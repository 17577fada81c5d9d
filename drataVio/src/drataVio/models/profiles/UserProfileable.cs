/*
 * Full user profile that extends the basic one with achievements, friend status, iteration, bike,
 * town decorations and buildings, and town visit times keyed by string.
 */
using System;
using System.Collections.Generic;

namespace drataVio.models.profiles
{
	public class UserProfileable : UserProfile, IUserProfileable
	{
		// others
		public types.Achievement[] latestAchievements { get; set; }
		public UserProfile.FriendStatus friendStatus { get; set; }
		public int iteration { get; set; }
		public string bike { get; set; }
		public int[] townDecorations { get; set; }
		public string[] builtBuildings { get; set; }
		public Dictionary<string, DateTime> townVisits { get; set; }

		public override string ToString()
		{
			return "userProfile(" + userID + ")";
		}
	}
}

/*
 * Extends a user profile with detail: latest achievements, friend status, iteration, bike, town
 * decorations, built buildings, and town visit times keyed by string.
 */
using System;
using System.Collections.Generic;

namespace drataVio.models.profiles
{
	public interface IUserProfileable : IUserProfile
	{
		types.Achievement[] latestAchievements { get; set; }
		UserProfile.FriendStatus friendStatus { get; set; }
		int iteration { get; set; }
		string bike { get; set; }
		int[] townDecorations { get; set; }
		string[] builtBuildings { get; set; }
		Dictionary<string, DateTime> townVisits { get; set; }
	}
}

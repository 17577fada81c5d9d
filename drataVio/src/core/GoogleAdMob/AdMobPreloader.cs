/*
 * Declares a static Changed event whose add and remove accessors do nothing with the handler.
 */
using System;
using UnityEngine;

namespace core.GoogleAdMob
{
	public static class AdMobPreloader
	{
		public static event Action Changed
		{
			add
			{
			}

			remove
			{
			}
		}
	}
}

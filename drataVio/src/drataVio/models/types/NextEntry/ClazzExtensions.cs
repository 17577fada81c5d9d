/*
 * Maps an entry class to its finish string; only building and unitBattle have one, and any other
 * class throws.
 */
using drataVio.models.manager;
using System;

namespace drataVio.models.types.NextEntry
{
	public static class ClazzExtensions
	{
		public static string ToFinishString(this Clazz clazz)
		{
			switch (clazz)
			{
				case Clazz.building:
					return "finishBuilding";
				case Clazz.unitBattle:
					return "finishUnitBattle";
				default:
					throw new InvalidOperationException("clazz = " + clazz);
			}
		}
	}
}

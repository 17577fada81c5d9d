/*
 * Entry class values: building, unit, unitBattle and unitDefense.
 */
namespace drataVio.models.types.NextEntry
{
	public enum Clazz { building, unit, unitBattle, unitDefense }
}

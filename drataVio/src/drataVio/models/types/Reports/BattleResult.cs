/*
 * Report outcome values: win, lose or active.
 */
namespace drataVio.models.types.Reports
{
	public enum BattleResult { win, lose, active }
}

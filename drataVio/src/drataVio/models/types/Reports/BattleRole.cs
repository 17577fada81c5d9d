/*
 * A report's battle side: attacker or defender.
 */
namespace drataVio.models.types.Reports
{
	public enum BattleRole { attacker, defender }
}

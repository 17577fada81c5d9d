/*
 * Marks which side of a battle something belongs to: own or opponent.
 */
namespace battle
{
	public enum BattlePartyType
	{
		OWN,
		OPPONENT
	}
}

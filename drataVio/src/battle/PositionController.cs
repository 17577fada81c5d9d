/*
 * Holds a UnitPosition set through the overridable SetData and exposes it read-only as con.
 */
using static drataVio.models.Constants;
using UnityEngine;

namespace battle
{
	public class PositionController : MonoBehaviour
	{
		protected UnitPosition _position;
		public UnitPosition con { get { return _position; } }
	
		public virtual void SetData (UnitPosition position)
		{
			_position = position;
		}
	}
}

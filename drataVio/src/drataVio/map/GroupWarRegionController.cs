/*
 * Switches a group war map region between one colored area and separate sector tiles. ShowSectors
 * colors each sector from the group war model and hides the region and its state icon; HideSectors
 * reverses that. Scene sectors are matched to model sectors by array index.
 */
using drataVio.core;
using drataVio.models;
using drataVio.models.profiles;
using drataVio.models.types;
using System;
using UnityEngine;

namespace drataVio.map
{
	public class GroupWarRegionController : ARegionController
	{
		public Sector[] sectors;

		void Awake()
		{
			region.SetColor(MapColors.groupWarRegion);
		}

		public void ShowSectors()
		{
			UpdateSectors();
			region.SetActive(false);
			stateIcon.SetActive(false);
		}

		public void UpdateSectors()
		{
			// Without a group or a war, sectors keep their old state, though ShowSectors still
			// hides the region.
			if (!Models.user.hasGroup || Models.group.groupWar == null) { return; }

			for (int i = 0; i < sectors.Length; i++)
			{
				Sector sector = sectors[i];
				// The same index reads both arrays, so the model needs at least as many sectors as
				// the scene.
				Group.GroupWar.Sector modelSector = Models.group.groupWar.sectors[i];
				sector.SetActive(true);
				IUserProfile owner = modelSector.owner as IUserProfile;
				// Order of checks: any dtBattleEnd wins, then no user owner (a non-user owner also
				// counts as free), then own, same group, opponent.
				if (modelSector.dtBattleEnd != null)
				{
					sector.SetColor(MapColors.battledSector);
				}
				else if (owner == null)
				{
					sector.SetColor(MapColors.freeSector);
				}
				else if (owner.IsMyUser())
				{
					sector.SetColor(MapColors.conqueredByMe);
				}
				else if (owner.group.groupID == Models.group.groupID)
				{
					sector.SetColor(MapColors.conqueredByGroup);
				}
				else
				{
					sector.SetColor(MapColors.conqueredByOpponent);
				}
			}
		}

		public int GetSectorIndex(GameObject go)
		{
			// Returns -1 when the object is none of the sectors.
			return Array.FindIndex(sectors, sector => sector.gameObject == go);
		}

		public void HideSectors()
		{
			region.SetActive(true);
			foreach (Sector sector in sectors)
			{
				sector.SetActive(false);
			}
			stateIcon.SetActive(true);
		}
	}
}

using drataVio.core;
using drataVio.models;
using scene;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace drataVio.map {
	public class RegionController :  ARegionController {
		private static readonly Dictionary<int, CameraState> zoomStates = new Dictionary<int, CameraState>(){
			{1,  CreateZoomState (new Vector3 (-3.45f,  0.82f), 17f) /* IT 01 */},
			{2,  CreateZoomState (new Vector3 (-3.92f,  2.12f), 12f) /* IT 02 */},
			{3,  CreateZoomState (new Vector3 (-2.78f,  2.28f), 16f) /* IT 03 */},
			{4,  CreateZoomState (new Vector3 (-3.65f,  2.78f), 8.5f) /* IT 04 */},
			
			{5,  CreateZoomState (new Vector3 (-2.58f,  0.77f), 12.5f) /* IT 05 */},
			{6,  CreateZoomState (new Vector3 (-1.73f, -0.53f), 12.5f) /* IT 06 */},
			{7,  CreateZoomState (new Vector3 (-2.82f, -0.44f), 13f) /* IT 07 */},
			{8,  CreateZoomState (new Vector3 (-1.82f,  1.43f), 10.5f) /* IT 08 */},
			
			{9,  CreateZoomState (new Vector3 (-1.55f,  0.44f), 10f) /* IT 09 */},
			{10, CreateZoomState (new Vector3 (-0.28f,  0.17f), 8.5f) /* IT 10 */},
			{11, CreateZoomState (new Vector3 (-0.14f, -0.54f), 9f) /* IT 11 */},
			{12, CreateZoomState (new Vector3 (-0.49f,  0.87f), 8.5f) /* IT 12 */},
			
			{13, CreateZoomState (new Vector3 ( 0.75f,  0.24f), 10.5f) /* IT 13 */},
			{14, CreateZoomState (new Vector3 ( 0.51f,  1.00f), 8.5f) /* IT 14 */},
			{15, CreateZoomState (new Vector3 ( 1.29f,  0.63f), 12f) /* IT 15 */},
			{16, CreateZoomState (new Vector3 ( 0.81f, -0.62f), 8.5f) /* IT 16 */},
			
			{17, CreateZoomState (new Vector3 ( 1.98f, -0.36f), 8.5f) /* IT 17 */},
			{18, CreateZoomState (new Vector3 ( 0.97f, -1.45f), 9.5f) /* IT 18 */},
			{19, CreateZoomState (new Vector3 ( 1.38f, -1.01f), 10.5f) /* IT 19 */},
			{20, CreateZoomState (new Vector3 ( 1.82f,  0.62f), 9f) /* IT 20 */},
			
			{21, CreateZoomState (new Vector3 ( 2.10f,  0.10f), 8.5f) /* IT 21 */},
			{22, CreateZoomState (new Vector3 ( 3.16f, -0.27f), 8.5f) /* IT 22 */},
			{23, CreateZoomState (new Vector3 ( 1.93f, -0.97f), 11f) /* IT 23 */},
			{24, CreateZoomState (new Vector3 ( 2.57f, -0.90f), 10.5f) /* IT 24 */},
			
			{25, CreateZoomState (new Vector3 ( 2.96f, -0.68f), 8.5f) /* IT 25 */},
			{26, CreateZoomState (new Vector3 ( 2.42f,  0.80f), 8.5f) /* IT 26 */},
			{27, CreateZoomState (new Vector3 ( 3.21f,  0.33f), 8.5f) /* IT 27 */},
			{28, CreateZoomState (new Vector3 ( 3.04f,  0.53f), 8.5f) /* IT 28 */},
			{29, CreateZoomState (new Vector3 ( 2.63f, -1.88f), 12.5f) /* IT 29 */}
		};
		
		private static CameraState CreateZoomState (Vector3 position, float fieldOfView) {
			return new CameraState (
				position,
				MapCameraController.STATE_DEFAULT.rotation,
				fieldOfView,
				1.9f,
				false
			);
		}

		public Sector[] sectors;
		
		public CameraState GetZoomState () {
			return zoomStates[regionID];
		}

		public void SetDisplayMode (RegionDisplayMode mode) {
			region.SetColor (mode.color);
		}

		public void ShowSectors () {
			UpdateSectors();
			region.SetActive (false);
			stateIcon.SetActive (false);
		}
		
		public void UpdateSectors () {
			for (int i = 0; i < sectors.Length; i++) {
				Sector sector = sectors [i];
				Map.Sector model = Models.map.sectors [i];
				sector.SetActive (true);
				if (model.IsBattleActive()) {
					sector.SetColor (MapColors.battledSector);
				} else if (model.isLiberated) {
					sector.SetColor (MapColors.conqueredSector);
				} else {
					sector.SetColor (MapColors.freeSector);
				}
			}
		}

		public int GetSectorIndex (GameObject go) {
			return Array.FindIndex (sectors, sector => sector.gameObject == go);
		}
		
		public void HideSectors () {
			region.SetActive (true);
			
			foreach (Sector sector in sectors) {
				sector.SetActive (false);
			}
			stateIcon.SetActive (true);
		}
	}
}

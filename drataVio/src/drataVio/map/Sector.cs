/*
 * Tints a sector mesh through a MaterialPropertyBlock and lightens it while hovered. The block is
 * created lazily and reused. The normal tint returns when the mouse leaves or the object is
 * disabled.
 */
using drataVio.models;
using UnityEngine;
using UnityEngine.UI;

namespace drataVio.map {
	public class Sector : MonoBehaviour {
		private static readonly int colorID = Shader.PropertyToID("_Color");
		private static readonly Color brightenColor = new Color32(51, 51, 51, 0);
		
		public MeshRenderer mesh;
		
		private MaterialPropertyBlock _colorBlock;
		private Color _normalColor;
		private Color _hoverColor;
		private bool _hovered;

		private void DoSetColor (Color color) {
			if (_colorBlock == null) _colorBlock = new MaterialPropertyBlock();
			_colorBlock.SetColor (colorID, color);
			mesh.SetPropertyBlock (_colorBlock);
		}
		
		/// <summary>
		/// The hover tint is derived whenever the colour is set. Before the first call, both
		/// colours are the default value.
		/// </summary>
		public void SetColor (Color color) {
			_normalColor = color;
			_hoverColor = color + brightenColor;
			DoSetColor (_hovered ? _hoverColor : _normalColor);
		}
		
		/// <summary>
		/// Clears the hover state so the sector is not re-enabled still tinted as hovered.
		/// </summary>
		void OnDisable () {
			OnMouseExit();
		}
		
		void OnMouseEnter () {
			if (_hovered) return;
			DoSetColor (_hoverColor);
			_hovered = true;
		}
		
		void OnMouseExit () {
			if (!_hovered) return;
			DoSetColor (_normalColor);
			_hovered = false;
		}
	}
}

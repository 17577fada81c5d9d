/*
 * Steps one logo layer through a sprite bundle using 1-based indices that wrap around. After each
 * click step it updates its image and notifies the parent editor.
 */
using UnityEngine;
using UnityEngine.UI;
using scene;

namespace prefabs.group
{
	public class LogoLayerSelector : MonoBehaviour
	{
		public Image						imgLogo;

		/// <summary>
		/// Starts at 1, the lowest valid index.
		/// </summary>
		private int							_index = 1;
		public int							index { get { return _index; } }

		private GroupLogoEditor				_parent;
		private ResourceHolder.Bundle<int, Sprite> 	_bundle;
		private int							_limit;

		/// <summary>
		/// Must run before SetIndex or a click, since Refresh reads from the bundle.
		/// </summary>
		public void Init(GroupLogoEditor parent, ResourceHolder.Bundle<int, Sprite> bundle)
		{
			_parent		= parent;
			_bundle		= bundle;
			_limit		= bundle.Count;
		}

		/// <summary>
		/// The index is neither clamped nor reported to the parent; the caller updates the preview.
		/// </summary>
		public void SetIndex(int index)
		{
			_index = index;
			Refresh();
		}

		private void Refresh()
		{
			imgLogo.sprite = _bundle[_index];
		}

		public void OnShowNextClick()
		{
			// Wraps from the last entry to 1: with a limit of 4, index 4 becomes 1.
			_index = _index >= _limit ? 1 : _index+1;
			Refresh();
			_parent.OnLayerUpdated();
		}

		public void OnShowPreviousClick()
		{
			// Wraps from 1 to the last entry: with a limit of 4, index 1 becomes 4.
			_index = _index <= 1 ? _limit : _index-1;
			Refresh();
			_parent.OnLayerUpdated();
		}
	}
}

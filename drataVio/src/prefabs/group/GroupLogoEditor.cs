/*
 * Edits a group logo made of three layers: a logo picked from the background bundle, plus a
 * background colour and a font colour both picked from the colour bundle. A preview shows the
 * result. The logo is stored as "logo.background.font", so "3.1.2" means logo 3, background colour
 * 1 and font colour 2. Selectors call OnLayerUpdated whenever they step, which keeps the preview
 * in sync.
 */
using System;
using drataVio.core;
using drataVio.models;
using scene;
using UnityEngine;
using UnityEngine.UI;

namespace prefabs.group
{
	public class GroupLogoEditor : MonoBehaviour
	{
		public SimpleLogo				preview;
		public LogoLayerSelector		groupLogo;
		public LogoLayerSelector		backgroundColor;
		public LogoLayerSelector		fontColor;

		private bool					_init;

		public void InitForMyGroup()
		{
            SetImage(Models.group.image);
        }

		public string GetCurrentImage()
		{
			return groupLogo.index + "." + backgroundColor.index + "." + fontColor.index;
		}

		public void OnLayerUpdated()
		{
			preview.SetData(groupLogo.index, backgroundColor.index, fontColor.index);
		}

		public void SetImage(string imageString)
		{
			// The selectors are given their bundles once, on the first SetImage, before any
			// SetIndex reads from a bundle. Any earlier use of the selectors finds no bundle.
			if (!_init)
			{
				groupLogo.Init(this, ResourceHolder.logoGroupBackgroundNamed);
				backgroundColor.Init(this, ResourceHolder.logoGroupColorNamed);
				fontColor.Init(this, ResourceHolder.logoGroupColorNamed);
				_init = true;
			}

			try
			{
				string[] parts = imageString.Split('.');
				groupLogo.SetIndex(int.Parse(parts[0]));
				backgroundColor.SetIndex(int.Parse(parts[1]));
				fontColor.SetIndex(int.Parse(parts[2]));
			}
			catch (Exception e)
			{
				// An input with fewer than three parts, or a non-numeric part, is rethrown as
				// ArgumentException with the input string in the message.
				throw new ArgumentException("cannot parse '" + imageString + "' - " + e.Message);
			}
			preview.SetData(groupLogo.index, backgroundColor.index, fontColor.index);
		}
	}
}

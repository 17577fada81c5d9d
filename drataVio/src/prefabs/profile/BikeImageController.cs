/*
 * Shows a bike from its string form; a malformed string throws ArgumentException before any image
 * is changed.
 */
using System;
using drataVio.models;
using drataVio.models.adt;
using drataVio.models.i18n;
using drataVio.models.types;
using UnityEngine;
using UnityEngine.UI;
using scene;
using Object = System.Object;

namespace prefabs.profile
{
  public class BikeImageController : AbstractBikeImage
  {
    public void SetBike(string bikeString)
    {
      int[] values = ParseBikeString(bikeString);
      SetAllImages(values);
    }
  }
}

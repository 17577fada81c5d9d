/*
 * Draws a bike as a stack of part images from a dot-separated string of numeric part ids, one per
 * category. Subclasses first turn the string into an id array with ParseBikeString, then pass it
 * to SetAllImages. SetAllImages swaps only the sprites whose id changed since its previous call,
 * using the last applied array as shared state.
 */
using System;
using System.Linq;
using drataVio.models;
using drataVio.models.adt;
using static drataVio.models.Constants;
using drataVio.models.i18n;
using drataVio.models.types;
using scene;
using UnityEngine;
using UnityEngine.UI;

namespace prefabs.profile
{
  public abstract class AbstractBikeImage : MonoBehaviour
  {
    public Image frame;
    public Image fork;
    public Image wheels;
    public Image fender;
    public Image seat;
    public Image tank;
    public Image bar;
    public Image lamp;
    public Image exhaust;
    public Image decalFrame;
    public Image decalTank;

    /// <summary>
    /// Starts at -1 in every slot, so the first SetAllImages call differs everywhere and sets every
    /// image.
    /// </summary>
    private int[] _prevValues 
      = Enumerable.Repeat(-1, Category.ALL_SORTED.Length).ToArray();

    /// <summary>
    /// Any Split or int.Parse failure is rethrown as ArgumentException, for example "1.x.3", or an
    /// empty string, which splits to one empty part. A string that parses but has the wrong number
    /// of parts is also rejected, so SetAllImages can index by category without going out of range.
    /// </summary>
    protected int[] ParseBikeString(string bikeString)
    {
      int[] values;
      try
      {
        values = bikeString.Split('.').Select(int.Parse).ToArray();
      }
      catch (Exception e)
      {
        throw new ArgumentException("bikeString = " + bikeString + " cannot be parsed - " + e.Message);
      }

      if (values.Length != Category.ALL_SORTED.Length)
      {
        throw new ArgumentException("bikeString = " + bikeString + " doesn't have " + Category.ALL_SORTED.Length + " components");
      }

      return values;
    }

    protected void SetAllImages(int[] values)
    {
      SetImage(frame, Category.frame, values[(int) Category.frame], _prevValues[(int) Category.frame]);
      SetImage(fork, Category.fork, values[(int) Category.fork], _prevValues[(int) Category.fork]);
      SetImage(wheels, Category.wheels, values[(int) Category.wheels], _prevValues[(int) Category.wheels]);
      SetImage(fender, Category.fender, values[(int) Category.fender], _prevValues[(int) Category.fender]);
      SetImage(seat, Category.seat, values[(int) Category.seat], _prevValues[(int) Category.seat]);
      SetImage(tank, Category.tank, values[(int) Category.tank], _prevValues[(int) Category.tank]);
      SetImage(bar, Category.bar, values[(int) Category.bar], _prevValues[(int) Category.bar]);
      SetImage(lamp, Category.lamp, values[(int) Category.lamp], _prevValues[(int) Category.lamp]);
      SetImage(exhaust, Category.exhaust, values[(int) Category.exhaust], _prevValues[(int) Category.exhaust]);
      SetImage(decalFrame, Category.decalFrame, values[(int) Category.decalFrame], _prevValues[(int) Category.decalFrame]);
      SetImage(decalTank, Category.decalTank, values[(int) Category.decalTank], _prevValues[(int) Category.decalTank]);

      // Keeps a reference to the caller's array, not a copy, as the baseline for the next
      // comparison.
      _prevValues = values;
    }

    private void SetImage(Image image, Category category, int id, int prevId)
    {
      if (id == prevId) return;

      // Id 0 means no part, so the category's empty sprite is used instead of a looked-up item
      // sprite.
      image.sprite = id == 0
        ? Models.con.emptyBikeItems[category]
        : ResourceHolder.bikeItemsNamed[id];

      image.SetNativeSize();
    }
  }
}

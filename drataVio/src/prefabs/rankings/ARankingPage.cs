/*
 * Base for ranking subpages that draw through parent's shared widgets; the controller calls
 * ResetPage on the current page before showing another.
 */
using System;
using UnityEngine;
using drataVio.core.actions;
using drataVio.models.types;
using Object = UnityEngine.Object;

namespace prefabs.rankings {
  public abstract class ARankingPage : MonoBehaviour {
    public RankingPageController parent;

    public abstract void Show();
    
    public abstract void Show(Ranking ranking);

    public abstract void ResetPage();
  }
}

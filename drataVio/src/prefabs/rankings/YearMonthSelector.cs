/*
 * Month dropdown whose options come from server strings in yyyy-MM form, shown as the full month
 * name and year in the current culture.
 */
using System.Linq;
using System.Globalization;

using UnityEngine;
using UnityEngine.UI;

namespace prefabs.rankings {
  public class YearMonthSelector : MonoBehaviour {
    public Dropdown dropdown;

    public void SetCallback(UnityEngine.Events.UnityAction<int> callback) {
      dropdown.onValueChanged.RemoveAllListeners();
      dropdown.onValueChanged.AddListener(callback);
    }

    public void SetData(string[] options) {
      // ParseExact throws FormatException on any other format.
      dropdown.options =
        options.Select(
                v => new Dropdown.OptionData(System.DateTime.ParseExact(v, "yyyy-MM", CultureInfo.InvariantCulture).ToString("MMMM yyyy"))
              ).ToList();
      dropdown.Hide();
    }
  }
}

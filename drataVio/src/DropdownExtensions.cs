/*
 * Chainable Dropdown helpers: one empties the option list, the other appends one text option per
 * string in order.
 */
using System.Collections.Generic;
using UnityEngine.UI;


// ReSharper disable once CheckNamespace
public static class DropdownExtensions {
    public static Dropdown ClearOptions(this Dropdown dd) {
        dd.options.Clear();
        return dd;
    }


    public static Dropdown AddOptions(this Dropdown dd, List<string> options) {
        foreach ( var option in options ) {
            dd.options.Add(new Dropdown.OptionData(option));
        }

        return dd;
    }
}

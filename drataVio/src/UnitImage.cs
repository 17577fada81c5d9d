using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The static method looks up each image's type in the counts, treating a missing type as 0, and
/// sets the image to full or faint alpha. It returns the summed count, so counts {a: 2} over images
/// a and b give 2.
/// </summary>
public class UnitImage : MonoBehaviour {
    public Image image;
    public string type;


    public static int SetAvailability(UnitImage[] unitImages, Dictionary<string, int> unitNums) {
        var sum = 0;
        int n;
        foreach ( var unitImage in unitImages ) {
            unitNums.TryGetValue(unitImage.type, out n);
            unitImage.SetAvailability(n > 0);
            sum += n;
        }

        return sum;
    }


    private void SetAvailability(bool available) {
        var color = (Color32)image.color;
        color.a = available ? (byte)255 : (byte)48;
        image.color = color;
    }
}

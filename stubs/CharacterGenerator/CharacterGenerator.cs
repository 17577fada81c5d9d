// Stand-in for the CharacterGenerator asset that randomizes a citizen's looks: nothing to draw, so Generate does nothing.
using UnityEngine;

public class CharacterGenerator : MonoBehaviour
{
    public void Generate() { }
}

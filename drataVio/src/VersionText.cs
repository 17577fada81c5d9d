/*
 * Writes the application version, prefixed with "v ", into this object's Text.
 */
using UnityEngine;
using UnityEngine.UI;

public class VersionText : MonoBehaviour {
	private void Awake () {
        GetComponent<Text>().text = "v " + Application.version;
	}
}

// Stand-in for the vTween path asset: a component holding a transport path; without path data PutOnPath leaves the object where it is.
using UnityEngine;

public class vTween : MonoBehaviour
{
    public void PutOnPath(GameObject obj, float progress) { }
}

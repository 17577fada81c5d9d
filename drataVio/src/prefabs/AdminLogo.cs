/*
 * Declares an empty MonoBehaviour component that adds no fields or behaviour.
 */
using UnityEngine;

namespace prefabs
{
    public class AdminLogo : MonoBehaviour
    {

    }
}

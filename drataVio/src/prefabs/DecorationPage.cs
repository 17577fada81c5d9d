/*
 * Adds one decoration card to the container for each listed decoration when the page is created.
 * Items priced -1 are skipped unless the user already owns them. Position 4 sorts last, and the
 * rest are ordered by position and then by id.
 */
using UnityEngine;

using drataVio.models;
using drataVio.core;

using scene;

using System.Linq;

namespace prefabs
{
    public class DecorationPage : MonoBehaviour
    {
        public GameObject container;
        public DecorationItem prefab;

        private void Awake()
        {
            foreach (var con in Models.con.townDecorations.Values
                                                          .Where(v => v.price != -1 || Models.user.townDecorationInventory.ContainsKey(v.id))
                                                          .OrderBy(v => v.position == 4).ThenBy(v => v.position).ThenBy(v => v.id))
            {
                container.AddInstance(prefab).Init(con);
            }
        }
    }
}

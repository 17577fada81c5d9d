/*
 * Base quest record; GetCon reads Models.con.quests by questID.
 */
using Constants = drataVio.models.Constants;

namespace drataVio.models.types
{
    public class Quest
    {
        public int questID;

        public Constants.Quest GetCon() => Models.con.quests[questID];
    }
}

/*
 * Base achievement record; both lookups read Models.con.achievements by acvID.
 */
using Constants = drataVio.models.Constants;

namespace drataVio.models.types
{
    public class Achievement
    {
        public int acvID;
        public int stage;

        public Constants.Achievement GetCon() => Models.con.achievements[acvID];

        public static Constants.Achievement GetAcvCon(int acvID) => Models.con.achievements[acvID];
    }
}

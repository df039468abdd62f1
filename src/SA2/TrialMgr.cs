/*
 * Maps the current quest level to a trial weapon index through a four-entry table.
 */
namespace SA2
{
    public class TrialMgr : SinglePlayMgr
    {
        public int[] weaponIndex = new int[4];

        public int GetTrialWeapon()
        {
            // questLevel is 1-based: level 1 reads entry 0, and a level outside 1 to 4 throws. An
            // entry of 0 or less returns -1.
            var index = weaponIndex[ questLevel - 1];
            if (index > 0) {
                return index;
            }
            return -1;
        }

    }
}

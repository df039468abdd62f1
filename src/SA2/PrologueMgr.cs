/*
 * Prologue level that shows localized tips: one 3 s after the game starts, one when a Weakness
 * part is shown, and one for Fatal1 or Fatal2. A tip whose key is left empty is skipped.
 */
using UnityEngine;

namespace SA2
{
    public class PrologueMgr : SinglePlayMgr
    {
        public string startGameTip_Localkey = string.Empty;
        public string groggyTip_LocalKey = string.Empty;
        public string fatalTip_LocalKey = string.Empty;

        public override void StartGame()
        {
            base.StartGame();

            if (this.startGameTip_Localkey != string.Empty)
            {
                // Invoke calls ShowStartTip by name after the delay.
                Invoke("ShowStartTip", 3.0f);
            }
        }

        void ShowStartTip()
        {
            this.ShowTip(this.startGameTip_Localkey);
        }

        public override void OnShowBreakablePart(MoveController from, BreakParts part)
        {
            switch (part)
            {
               case BreakParts.Weakness:
                     if (this.groggyTip_LocalKey != string.Empty)
                        this.ShowTip(this.groggyTip_LocalKey);
                    break;

               case BreakParts.Fatal1:
               case BreakParts.Fatal2:
                    if (this.fatalTip_LocalKey != string.Empty)
                        this.ShowTip(this.fatalTip_LocalKey);
                    break;
            }
        }
    }
}

/*
 * Extends the trial stage with combo training. After the game starts, it looks up the combo
 * attacks for the local player's weapon type, hands them to a listener when training starts, and
 * makes the sparing Mother attack when training ends.
 */
using System.Collections.Generic;
using UnityEngine;
using System;

namespace SA2
{
    public class TrainingMgr : TrialMgr
    {
        public Mother sparing;
        public Action<List<SDataComboAttack>> OnEventStartTraining;
        List<SDataComboAttack> combos;


        public override void StartGame()
        {
            base.StartGame();
            if (localPlayer != null) {
                // Without a local player at start, combos stays null and StartTraining passes null
                // to the listener.
                combos = SystemDataMgr.Instance.ComboAttackMgr.Find(localPlayer.Weapon_Type);
                
            }


        }
        public void StartTraining()
        {
            if (OnEventStartTraining != null) {
                OnEventStartTraining(combos);
            }
        }
        public void OnEndTraining()
        {
            if (sparing != null) {
                
                sparing.OnAttack();
            }
        }
    }
}

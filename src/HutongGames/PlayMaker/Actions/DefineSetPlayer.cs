/*
 * Copies one stat of the SA2 player singleton (coin, level or memory shard count) into an integer
 * variable, chosen by the types field. It runs once on enter and, with everyFrame set, again each
 * frame in either Update or LateUpdate depending on lateUpdate.
 */
using UnityEngine;
using HutongGames.PlayMaker;

namespace HutongGames.PlayMaker.Actions
{
    [ActionCategory("Animus")]
    [Tooltip("Set the value currency in Define")]
    public class DefineSetPlayer : FsmStateAction
    {
        [RequiredField]
        [UIHint(UIHint.Variable)]
        [Tooltip("player.")]
        public FsmInt value;

        public AnimusPlayerType types;

        [Tooltip("Repeat every frame.")]
        public bool everyFrame;
        [Tooltip("Perform in LateUpdate. This is useful if you want to override the position of objects that are animated or otherwise positioned in Update.")]
        public bool lateUpdate;

        public override void Reset()
        {
            value = null;
            everyFrame = false;
            lateUpdate = false;
        }

        public override void OnEnter()
        {

            // The first copy always happens in OnEnter, whatever lateUpdate is set to.
            SetCurrency();

            if(!everyFrame)
                Finish();
        }

        public override void OnUpdate()
        {
            if (!lateUpdate)
                SetCurrency();
        }
        
        public override void OnLateUpdate()
        {
            if (lateUpdate)
                SetCurrency();
            
            if(!everyFrame)
                Finish();
        }

        public void SetCurrency()
        {
            // The Gem case writes nothing, so the variable keeps its previous value; an enum value
            // with no case also leaves it unchanged.
            switch (types)
            {
                case AnimusPlayerType.Coin:
                    value.Value = SA2.Player.Instance.Coin;
                    break;
                case AnimusPlayerType.Gem:
                    break;
                case AnimusPlayerType.Level:
                    value.Value = SA2.Player.Instance.Level;
                    break;
                case AnimusPlayerType.MemoryShard:
                    value.Value = SA2.Player.Instance.Memoryshard;
                    break;
            }
        }
    }
}

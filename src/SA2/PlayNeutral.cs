/*
 * Cross-fades to the Neutral state and blends RunSpeed and Speed toward the values for the chosen
 * move type over 0.2 seconds, then ends. OnExecute fixes the goals through SetAnimatorParameters
 * and captures the start values, and OnUpdate lerps between them. Unlike Idle, it does not call
 * agent.Move.
 */
using UnityEngine;
using NodeCanvas.Framework;
using ParadoxNotion.Design;

namespace SA2
{
    [Name("Play Neutral")]
    [Category("SA2/Animator")]
    public class PlayNeutral : SA_ActionTask
    {
        public enum MoveType
        {
            Idle,
            Walk,
            Run,
        }

        public PlayNeutral.MoveType moveType;
        float transitTime = 0.2f;
        string stateName = "Neutral";

        float curRunSpeed;
        float curSpeed;

        float runSpeed;
        float speed;

        protected override string info
        {
            get
            {
                return "Play '" + moveType.ToString() + "'";
            }
        }

        protected override void OnExecute()
        {
            ResetAnimatorParameters();
            SetAnimatorParameters();

            AnimatorStateInfo animatorStateInfo = characterAnimator.GetCurrentAnimatorStateInfo(layerIndex);
            characterAnimator.CrossFade(stateName, transitTime / animatorStateInfo.length, layerIndex);

            curRunSpeed = characterAnimator.GetFloat("RunSpeed");
            curSpeed = characterAnimator.GetFloat("Speed");
        }

        /// <summary>
        /// Walk and Run share Speed 2 and differ only in RunSpeed. Idle sets both to 0.
        /// </summary>
        void SetAnimatorParameters()
        {
            switch (moveType)
            {
                case PlayNeutral.MoveType.Idle:
                    {
                        runSpeed = 0;
                        speed = 0;
                    }
                    break;
                case PlayNeutral.MoveType.Walk:
                    {
                        runSpeed = 0;
                        speed = 2.0f;
                    }
                    break;
                case PlayNeutral.MoveType.Run:
                    {
                        runSpeed = 1.0f;
                        speed = 2.0f;
                    }
                    break;
            }
        }

        protected override void OnUpdate()
        {
            // At 0.1 seconds the lerp factor is 0.5, so a Run starting from 0 has Speed 1 and
            // RunSpeed 0.5. From 0.2 seconds on, the goals are held.
            characterAnimator.SetFloat("RunSpeed", Mathf.Lerp(curRunSpeed, runSpeed, elapsedTime / transitTime));
            characterAnimator.SetFloat("Speed", Mathf.Lerp(curSpeed, speed, elapsedTime / transitTime));

            if (elapsedTime >= transitTime)
            {
                EndAction();
            }
        }
    }
}

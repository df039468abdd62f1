/*
 * Cross-fades to the Neutral state and blends RunSpeed and Speed to zero over 0.2 seconds, then
 * ends. It also stops the agent's movement on entry.
 */
using UnityEngine;
using NodeCanvas.Framework;
using ParadoxNotion.Design;

namespace SA2
{
    [Name("Idle")]
    [Category("SA2/Movement")]
    public class Idle : SA_ActionTask
    {
        float transitTime = 0.2f;
        string stateName = "Neutral";

        float curRunSpeed;
        float curSpeed;

        protected override string info
        {
            get
            {
                return "Idle";
            }
        }

        protected override void OnExecute()
        {
            ResetAnimatorParameters();

            AnimatorStateInfo animatorStateInfo = characterAnimator.GetCurrentAnimatorStateInfo(layerIndex);
            characterAnimator.CrossFade(stateName, transitTime / animatorStateInfo.length, layerIndex);

            // Read after ResetAnimatorParameters, these are the start values that OnUpdate blends
            // from toward 0.
            curRunSpeed = characterAnimator.GetFloat("RunSpeed");
            curSpeed = characterAnimator.GetFloat("Speed");

            agent.Move(Vector3.zero);
        }

        protected override void OnUpdate()
        {
            characterAnimator.SetFloat("RunSpeed", Mathf.Lerp(curRunSpeed, 0, elapsedTime / transitTime));
            characterAnimator.SetFloat("Speed", Mathf.Lerp(curSpeed, 0, elapsedTime / transitTime));

            // The action ends on time alone: once 0.2 seconds have passed, whatever the animator
            // state.
            if (elapsedTime >= transitTime)
            {
                EndAction();
            }
        }
    }
}

/*
 * Base class for the monster behaviour-tree actions. OnInit caches the agent's Animator and
 * NavMeshAgent, and the helpers zero the locomotion floats and halt navigation.
 */
using UnityEngine;
using NodeCanvas.Framework;
using ParadoxNotion.Design;
using UnityEngine.AI;

namespace SA2
{
    [DoNotList]
	public class SA_ActionTask :  ActionTask<MonsterBaseController> 
	{
        protected Animator characterAnimator;
        protected NavMeshAgent naviAgent;

        /// <summary>
        /// No task here assigns this, so it stays 0, the animator's base layer.
        /// </summary>
        protected int layerIndex;

        protected override string OnInit()
        {
            characterAnimator = agent.CharacterAnimation.animator;
            naviAgent = agent.NaviAgent;

            // Returning null tells NodeCanvas that initialization succeeded.
            return null;
        }

        protected void ResetAnimatorParameters()
        {
            characterAnimator.SetFloat("RunSpeed", 0);
            characterAnimator.SetFloat("Speed", 0);
            characterAnimator.SetFloat("RunAniX", 0);
            characterAnimator.SetFloat("RunAniY", 0);
            characterAnimator.SetFloat("TurnAni", 0);
        }

        protected void StopNavi()
        {
            // Clearing the path alone can leave momentum, so the velocity is zeroed as well.
            naviAgent.ResetPath();
            naviAgent.velocity = Vector3.zero;
        }
    }
}

/*
 * Plays one step-evade animation in a fixed or random direction and ends when the clip has played
 * once. OnExecute builds the state name "Evade.<direction>Step" and cross-fades into it. OnUpdate
 * marks the clip as played once the animator reaches it, then ends after its full playback time,
 * or as soon as the animator leaves the state after that.
 */
using UnityEngine;
using NodeCanvas.Framework;
using ParadoxNotion.Design;

namespace SA2
{
    [Name("Evade")]
    [Category("SA2/Movement")]
    public class Evade : SA_ActionTask
    {
        public Direction evadeDirection;

        float transitTime = 0.01f;
        string stateName = string.Empty;

        AnimatorStateInfo stateInfo;
        bool played;

        protected override string info
        {
            get
            {
                return "Evade '" + evadeDirection.ToString() + "'";
            }
        }

        protected override void OnExecute()
        {
            ResetAnimatorParameters();

            stateName = string.Empty;
            Direction dir = evadeDirection;
            // None picks a random direction. The range starts at 1 so that None itself is skipped,
            // which assumes None is the first enum value.
            if ( evadeDirection == Direction.None )
            {
                // Random.Range with ints excludes the upper bound, so with N direction names the
                // result is 1 to N-1.
                dir = (Direction)UnityEngine.Random.Range(1, System.Enum.GetNames(typeof(Direction)).Length);
            }
            stateName = Util.AppendString("Evade.", dir.ToString(), "Step");

            if (string.IsNullOrEmpty(stateName))
            {
                EndAction();
                return;
            }

            played = false;

            AnimatorStateInfo animatorStateInfo = characterAnimator.GetCurrentAnimatorStateInfo(layerIndex);
            // The 0.01-second blend is given to CrossFade as a fraction of the current state's
            // length, so the step starts almost immediately.
            characterAnimator.CrossFade(stateName, transitTime / animatorStateInfo.length, layerIndex);

            agent.Move(Vector3.zero);
        }

        protected override void OnUpdate()
        {
            stateInfo = characterAnimator.GetCurrentAnimatorStateInfo(layerIndex);

            if (stateInfo.IsName(stateName))
            {
                played = true;
                // Playback time is clip length divided by animator speed. A 1.2-second clip at
                // speed 1.5 ends after 0.8 seconds.
                if (elapsedTime >= (stateInfo.length / agent.CharacterAnimation.animator.speed))
                {
                    EndAction();
                }
            }
            else if (played)
            {
                EndAction();
            }
        }
    }
}

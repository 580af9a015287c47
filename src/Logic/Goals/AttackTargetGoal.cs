/*
 * Goal of an enemy ship's brain that chases and shoots the brain's target. Activate turns on
 * pursuit steering toward the target, with the Y weight set to zero, and allows firing after a
 * one-second delay. The goal stays active until the target is destroyed, then completes and queues
 * a WanderAroundGoal on its parent. Terminate turns pursuit and firing off again.
 */
#region Using Directives

using Indiefreaks.Xna.Core;
using Indiefreaks.Xna.Logic.GoalDriven;
using Indiefreaks.Xna.Logic.Steering;
using SynapseGaming.LightingSystem.Core;

#endregion

namespace Indiefreaks.AceOnSteroids.Logic.Goals
{
    public class AttackTargetGoal : Goal<EnemySpaceShipBrain>
    {
        #region Fields (1) 

        private Timer _enableFireTimer;

        #endregion Fields 

        #region Methods (6) 

        protected override void Activate()
        {
            Pursuit pursuit = Brain.AutonomousAgent.SteeringBehaviors.Pursuit;
            pursuit.Enabled = true;
            pursuit.Target = Brain.Target;
            pursuit.ForceInfluence = new Microsoft.Xna.Framework.Vector3(1, 0, 1);

            // The timer is kept so that Terminate can stop it if the goal ends within the first
            // second. Otherwise the callback would re-enable fire afterwards.
            _enableFireTimer = Timer.Create(1, false, tick => { Brain.EnableFire = true; });
        }

        protected override float EvaluateDesirability()
        {
            // Constant desirability: the goal scores the same in every situation.
            return 1;
        }

        protected override void OnCompleted()
        {
            ParentGoal.Add(new WanderAroundGoal());
        }

        protected override void OnFailed()
        {
        }

        protected override GoalStatus ShouldStatusChange(GoalStatus subGoalStatus)
        {
            if (Brain.Target.IsDestroyed)
            {
                return GoalStatus.Completed;
            }

            return GoalStatus.Active;
        }

        protected override void Terminate()
        {
            Brain.AutonomousAgent.SteeringBehaviors.Pursuit.Enabled = false;

            if (_enableFireTimer != null)
            {
                _enableFireTimer.Stop();
            }
            Brain.EnableFire = false;
        }

        #endregion Methods 
    }
}

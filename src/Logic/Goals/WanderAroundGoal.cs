/*
 * Defines an enemy-ship goal that wanders while the brain's target is destroyed. On activation it
 * stops firing and pursuit and turns on planar wander steering. Once the target is no longer
 * destroyed the goal completes, which queues an attack goal on the parent goal. Terminate switches
 * wander off again.
 */
using Indiefreaks.Xna.Logic;
using Indiefreaks.Xna.Logic.GoalDriven;
using Indiefreaks.Xna.Logic.Steering;
using Indiefreaks.Xna.Physics.Entities;
using Indiefreaks.Xna.Rendering;
using Indiefreaks.Xna.Live;
using Indiefreaks.Xna.Core;
using SynapseGaming.LightingSystem.Collision;
using SynapseGaming.LightingSystem.Core;
using SynapseGaming.LightingSystem.Rendering;
using BEPUphysics;
using System.Xml.Serialization;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Audio;

namespace Indiefreaks.AceOnSteroids.Logic.Goals
{
    public class WanderAroundGoal : Goal<EnemySpaceShipBrain>
    {
        protected override float EvaluateDesirability()
        {
            // A constant desirability means this goal's score never depends on the game state.
            return 1;
        }

        protected override GoalStatus ShouldStatusChange(GoalStatus subGoalStatus)
        {
            // Stays Active only while the target is destroyed. As soon as a live target exists it
            // returns Completed, which leads to OnCompleted below.
            if(Brain.Target.IsDestroyed)
                return GoalStatus.Active;
            return GoalStatus.Completed;
        }

        protected override void Activate()
        {
            Brain.EnableFire = false;
            Brain.AutonomousAgent.SteeringBehaviors.Pursuit.Enabled = false;
            var wander = Brain.AutonomousAgent.SteeringBehaviors.Wander;
            // The zero Y component removes the vertical part of the wander force, keeping the
            // ship's movement in the XZ plane.
            wander.ForceInfluence = new Vector3(1, 0, 1);
            wander.Enabled = true;
        }

        protected override void Terminate()
        {
            Brain.AutonomousAgent.SteeringBehaviors.Wander.Enabled = false;
        }

        protected override void OnCompleted()
        {
            // Hands control back to attacking by adding an AttackTargetGoal as a sibling under the
            // parent goal.
            ParentGoal.Add(new AttackTargetGoal());
        }

        protected override void OnFailed()
        {
        }
    }
}

/*
 * Each update runs the base agent, processes the goals, which get this brain as their owner, and
 * then times shots. The autonomous agent is created along with the brain but joins the ship only
 * when the brain is added to one, so the brain must be on a ship before it can steer.
 */
using Indiefreaks.AceOnSteroids.Entities;
using Indiefreaks.AceOnSteroids.Logic.Goals;
using Indiefreaks.Xna.Logic;
using Indiefreaks.Xna.Logic.GoalDriven;
using Indiefreaks.Xna.Logic.Steering;
using Microsoft.Xna.Framework;

namespace Indiefreaks.AceOnSteroids.Logic
{
    /// <summary>
    /// Runs the enemy ship's goals, attacking first; steers through its autonomous agent and fires
    /// at a steady rate while EnableFire is set.
    /// </summary>
    public class EnemySpaceShipBrain : NonPlayerAgent
    {
        private const float FireInterval = 0.5f;
        private readonly CompositeGoal<EnemySpaceShipBrain> _goals;
        private float _sinceLastShot;

        public EnemySpaceShipBrain()
        {
            AutonomousAgent = new AutonomousAgent();
            _goals = new CompositeGoal<EnemySpaceShipBrain>(this);
            _goals.Add(new AttackTargetGoal());
        }

        public AutonomousAgent AutonomousAgent { get; private set; }
        public SpaceShip Target { get; set; }
        public bool EnableFire { get; set; }

        public override void OnAddedToParentObject()
        {
            base.OnAddedToParentObject();
            ParentObject.Components.Add(AutonomousAgent);
        }

        public override void Update(GameTime gameTime)
        {
            base.Update(gameTime);
            _goals.Process();

            if (!EnableFire)
            {
                // Clearing the timer while fire is off makes the first shot after enabling come a
                // full interval later, not at once.
                _sinceLastShot = 0;
                return;
            }
            _sinceLastShot += (float) gameTime.ElapsedGameTime.TotalSeconds;
            if (_sinceLastShot >= FireInterval)
            {
                // This resets to zero instead of subtracting the interval, so leftover time is
                // dropped: with 0.3 s frames, shots come every 0.6 s.
                _sinceLastShot = 0;
                ((SpaceShip) ParentObject).Fire();
            }
        }
    }
}

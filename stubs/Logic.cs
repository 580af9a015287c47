// Stands in for the framework's logic (Indiefreaks.Xna.Logic): agents with behaviours, goal-driven brains and steering.
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using SynapseGaming.LightingSystem.Components;
using SynapseGaming.LightingSystem.Rendering;

namespace Indiefreaks.Xna.Logic
{
    /// <summary>
    /// What a command receives when its behaviour runs it.
    /// </summary>
    public class Command
    {
    }

    /// <summary>
    /// An agent of the scene that runs its behaviours each update.
    /// </summary>
    public class NonPlayerAgent : SceneComponent
    {
        private readonly List<Behavior> _behaviors = new List<Behavior>();

        public void Add(Behavior behavior)
        {
            behavior.Agent = this;
            _behaviors.Add(behavior);
        }

        public override void Update(GameTime gameTime)
        {
            foreach (Behavior behavior in _behaviors)
            {
                behavior.Run();
            }
        }
    }

    /// <summary>
    /// When every condition holds, runs its commands in the order added, each one whose own
    /// condition holds when its turn comes.
    /// </summary>
    public class Behavior
    {
        private static readonly Command Command = new Command();
        private readonly List<Func<bool>> _conditions = new List<Func<bool>>();
        private readonly List<KeyValuePair<Func<bool>, Func<Command, object>>> _commands = new List<KeyValuePair<Func<bool>, Func<Command, object>>>();

        public NonPlayerAgent Agent { get; internal set; }

        public void AddCondition(Func<bool> condition)
        {
            _conditions.Add(condition);
        }

        public void AddLocalCommand(Func<Command, object> command)
        {
            AddLocalCommand(() => true, command);
        }

        public void AddLocalCommand(Func<bool> condition, Func<Command, object> command)
        {
            _commands.Add(new KeyValuePair<Func<bool>, Func<Command, object>>(condition, command));
        }

        internal void Run()
        {
            if (!_conditions.All(condition => condition()))
            {
                return;
            }
            foreach (var command in _commands)
            {
                if (command.Key())
                {
                    command.Value(Command);
                }
            }
        }
    }
}

namespace Indiefreaks.Xna.Logic.GoalDriven
{
    public enum GoalStatus
    {
        Active,
        Completed,
        Failed
    }

    public abstract class Goal<TBrain>
    {
        public TBrain Brain { get; internal set; }
        public CompositeGoal<TBrain> ParentGoal { get; internal set; }

        protected internal abstract void Activate();
        protected internal abstract float EvaluateDesirability();
        protected internal abstract GoalStatus ShouldStatusChange(GoalStatus subGoalStatus);
        protected internal abstract void Terminate();
        protected internal abstract void OnCompleted();
        protected internal abstract void OnFailed();
    }

    /// <summary>
    /// Runs one goal at a time for its brain: when the current one completes or fails, the most
    /// desirable of those added since (the first on a tie) follows.
    /// </summary>
    public class CompositeGoal<TBrain>
    {
        private readonly TBrain _brain;
        private readonly List<Goal<TBrain>> _pending = new List<Goal<TBrain>>();
        private Goal<TBrain> _current;

        public CompositeGoal(TBrain brain)
        {
            _brain = brain;
        }

        public void Add(Goal<TBrain> goal)
        {
            goal.Brain = _brain;
            goal.ParentGoal = this;
            _pending.Add(goal);
        }

        public void Process()
        {
            if (_current == null)
            {
                if (_pending.Count == 0)
                {
                    return;
                }
                _current = _pending.OrderByDescending(goal => goal.EvaluateDesirability()).First();
                _pending.Remove(_current);
                _current.Activate();
            }

            GoalStatus status = _current.ShouldStatusChange(GoalStatus.Active);
            if (status == GoalStatus.Active)
            {
                return;
            }
            Goal<TBrain> ended = _current;
            _current = null;
            ended.Terminate();
            if (status == GoalStatus.Completed)
            {
                ended.OnCompleted();
            }
            else
            {
                ended.OnFailed();
            }
        }
    }
}

namespace Indiefreaks.Xna.Logic.Steering
{
    public class Pursuit
    {
        public bool Enabled { get; set; }
        public SceneObject Target { get; set; }
        public Vector3 ForceInfluence { get; set; }
    }

    public class Wander
    {
        public bool Enabled { get; set; }
        public Vector3 ForceInfluence { get; set; }
    }

    public class SteeringBehaviors
    {
        public SteeringBehaviors()
        {
            Pursuit = new Pursuit();
            Wander = new Wander();
        }

        public Pursuit Pursuit { get; private set; }
        public Wander Wander { get; private set; }
    }

    /// <summary>
    /// Steers its parent object with its enabled behaviours, turning it to face where it goes.
    /// </summary>
    public class AutonomousAgent : SceneComponent
    {
        private const float MaxSpeed = 25;
        private const float MaxForce = 40;
        private const float WanderDistance = 10;
        private const float WanderRadius = 6;
        private const float WanderJitter = 40;
        private static readonly Random Dice = new Random();
        private Vector3 _velocity;
        private Vector3 _wanderTarget = new Vector3(0, 0, -WanderRadius);

        public AutonomousAgent()
        {
            SteeringBehaviors = new SteeringBehaviors();
        }

        public SteeringBehaviors SteeringBehaviors { get; private set; }

        public override void Update(GameTime gameTime)
        {
            float elapsed = (float) gameTime.ElapsedGameTime.TotalSeconds;
            Vector3 position = ParentObject.World.Translation;
            Vector3 force = Vector3.Zero;

            Pursuit pursuit = SteeringBehaviors.Pursuit;
            if (pursuit.Enabled && pursuit.Target != null)
            {
                // Aims where the target will be once the distance between them is covered.
                Vector3 targetVelocity = pursuit.Target.CollisionMove != null ? pursuit.Target.CollisionMove.Entity.LinearVelocity : Vector3.Zero;
                Vector3 predicted = pursuit.Target.World.Translation + targetVelocity * (Vector3.Distance(position, pursuit.Target.World.Translation) / MaxSpeed);
                force += (Seek(position, predicted) - _velocity) * pursuit.ForceInfluence;
            }

            Wander wander = SteeringBehaviors.Wander;
            if (wander.Enabled)
            {
                // A point jittered around a circle held ahead of the object.
                _wanderTarget += new Vector3((float) Dice.NextDouble() * 2 - 1, 0, (float) Dice.NextDouble() * 2 - 1) * WanderJitter * elapsed;
                _wanderTarget = Vector3.Normalize(_wanderTarget) * WanderRadius;
                Vector3 heading = _velocity != Vector3.Zero ? Vector3.Normalize(_velocity) : ParentObject.World.Forward;
                force += (heading * WanderDistance + _wanderTarget) * wander.ForceInfluence;
            }

            if (force.Length() > MaxForce)
            {
                force = Vector3.Normalize(force) * MaxForce;
            }
            _velocity += force * elapsed;
            if (_velocity.Length() > MaxSpeed)
            {
                _velocity = Vector3.Normalize(_velocity) * MaxSpeed;
            }
            if (_velocity.LengthSquared() > 0.0001f)
            {
                ParentObject.World = Matrix.CreateWorld(position + _velocity * elapsed, Vector3.Normalize(_velocity), Vector3.Up);
            }
        }

        private static Vector3 Seek(Vector3 position, Vector3 target)
        {
            Vector3 toTarget = target - position;
            return toTarget == Vector3.Zero ? Vector3.Zero : Vector3.Normalize(toTarget) * MaxSpeed;
        }
    }
}

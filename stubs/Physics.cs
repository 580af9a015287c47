// Stands in for the framework's BEPUphysics bindings and BEPUphysics itself: bodies whose velocity moves their owner, with damping.
using System;
using Microsoft.Xna.Framework;
using SynapseGaming.LightingSystem.Rendering;

namespace BEPUphysics.Entities
{
    public class Entity
    {
        public Entity()
        {
            Mass = 1;
        }

        public Vector3 LinearVelocity { get; set; }
        public Vector3 AngularVelocity { get; set; }

        /// <summary>
        /// Share of the velocity lost each second.
        /// </summary>
        public float LinearDamping { get; set; }

        public float AngularDamping { get; set; }
        public float Mass { get; set; }
    }
}

namespace Indiefreaks.Xna.Physics.Entities
{
    using BEPUphysics.Entities;

    /// <summary>
    /// Moves a scene object by the velocity of its body.
    /// </summary>
    public abstract class EntityCollisionMove
    {
        private readonly SceneObject _owner;

        protected EntityCollisionMove(SceneObject owner)
        {
            _owner = owner;
            Entity = new Entity();
        }

        public Entity Entity { get; private set; }

        /// <summary>
        /// Pushes the body along its owner's own axes.
        /// </summary>
        public void ApplyObjectForce(Vector3 localForce)
        {
            Vector3 scale, translation;
            Quaternion rotation;
            _owner.World.Decompose(out scale, out rotation, out translation);
            Entity.LinearVelocity += Vector3.Transform(localForce, rotation) / Entity.Mass;
        }

        public void RemoveForces()
        {
            Entity.LinearVelocity = Vector3.Zero;
            Entity.AngularVelocity = Vector3.Zero;
        }

        /// <summary>
        /// Moves the owner straight by its velocities and never resolves contacts, unlike
        /// BEPUphysics, which does.
        /// </summary>
        public void Update(float elapsed)
        {
            Entity.LinearVelocity *= Math.Max(0, 1 - Entity.LinearDamping * elapsed);
            Entity.AngularVelocity *= Math.Max(0, 1 - Entity.AngularDamping * elapsed);

            Matrix world = _owner.World;
            Vector3 position = world.Translation;
            world.Translation = Vector3.Zero;
            float angle = Entity.AngularVelocity.Length() * elapsed;
            if (angle > 0)
            {
                world *= Matrix.CreateFromAxisAngle(Vector3.Normalize(Entity.AngularVelocity), angle);
            }
            world.Translation = position + Entity.LinearVelocity * elapsed;
            _owner.World = world;
        }
    }

    public class BoxCollisionMove : EntityCollisionMove
    {
        public BoxCollisionMove(SceneObject owner)
            : base(owner)
        {
        }

        public Vector3 Scale { get; set; }
    }

    public class ConvexHullCollisionMove : EntityCollisionMove
    {
        public ConvexHullCollisionMove(SceneObject owner)
            : base(owner)
        {
        }
    }
}

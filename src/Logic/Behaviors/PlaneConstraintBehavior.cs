/*
 * Keeps the parent object on the horizontal plane. When its world translation has a nonzero Y
 * (M42), a command writes that component back to zero. A second command applies only to objects
 * whose collision move is a convex hull physics entity, and it clears that entity's vertical
 * velocity.
 */
using Indiefreaks.Xna.Logic;
using Microsoft.Xna.Framework;
using SynapseGaming.LightingSystem.Rendering;
using SynapseGaming.LightingSystem.Core;
using Indiefreaks.Xna.Physics.Entities;
using SynapseGaming.LightingSystem.Collision;

namespace Indiefreaks.AceOnSteroids.Logic.Behaviors
{
    public class PlaneConstraintBehavior : Behavior
    {
        public PlaneConstraintBehavior()
        {
            // M42 is the Y translation of the XNA world matrix, so this condition holds only once
            // the object has drifted off the Y = 0 plane.
            AddCondition(delegate { return Agent.ParentObject.World.M42 != 0f; });
            AddLocalCommand(Force2DConstraint);

            AddLocalCommand(delegate { return Agent.ParentObject is ICollisionObject && (Agent.ParentObject as ICollisionObject).CollisionMove is ConvexHullCollisionMove; }, CorrectLinearForce);
        }

        Matrix _cachedWorldTransform;

        object Force2DConstraint(Command command)
        {
            _cachedWorldTransform = Agent.ParentObject.World;
            _cachedWorldTransform.M42 = 0;
            // The matrix is edited in a copy and assigned back as a whole, because World returns a
            // Matrix struct by value.
            Agent.ParentObject.World = _cachedWorldTransform;

            return null;
        }

        object CorrectLinearForce(Command command)
        {
            var entity = ((ConvexHullCollisionMove)(Agent.ParentObject as ICollisionObject).CollisionMove).Entity;
            // X and Z velocity are kept unchanged. Only the vertical part is zeroed, so the
            // physics step does not push the object off the plane again.
            entity.LinearVelocity = new Vector3(entity.LinearVelocity.X, 0, entity.LinearVelocity.Z);
            return null;
        }
    }
}

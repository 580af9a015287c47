/*
 * Wraps an object that has left the camera's view around to the opposite screen edge. IsOutOfView
 * gates the behavior and stores the active camera. The commands, registered in order, then project
 * the object to screen space and derive a margin from its bounding radius. They move whichever
 * edge it crossed to the far side and, if any move happened, cast a ray through the new screen
 * point onto the y = 0 plane to get its new world position. The steps pass their results to each
 * other through the fields, so their order matters.
 */
using System;
using Indiefreaks.Xna.Core;
using Indiefreaks.Xna.Logic;
using Indiefreaks.Xna.Rendering.Camera;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using SynapseGaming.LightingSystem.Core;
using SynapseGaming.LightingSystem.Rendering;

namespace Indiefreaks.AceOnSteroids.Logic.Behaviors
{
    public class WrappedScreenBehavior : Behavior
    {
        #region Instance variables

        /// <summary>
        /// Screen-space margin beyond each viewport edge; recomputed on every pass from the
        /// bounding sphere.
        /// </summary>
        private int _parentObjectRadius;
        private ICamera _camera;
        private Vector3 _screenPosition;
        private bool _shouldWrap;
        private Viewport _viewport;

        #endregion

        #region Constructor / Finalizer

        public WrappedScreenBehavior()
        {
            AddCondition(IsOutOfView);

            AddLocalCommand(ComputeScreenPosition);
            AddLocalCommand(RetrieveParentObjectRadius);

            // An object more than the margin past the left edge reappears at the margin past the
            // right edge; the other three checks mirror this.
            AddLocalCommand(() => _screenPosition.X < _viewport.Bounds.Left - _parentObjectRadius, MoveEntityToTheRight);
            AddLocalCommand(() => _screenPosition.X > _viewport.Bounds.Right + _parentObjectRadius, MoveEntityToTheLeft);
            AddLocalCommand(() => _screenPosition.Y < _viewport.Bounds.Top - _parentObjectRadius, MoveEntityToTheBottom);
            AddLocalCommand(() => _screenPosition.Y > _viewport.Bounds.Bottom + _parentObjectRadius, MoveEntityToTheTop);
            AddLocalCommand(() => _shouldWrap, Compute3DPosition);
        }

        #endregion

        #region Methods

        private object RetrieveParentObjectRadius(Command command)
        {
            // The cast applies before the multiply: a radius of 2.7 truncates to 2, giving a
            // margin of 12.
            _parentObjectRadius = (int) Agent.ParentObject.WorldBoundingSphere.Radius*6;

            return null;
        }

        private bool IsOutOfView()
        {
            _camera = Application.SunBurn.GetManager<ICameraManager>().ActiveCamera;
            // Counts as out of view only when the world bounding box lies wholly outside the
            // frustum; a partly visible object is left alone.
            return _camera.SceneState.ViewFrustum.Contains(Agent.ParentObject.WorldBoundingBox) == ContainmentType.Disjoint;
        }

        private object ComputeScreenPosition(Command command)
        {
            _viewport = Application.Graphics.GraphicsDevice.Viewport;
            // Uses an identity world matrix because the translation is already in world space; X
            // and Y come out in viewport coordinates.
            _screenPosition = _viewport.Project(Agent.ParentObject.World.Translation, _camera.SceneState.Projection, _camera.SceneState.View, Matrix.Identity);

            return null;
        }

        private object MoveEntityToTheLeft(Command command)
        {
            // The object is placed exactly at the margin, not beyond it, so the strict checks
            // against the opposite edge do not fire again on the next pass.
            _screenPosition.X = _viewport.Bounds.Left - _parentObjectRadius;
            _shouldWrap = true;

            return null;
        }

        private object MoveEntityToTheRight(Command command)
        {
            _screenPosition.X = _viewport.Bounds.Right + _parentObjectRadius;
            _shouldWrap = true;

            return null;
        }

        private object MoveEntityToTheTop(Command command)
        {
            _screenPosition.Y = _viewport.Bounds.Top - _parentObjectRadius;
            _shouldWrap = true;

            return null;
        }

        private object MoveEntityToTheBottom(Command command)
        {
            _screenPosition.Y = _viewport.Bounds.Bottom + _parentObjectRadius;
            _shouldWrap = true;

            return null;
        }

        private object Compute3DPosition(Command command)
        {
            var x = _screenPosition.X;
            var y = _screenPosition.Y;

            var nearPoint = _viewport.Unproject(new Vector3(x, y, _viewport.MinDepth), _camera.SceneState.Projection, _camera.SceneState.View, Matrix.Identity);
            var farPoint = _viewport.Unproject(new Vector3(x, y, _viewport.MaxDepth), _camera.SceneState.Projection, _camera.SceneState.View, Matrix.Identity);

            var direction = farPoint - nearPoint;
            direction.Normalize(); // we don't trust that the conversion will return a normalized vector

            var ray = new Ray(nearPoint, direction);
            // Plane with normal Up and distance 0, which is the y = 0 ground plane.
            var plane = new Plane(Vector3.Up, 0);

            var d = Vector3.Dot(plane.Normal, ray.Direction);
            var n = Vector3.Dot(plane.Normal, ray.Position) + plane.D;

            // Ray-plane distance t = -(N·P + D) / (N·dir). For example, a near point at y = 100
            // with direction y = -0.5 gives t = 200, which lands on y = 0.
            var offset = -(n/d);

            // Matrix is a struct, so the copy is changed and then assigned back to move the
            // object.
            var world = Agent.ParentObject.World;
            world.Translation = nearPoint + direction*offset;
            Agent.ParentObject.World = world;

            _shouldWrap = false;

            return null;
        }

        #endregion
    }
}

/*
 * Non-player agent for asteroids. It builds its plane-constraint, screen-wrap and collision
 * behaviors once, in the constructor. It attaches them, in that order, only when the agent is
 * added to its parent object, after the base class has handled that event.
 */
using Indiefreaks.AceOnSteroids.Logic.Behaviors;
using Indiefreaks.Xna.Logic;

namespace Indiefreaks.AceOnSteroids.Logic
{
    public class AsteroidAgent : NonPlayerAgent
    {
        #region Instance variables

        private readonly AsteroidCollisionBehavior _asteroidCollisionBehavior;
        private readonly PlaneConstraintBehavior _planeConstraintBehavior;
        private readonly WrappedScreenBehavior _wrappedScreenBehavior;

        #endregion

        #region Constructor / Finalizer

        public AsteroidAgent()
        {
            _planeConstraintBehavior = new PlaneConstraintBehavior();
            _wrappedScreenBehavior = new WrappedScreenBehavior();
            _asteroidCollisionBehavior = new AsteroidCollisionBehavior();
        }

        #endregion

        #region Methods

        public override void OnAddedToParentObject()
        {
            base.OnAddedToParentObject();

            Add(_planeConstraintBehavior);
            Add(_wrappedScreenBehavior);
            Add(_asteroidCollisionBehavior);
        }

        #endregion
    }
}

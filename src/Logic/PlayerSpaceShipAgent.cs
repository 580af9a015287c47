/*
 * Reads the identified player's input on each update and drives the ship's physics body. Turning
 * sets angular velocity about Y, thrust goes in as an object force along -Z, and firing goes
 * through the ship.
 */
using Indiefreaks.AceOnSteroids.Entities;
using Indiefreaks.Xna.Logic;
using Indiefreaks.Xna.Sessions;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;

namespace Indiefreaks.AceOnSteroids.Logic
{
    /// <summary>
    /// Flies the player's ship: left and right turn it, up thrusts, Space or A fires.
    /// </summary>
    public class PlayerSpaceShipAgent : NonPlayerAgent
    {
        private const float TurnSpeed = 4;
        private const float Thrust = 40;
        private readonly PlayerInput _input;

        public PlayerSpaceShipAgent(PlayerInput input)
        {
            _input = input;
        }

        public override void Update(GameTime gameTime)
        {
            var spaceShip = (SpaceShip) ParentObject;
            var entity = spaceShip.CollisionMove.Entity;

            if (_input.IsDown(Keys.Left, Buttons.DPadLeft))
            {
                // Turning replaces the spin outright each frame; with neither key down, the spin
                // is left to the body's angular damping to slow it.
                entity.AngularVelocity = new Vector3(0, TurnSpeed, 0);
            }
            else if (_input.IsDown(Keys.Right, Buttons.DPadRight))
            {
                entity.AngularVelocity = new Vector3(0, -TurnSpeed, 0);
            }

            if (_input.IsDown(Keys.Up, Buttons.DPadUp))
            {
                // The force scales with frame time: at 60 frames a second, each frame pushes by
                // about 0.67.
                spaceShip.CollisionMove.ApplyObjectForce(new Vector3(0, 0, -Thrust*(float) gameTime.ElapsedGameTime.TotalSeconds));
            }

            if (_input.IsPressed(Keys.Space, Buttons.A))
            {
                spaceShip.Fire();
            }
        }
    }
}

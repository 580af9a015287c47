// Stands in for the framework's rendering layers, cameras and particles (Indiefreaks.Xna.Rendering): the engine's scene is not drawn.
using System.Collections.Generic;
using Indiefreaks.Xna.Core;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using SynapseGaming.LightingSystem.Core;

namespace Indiefreaks.Xna.Rendering
{
    /// <summary>
    /// One part of a game state's screen, updated and drawn in the order added.
    /// </summary>
    public abstract class Layer
    {
        protected Layer(GameState gameState)
        {
            GameState = gameState;
            IsVisible = true;
        }

        public GameState GameState { get; private set; }

        public bool IsVisible { get; set; }

        public virtual void Update(GameTime gameTime)
        {
        }

        public virtual void Draw(GameTime gameTime, SpriteBatch spriteBatch)
        {
        }
    }

    /// <summary>
    /// Where the engine would draw its scene from the given repository and scene assets; here it
    /// loads neither and only runs the scene's updates.
    /// </summary>
    public class SunBurnLayer : Layer
    {
        public SunBurnLayer(GameState gameState, string repositoryPath, string scenePath)
            : base(gameState)
        {
        }

        public override void Update(GameTime gameTime)
        {
            Application.SunBurn.Update(gameTime);
        }
    }
}

namespace Indiefreaks.Xna.Rendering.Camera
{
    public class SceneState
    {
        public Matrix View { get; internal set; }
        public Matrix Projection { get; internal set; }
        public BoundingFrustum ViewFrustum { get; internal set; }
    }

    public interface ICamera
    {
        SceneState SceneState { get; }
    }

    public interface ICameraManager
    {
        ICamera ActiveCamera { get; }
        void Submit(ICamera camera);
    }

    /// <summary>
    /// The last camera submitted is the one the scene is seen through.
    /// </summary>
    public class CameraManager : ICameraManager
    {
        public ICamera ActiveCamera { get; private set; }

        public void Submit(ICamera camera)
        {
            ActiveCamera = camera;
        }
    }

    public class TargetCamera3D : ICamera
    {
        private readonly Matrix _projection;

        public TargetCamera3D(float aspectRatio, float fieldOfView, float nearPlaneDistance, float farPlaneDistance)
        {
            _projection = Matrix.CreatePerspectiveFieldOfView(fieldOfView, aspectRatio, nearPlaneDistance, farPlaneDistance);
        }

        public Vector3 Position { get; set; }
        public Vector3 TargetPosition { get; set; }
        public SceneEnvironment SceneEnvironment { get; set; }

        public SceneState SceneState
        {
            get
            {
                Matrix view = Matrix.CreateLookAt(Position, TargetPosition, Vector3.Up);
                return new SceneState { View = view, Projection = _projection, ViewFrustum = new BoundingFrustum(view * _projection) };
            }
        }
    }
}

namespace Indiefreaks.Xna.Rendering.Particles
{
    public enum ParticleTransformMode
    {
        World
    }

    /// <summary>
    /// The particle effect at the given path; the renderer that would load and draw it is not here.
    /// </summary>
    public class ParticleSystem
    {
        public ParticleSystem(string path)
        {
        }
    }

    public class ParticleSystemManager
    {
        private readonly List<ParticleSystem> _particleSystems = new List<ParticleSystem>();

        public void SubmitParticleSystem(ParticleSystem particleSystem)
        {
            _particleSystems.Add(particleSystem);
        }
    }
}

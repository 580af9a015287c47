// Stands in for the SunBurn lighting and rendering engine (SynapseGaming.LightingSystem): it keeps and updates the scene, and draws nothing.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Indiefreaks.Xna.Physics.Entities;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using SynapseGaming.LightingSystem.Collision;
using SynapseGaming.LightingSystem.Components;
using SynapseGaming.LightingSystem.Lights;
using SynapseGaming.LightingSystem.Rendering;

namespace SynapseGaming.LightingSystem.Core
{
    public enum UpdateType
    {
        Dynamic
    }

    /// <summary>
    /// The engine's lighting and fog settings for a scene; the stand-in keeps none.
    /// </summary>
    public class SceneEnvironment
    {
    }

    /// <summary>
    /// Loads the game's own content and answers the engine's scene assets, which are not shipped.
    /// </summary>
    public class SceneContentManager : ContentManager
    {
        public SceneContentManager(IServiceProvider services)
            : base(services, "Content")
        {
        }

        public override T Load<T>(string assetName)
        {
            if (typeof(T) == typeof(SceneEnvironment))
            {
                // Any asset name asked for as a SceneEnvironment gives a new, empty environment
                // and no file is read, whereas a ContentManager loads the named compiled asset
                // from the Content folder, as the next line still does for every other type.
                return (T) (object) new SceneEnvironment();
            }
            return base.Load<T>(assetName);
        }
    }

    public class PooledObjectFactory<T> where T : new()
    {
        private readonly Stack<T> _free = new Stack<T>();

        public T New()
        {
            return _free.Count > 0 ? _free.Pop() : new T();
        }

        public void Free(T item)
        {
            _free.Push(item);
        }
    }

    /// <summary>
    /// What is submitted to the scene, by kind.
    /// </summary>
    public class SceneManager<T> : List<T>
    {
        public void Submit(T item)
        {
            Add(item);
        }

        public void Unload()
        {
            Clear();
        }
    }

    /// <summary>
    /// The scene: its objects, lights and sounds, and the managers registered with it.
    /// </summary>
    public class SceneInterface
    {
        private readonly List<object> _managers = new List<object>();

        public SceneInterface()
        {
            ObjectManager = new SceneManager<SceneObject>();
            LightManager = new SceneManager<PointLight>();
            AudioManager = new SceneManager<Audio.AudioSource>();
        }

        public SceneManager<SceneObject> ObjectManager { get; private set; }

        public SceneManager<PointLight> LightManager { get; private set; }

        public SceneManager<Audio.AudioSource> AudioManager { get; private set; }

        public void AddManager(object manager)
        {
            _managers.Add(manager);
        }

        public T GetManager<T>(bool required = false) where T : class
        {
            T manager = _managers.OfType<T>().FirstOrDefault();
            if (manager == null && required)
            {
                throw new InvalidOperationException(typeof(T).Name + " is not registered.");
            }
            return manager;
        }

        /// <summary>
        /// Runs the components of every submitted object, then moves it by its collision move.
        /// </summary>
        public void Update(GameTime gameTime)
        {
            foreach (SceneObject sceneObject in ObjectManager.ToArray())
            {
                foreach (SceneComponent component in sceneObject.Components.ToArray())
                {
                    // An earlier component or object may have removed it from the scene.
                    if (ObjectManager.Contains(sceneObject))
                    {
                        component.Update(gameTime);
                    }
                }
                if (ObjectManager.Contains(sceneObject) && sceneObject.CollisionMove != null)
                {
                    sceneObject.CollisionMove.Update((float) gameTime.ElapsedGameTime.TotalSeconds);
                }
            }
        }
    }
}

namespace SynapseGaming.LightingSystem.Components
{
    /// <summary>
    /// A part of a scene object that runs each time the scene updates.
    /// </summary>
    public abstract class SceneComponent
    {
        public SceneObject ParentObject { get; internal set; }

        public virtual void OnAddedToParentObject()
        {
        }

        public virtual void Update(GameTime gameTime)
        {
        }
    }

    public class ComponentCollection : Collection<SceneComponent>
    {
        private readonly SceneObject _owner;

        internal ComponentCollection(SceneObject owner)
        {
            _owner = owner;
        }

        protected override void InsertItem(int index, SceneComponent item)
        {
            base.InsertItem(index, item);
            item.ParentObject = _owner;
            item.OnAddedToParentObject();
        }
    }
}

namespace SynapseGaming.LightingSystem.Collision
{
    public enum CollisionType
    {
        Script
    }

    public interface ICollisionObject
    {
        EntityCollisionMove CollisionMove { get; set; }
    }
}

namespace SynapseGaming.LightingSystem.Rendering
{
    public class SceneObject : ICollisionObject
    {
        private readonly BoundingSphere _modelBounds;

        public SceneObject(Model model)
        {
            Components = new ComponentCollection(this);
            World = Matrix.Identity;
            if (model != null && model.Meshes.Count > 0)
            {
                _modelBounds = model.Meshes.Select(mesh => mesh.BoundingSphere).Aggregate(BoundingSphere.CreateMerged);
            }
        }

        public Matrix World { get; set; }

        public BoundingSphere WorldBoundingSphere
        {
            get { return _modelBounds.Transform(World); }
        }

        public BoundingBox WorldBoundingBox
        {
            get { return BoundingBox.CreateFromSphere(WorldBoundingSphere); }
        }

        public StaticLightingType StaticLightingType { get; set; }

        public Core.UpdateType UpdateType { get; set; }

        public CollisionType CollisionType { get; set; }

        public EntityCollisionMove CollisionMove { get; set; }

        public ComponentCollection Components { get; private set; }
    }
}

namespace SynapseGaming.LightingSystem.Lights
{
    public enum StaticLightingType
    {
        Composite
    }

    public enum LightingType
    {
        Dynamic,
        RealTime
    }

    public class PointLight
    {
        public bool Enabled { get; set; }
        public Vector3 DiffuseColor { get; set; }
        public float Intensity { get; set; }
        public bool FillLight { get; set; }
        public LightingType LightingType { get; set; }
        public float Radius { get; set; }
        public Vector3 Position { get; set; }
        public Shadows.ShadowType ShadowType { get; set; }
    }
}

namespace SynapseGaming.LightingSystem.Shadows
{
    public enum ShadowType
    {
        AllObjects
    }
}

namespace SynapseGaming.LightingSystem.Audio
{
    public enum AudioType
    {
        Point,
        Positional
    }

    /// <summary>
    /// A sound placed in the scene; it plays unpositioned at its volume.
    /// </summary>
    public class AudioSource
    {
        public AudioSource(SoundEffect soundEffect)
        {
            SoundEffect = soundEffect;
        }

        public SoundEffect SoundEffect { get; private set; }
        public AudioType AudioType { get; set; }
        public bool Loop { get; set; }
        public bool PlayWhenLoaded { get; set; }
        public float Radius { get; set; }
        public float Volume { get; set; }
        public Vector3 Position { get; set; }
        public Core.UpdateType UpdateType { get; set; }

        public void Play()
        {
            SoundEffectInstance instance = SoundEffect.CreateInstance();
            instance.IsLooped = Loop;
            instance.Volume = Volume;
            instance.Play();
        }
    }
}

using System;
using System.IO;
using UnityEngine;
using Xunit;

// The engine stand-in is one world per process: the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Game.Tests
{
    /// <summary>
    /// Base of every test: an empty world, time at zero and a fresh data folder.
    /// </summary>
    public abstract class World : IDisposable
    {
        protected World()
        {
            Application.persistentDataPath = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(Application.persistentDataPath);
            EngineLoop.Reset();
        }

        public virtual void Dispose()
        {
            EngineLoop.Reset();
        }

        /// <summary>A new active object holding a T, as a scene would hold it.</summary>
        protected static T Make<T>(string name = null) where T : Component
        {
            return new GameObject(name ?? typeof(T).Name).AddComponent<T>();
        }

        /// <summary>A new child of parent holding a T.</summary>
        protected static T Child<T>(GameObject parent, string name = null) where T : Component
        {
            T child = Make<T>(name);
            child.transform.parent = parent.transform;
            return child;
        }
    }
}

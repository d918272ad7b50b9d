using System;
using System.Collections.Generic;
using UnityEngine;

/// A generic singleton for plain (non-MonoBehaviour) classes
public abstract class Singleton <S> where S : Singleton<S>, new() {
	/// Whether the singleton instance has already been created. This mechanism requires that the singleton
	/// has a public (or internal) constructor. MonoBehaviors for example, don't match this
	/// condition and thus can't make use of this class.
	private static bool IsInstanceCreated = false;

	/// Backing field for the singleton
	private static S instance;

	/// Protected constructor. This prohibits the external code from constructing this type manually
	/// using the `new` operator. This is required by this pattern since we don't want this singleton
	/// to create multiple copies of itself.
	protected Singleton() {
		// Only blocks construction after Instance has created one. A `new` before that succeeds
		// and is not the instance that gets returned.
		if (IsInstanceCreated) {
			throw new InvalidOperationException("Construction a " + typeof (S).Name + " manually is not allowed, use the Instance property");
		}
	}

	/// Accessor to this singleton's instance
	public static S Instance {
		get {
			// The object cast forces a plain reference null check even if S overloads ==.
			if ((object) instance == null) {
				instance = new S();
				IsInstanceCreated = true;
			}

			return instance;
		}
	}
}



/// A base singleton monobehaviour that can load a resource. This allows a singleton to persist
/// across scene instances and to have its own components.
public abstract class SingletonMonobehaviour <S> : MonoBehaviour where S : SingletonMonobehaviour<S> {
	/// Paths at which singleton resources are supposed to be
	private static Dictionary<Type, string> resourcePaths;

	/// Singleton's instance
	protected static S instance;

    /// How should the manager be named, should editor/runtime instantiation be
    /// Required and will error if not overriden
    protected abstract string ManagerName { get; }

	/// Paths at which singleton resources are supposed to be. If not value is defined, it will
	/// auto initialize.
	private static Dictionary<Type, string> ResourcePaths {
		get {
			if (resourcePaths == null) {
				resourcePaths = new Dictionary<Type, string>();
			}

			return resourcePaths;
		}
	}

	/// Singleton instance accessor
	public static S Instance {
		get {
			// Try finding the singleton resource path
			if (instance == null) {
				// Check if the resource exists
				if (ResourcePaths.ContainsKey(typeof(S))) {
					// Only taken if a path has been registered for S. No shown code adds entries,
					// so the fallback branch runs.
					instance = (Instantiate(Resources.Load(ResourcePaths[typeof(S)]) as GameObject)).GetComponent<S>();
				} else {
                    // Instantiate a new singleton
                    instance = (new GameObject("New Manager")).AddComponent<S>();
                    instance.gameObject.name = instance.ManagerName;
				}
			}

			return instance;
		}
	}

	/// <summary>
	/// The first instance to Awake is kept. Any later copy destroys its own whole GameObject.
	/// </summary>
	protected virtual void Awake() {
        // Check if the instance is null
        if (instance == null) {
            instance = (S) this;

            // Persist in every scene by default
            if (Persistent) {
                // DontDestroyOnLoad applies only to root GameObjects.
                DontDestroyOnLoad(gameObject);    
            }
        } else if (instance != this) {
            Destroy(gameObject);
            return;
        }
	}

    /// <summary>
    /// Persistent unless overridden. PauseManager opts out.
    /// </summary>
    protected virtual bool Persistent => true;
}

/*
 * Base class that stores one component per subclass in the static instance field during Awake.
 * Persistent subclasses keep the first instance and destroy the game objects of later copies.
 * Non-persistent ones are replaced by whichever Awake runs last.
 */
using UnityEngine;

public class Singleton<T> : MonoBehaviour where T : Singleton<T>
{
    /// <summary>
    /// Is the class be persistant when level loaded?
    /// </summary>
    public bool isPersistant;
    /// <summary>
    /// The instance.
    /// </summary>
    public static T instance;

    public static T Instance { get { return instance; } }

    protected virtual void Awake ()
    {
        if (isPersistant) {
            if (!instance)
                instance = this as T;
            else
                DestroyObject (this.gameObject);
            // make the game object it's attached to persist over scene loads
            if (transform.name == transform.root.name) {
                DontDestroyOnLoad (this.gameObject);
            }
        } else {
            instance = this as T;
        }
    }
}

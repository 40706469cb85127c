/*
 * Singleton base: the first instance to run Initialize becomes self and, if it is a root object
 * with doNotDestroyOnLoad set, survives scene loads. Later instances destroy their own GameObject.
 * findSelf falls back to a scene search.
 */
using UnityEngine;

public class PersistentManager<T> : Manager where T : Manager {
    public static T self;

    public static T findSelf {
        get {
            if(self != null) {
                return self;
            }

            self = FindObjectOfType<T>();
            return self;
        }
    }

    public override void Initialize() {
        if (self == null) {
            self = this as T;
            if(transform.parent == null && doNotDestroyOnLoad) { 
                DontDestroyOnLoad(gameObject);
            }
        } else if(self != this) {
            DestroyImmediate(gameObject);
        }        
    }
}

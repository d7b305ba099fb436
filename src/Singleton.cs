/*
 * Base class that gives each subclass one static Instance, set by the first instance to wake.
 */
using UnityEngine;

public class Singleton<T> : MonoBehaviour where T : Singleton<T>
{
    public static T Instance
    {
        get;
        private set;
    }

    /// <summary>
    /// A second instance logs an error and destroys only this component, leaving Instance pointing
    /// at the first.
    /// </summary>
    protected void Awake()
    {
        if (Instance != null)
        {
            Debug.LogError($"An instance of {GetType().Name} already exists");
            Destroy(this);
            return;
        }

        Instance = (T)this;
    }
}

using System;
using UnityEngine;

/// <summary>
/// Base Singleton class. All scripts that only exist once in a scene should inherite this class.
/// </summary>
/// <typeparam name="T">MonoBehaviour class that inherits this class.</typeparam>
public class Singleton<T> : MonoBehaviour where T : MonoBehaviour
{
    /// <summary>
    /// Singleton instance of this class.
    /// </summary>
    protected static T m_instance;

    /// <summary>
    /// Found lazily on first access. Throws if no instance is in the scene.
    /// </summary>
    public static T Instance
    {
        get
        {
            if (m_instance == null)
            {
                m_instance = (T)FindObjectOfType(typeof(T));
                if (m_instance == null)
                {
                    throw new InvalidOperationException("An instance of " + typeof(T) + " is needed in the scene, but there is none.");
                }
            }

            return m_instance;
        }
    }

    private void Awake()
    {
        // A later copy destroys its own GameObject, so the first instance is the one kept.
        if (m_instance != null && m_instance != this)
        {
            Debug.LogWarning("Previos instance of singleton class " + typeof(T) + " already exists. This one will be destroyed.");
            Destroy(gameObject);
        }
        else
        {
            m_instance = this as T;
            // Kept alive across scene loads.
            DontDestroyOnLoad(this.gameObject);
        }
    }
}

/*
 * Holds the scene's spawnpoints, visuals and live players, which SpawnController reaches through
 * Instance. Each Spawnpoint pairs a Transform with a taken flag that is set once a player is
 * placed there.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class Spawner : MonoBehaviour
{
    private static Spawner _instance;

    public List<Spawnpoint> spawnpoints = new List<Spawnpoint>();
    public CharacterChoice scene;
    [SerializeField] private List<GameObject> _spawnerVisuals = new List<GameObject>();
    public List<GameObject> spawnerVisualsInstances = new List<GameObject>();
    public List<GameObject> livePlayers = new List<GameObject>();
    
    [Serializable]
    public class Spawnpoint
    {
        public Transform point;
        public bool taken;
    }

    /// <summary>
    /// Scans the scene on every access and returns null with an error log unless exactly one
    /// Spawner exists.
    /// </summary>
    public static Spawner Instance
    {
        get
        {
            var instances = FindObjectsOfType<Spawner>();
            if (instances.Length == 0)
            {
                Debug.LogError("There are no Spawner running in the scene, please add one");
                return null;
            }
            else if (instances.Length > 1)
            {
                Debug.LogError("There are more than one Spawner running in the scene, please keep only one");
                return null;
            }

            _instance = instances[0];
            return _instance;
        }
    }
}

/*
 * Holds team colours and per-player character selections, and stops the Input System's
 * PlayerInputManager from taking new players once as many have joined as PlayerCount, which starts
 * at four.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.InputSystem;

public class CharacterChoice : MonoBehaviour
{
    public Color team1Color = Color.white;
    public Color team2Color = Color.white;
    public List<int> characters = new List<int>();
    public List<GameObject> charactersObjects = new List<GameObject>();
    public int PlayerCount
    {
        get { return _playerCount; }
        set { _playerCount = value; }
    }

    private int _playerCount = 4;
    /// <summary>
    /// Ensures DisableJoining is called once rather than every frame.
    /// </summary>
    private bool _joiningDisabled;
    public PlayerInputManager inputManager;

    private void Update()
    {
        if(!_joiningDisabled && inputManager.playerCount >= _playerCount)
        {
            inputManager.DisableJoining();
            _joiningDisabled = true;
        }
    }
}

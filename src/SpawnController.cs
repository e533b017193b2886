/*
 * Registers each spawned player with the Spawner, locks its movement input, and places it on the
 * spawnpoint matching its PlayerInput user index if that point is free.
 */
using UnityEngine;
using UnityEngine.InputSystem;

public class SpawnController : MonoBehaviour
{
    [SerializeField] private PlayerInput _input;
    [SerializeField] private MovementController _moveController;

    private void Start()
    {
        Spawner.Instance.livePlayers.Add(gameObject);
        _moveController.BlockInputs = true;

        var playerIndex = _input.user.index;

        // If the point is taken the player stays where it was created. The user index must exist
        // in spawnpoints.
        if (!Spawner.Instance.spawnpoints[playerIndex].taken)
        {
            _moveController.target.transform.position = Spawner.Instance.spawnpoints[playerIndex].point.position;
            transform.position = Spawner.Instance.spawnpoints[playerIndex].point.position;
            Spawner.Instance.spawnpoints[playerIndex].taken = true;
        }
    }
}

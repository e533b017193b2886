using UnityEngine;

/// <summary>
/// The mover holds the rigidbody, so its collisions are reported here and handed on to the
/// MovementController that follows it.
/// </summary>
public class MoverCollision : MonoBehaviour
{
    public MovementController follower;

    private void OnCollisionEnter(Collision collision)
    {
        follower.OnCollisionEnter(collision);
    }
}

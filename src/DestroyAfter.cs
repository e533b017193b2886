/*
 * Destroys its object once duration seconds have passed; duration may be raised while it runs.
 */
using UnityEngine;

public class DestroyAfter : MonoBehaviour
{
    public float duration;
    private float _currentTimer;

    private void Update()
    {
        _currentTimer += Time.deltaTime;

        if (_currentTimer >= duration)
        {
            Destroy(gameObject);
        }
    }
}

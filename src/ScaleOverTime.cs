/*
 * Grows the object from zero to full scale over _duration seconds; with _pingPong it then shrinks
 * back and is destroyed at zero, otherwise it stays at full size.
 */
using UnityEngine;

public class ScaleOverTime : MonoBehaviour
{
    [SerializeField]
    private float _duration;
    private float _counter;

    [SerializeField]
    private bool _pingPong;
    private bool _pingPonged = false;
    
    private void Update()
    {
        if(_counter < _duration && !_pingPonged)
        {
            _counter += Time.deltaTime;
            transform.localScale = Vector3.Lerp(Vector3.zero, Vector3.one, _counter / _duration);
        }
        else if (_pingPong && _counter >= 0)
        {
            _pingPonged = true;
            _counter -= Time.deltaTime;
            transform.localScale = Vector3.Lerp(Vector3.zero, Vector3.one, _counter / _duration);
        }

        // With a positive _duration, the growth step runs before this check, so the starting
        // counter of 0 does not destroy the object on its first frame.
        if(_counter <= 0)
        {
            Destroy(gameObject);
        }
    }
}

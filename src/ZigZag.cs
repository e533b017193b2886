/*
 * Swings a Rigidbody's velocity in the XY plane between +_angle and -_angle from its starting
 * direction every _period seconds.
 */
using UnityEngine;

public class ZigZag : AbilityBehaviour
{
    [SerializeField] private float _period = 1f;
    private Rigidbody _rb;
    private float _counter;
    [SerializeField] private float _angle;

    void Awake()
    {
        _rb = GetComponent<Rigidbody>();
    }
    void Start()
    {
        _rb.velocity = Quaternion.Euler(0,0,-_angle)*_rb.velocity;
    }
    void LateUpdate()
    {
        _counter += Time.deltaTime;
        
        if (_counter >= _period)
        {
            _counter = 0;
            // With _angle 30, Start gives -30, this step turns it to +30, and the next turns it
            // back to -30.
            _rb.velocity = Quaternion.Euler(0,0,_angle*2)*_rb.velocity;
            _angle = -_angle;
        }
    }
}

/*
 * Starts the body and lead music sources after _activationDelay seconds and, on request, fades the
 * lead's volume up to the body's.
 */
using UnityEngine;

public class Music : MonoBehaviour
{
    [SerializeField]
    private AudioSource _body;
    [SerializeField]
    private AudioSource _lead;

    [SerializeField]
    private float _activationDelay;
    [SerializeField]
    private float _fadeInDuration = 1;

    private bool _unmuteLead = false;

    private float _counter;

    private void Update()
    {
        if (!_body.gameObject.activeInHierarchy)
        {
            _counter += Time.deltaTime;

            if(_counter >= _activationDelay)
            {
                _body.gameObject.SetActive(true);
                _lead.gameObject.SetActive(true);
                _counter = 0;
            }
        }

        // Reuses _counter, which is reset to 0 at activation, as the lead volume: with a 2 s fade
        // and a body volume of 0.8, the lead reaches 0.8 after 1.6 s.
        if (_unmuteLead)
        {
            _counter += (Time.deltaTime/_fadeInDuration);
            _lead.volume = _counter;

            if(_counter >= _body.volume)
            {
                _unmuteLead = false;
            }
        }
    }

    public void UnmuteLead()
    {
        if(_lead.volume == 0)
        {
            _unmuteLead = true;
        }
    }
}

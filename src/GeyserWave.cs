/*
 * Chains copies of itself: after _delay seconds it clones its own object at offset with one fewer
 * occurrence and then stops, so a count of 3 yields three further waves in a line.
 */
using UnityEngine;

public class GeyserWave : MonoBehaviour
{
    public int occurences = 3;
    [SerializeField] private float _delay = 1;
    public Vector3 offset = Vector3.right;
    private float _counter;

    private void Update()
    {
        if(occurences > 0)
        {
            _counter += Time.deltaTime;
            if(_counter >= _delay)
            {
                GameObject wave = Instantiate(this.gameObject, transform.position + offset, Quaternion.identity);
                wave.GetComponent<GeyserWave>().occurences = occurences - 1;
                occurences = 0;
            }
        }
    }
}

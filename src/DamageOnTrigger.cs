/*
 * Damages a HealthController of another team that enters its trigger, passing a zero direction so
 * the target's own fallback knockback applies, and can remove itself after the hit.
 */
using UnityEngine;

[RequireComponent(typeof(Collider))]
public class DamageOnTrigger : AbilityBehaviour
{
    [SerializeField] private float _damages;
    [SerializeField] private bool _destroyOnDamage = true;

    private void OnTriggerEnter(Collider other)
    {
        if(other.GetComponent<HealthController>() && team != other.GetComponent<HealthController>().team)
        {
            other.GetComponent<HealthController>().TakeDamages(_damages, Vector3.zero);
            if (_destroyOnDamage)
            {
                Destroy(gameObject);
            }
        }
    }
}

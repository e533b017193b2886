/*
 * Water heavy attack, matching the earth one: holding the button charges through the base timer
 * with light attacks locked, reaching the hold time spawns one barrier at the fighter's position,
 * and only releasing the button re-arms it. The barrier's caster is this controller, and a fire
 * shot hitting the barrier reads geyserWave from it to start the wave combo.
 */
using UnityEngine;

public class WaterAbilityController : AbilityController
{
    [Header("Synergy")]
    public GameObject geyserWave;

    private bool _waterBarrierCreated;

    protected override void HeavyAttack()
    {
        base.HeavyAttack();

        if (HeavyAttackInput)
        {
            if (!_waterBarrierCreated) _moveController.BlockInputsExceptHeavyAttack = true;

            if (!_waterBarrierCreated && _currentHeavyAttackHoldTime >= _heavyAttackHoldTime)
            {
                _heavyProjectileInstance = Instantiate(_heavyProjectile, transform.position, Quaternion.identity);
                _heavyProjectileInstance.GetComponent<AbilityBehaviour>().team = _healthController.team;
                _heavyProjectileInstance.GetComponent<AbilityBehaviour>().caster = this;
                _waterBarrierCreated = true;
                _currentHeavyAttackHoldTime = 0;
                _moveController.BlockInputsExceptHeavyAttack = false;
            }
        }
        else
        {
            _waterBarrierCreated = false;
            _currentHeavyAttackHoldTime = 0;
            _moveController.BlockInputsExceptHeavyAttack = false;
        }
    }
}

/*
 * Earth heavy attack: holding the button charges through the base timer, and when the hold time is
 * reached it spawns one barrier at the fighter's position, stamped with team and caster.
 */
using UnityEngine;

public class EarthAbilityController : AbilityController
{

    private bool _earthBarrierCreated;

    protected override void HeavyAttack()
    {
        base.HeavyAttack();

        if (HeavyAttackInput)
        {
            // Light attacks are locked while charging; once the barrier exists the lock is not
            // reapplied, and holding on does nothing more until release resets the flag.
            if (!_earthBarrierCreated) _moveController.BlockInputsExceptHeavyAttack = true;

            if (!_earthBarrierCreated && _currentHeavyAttackHoldTime >= _heavyAttackHoldTime)
            {
                _heavyProjectileInstance = Instantiate(_heavyProjectile, transform.position, Quaternion.identity);
                _heavyProjectileInstance.GetComponent<AbilityBehaviour>().team = _healthController.team;
                _heavyProjectileInstance.GetComponent<AbilityBehaviour>().caster = this;
                _earthBarrierCreated = true;
                _currentHeavyAttackHoldTime = 0;
                _moveController.BlockInputsExceptHeavyAttack = false;
            }
        }
        else
        {
            _earthBarrierCreated = false;
            _currentHeavyAttackHoldTime = 0;
            _moveController.BlockInputsExceptHeavyAttack = false;
        }
    }
}

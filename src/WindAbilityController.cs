using UnityEngine;

/// <summary>
/// Wind heavy attack: once the base charge completes, it spawns the heavy ability as a child of
/// this object, so it follows the fighter, and tells the MovementController to fly for
/// _heavyAttackDuration. As with earth and water, light attacks stay locked while charging, and
/// releasing the button re-arms the ability.
/// </summary>
public class WindAbilityController : AbilityController
{
    private bool _flyingActivated;

    [Header("Synergy")]
    public GameObject fireTornado;
    public AudioClip fireTornadoClip;
    public GameObject beam;

    [SerializeField] private AudioClip _windBlow;

    protected override void HeavyAttack()
    {
        base.HeavyAttack();

        if (HeavyAttackInput)
        {
            if (!_flyingActivated) _moveController.BlockInputsExceptHeavyAttack = true;

            if (!_flyingActivated && _currentHeavyAttackHoldTime >= _heavyAttackHoldTime)
            {
                // Beam and MovingTriShot in Projectile read this controller's position and
                // animator orientation as the wind side of their combos.
                _heavyProjectileInstance = Instantiate(_heavyProjectile, transform);
                _heavyProjectileInstance.GetComponent<AbilityBehaviour>().team = _healthController.team;
                _heavyProjectileInstance.GetComponent<AbilityBehaviour>().caster = this;

                _moveController.flyingDuration = _heavyAttackDuration;
                _moveController.flying = true;

                _flyingActivated = true;
                _currentHeavyAttackHoldTime = 0;
                _moveController.BlockInputsExceptHeavyAttack = false;
            }
        }
        else
        {
            _flyingActivated = false;
            _currentHeavyAttackHoldTime = 0;
            _moveController.BlockInputsExceptHeavyAttack = false;
        }
    }
}

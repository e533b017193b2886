/*
 * Fire heavy attack: pressing spawns an aura at once and grows it from zero to full scale as the
 * button is held, at a rate multiplied by growthSpeed. It pops with a sound on reaching full size
 * or on release, and only release re-arms the next cast. The base HeavyAttack is not called, so
 * the charge image is not updated here.
 */
using UnityEngine;

public class FireAbilityController : AbilityController
{
    [Header("Synergy")]
    public float growthSpeed = 1;

    private bool _fireAuraCasted;

    public GameObject steamBubble;
    public GameObject tornado;

    [Header("Sound")]
    [SerializeField] private AudioClip _firePop;

    protected override void HeavyAttack()
    {
        if (HeavyAttackInput)
        {
            if (!_fireAuraCasted)
            {
                _moveController.BlockInputsExceptHeavyAttack = true;
                _heavyProjectileInstance = Instantiate(_heavyProjectile, transform.position, Quaternion.identity);
                _heavyProjectileInstance.GetComponent<AbilityBehaviour>().team = _healthController.team;
                _heavyProjectileInstance.GetComponent<AbilityBehaviour>().caster = this;
                _fireAuraCasted = true;
            }

            if (HeavyAttackInput)
            {
                _currentHeavyAttackHoldTime += Time.deltaTime * growthSpeed;
            }
            else
            {
                _moveController.BlockInputsExceptHeavyAttack = false;
                _currentHeavyAttackHoldTime = 0;
            }

            if(_heavyProjectileInstance != null)
            {
                // Scale follows hold progress, e.g. 0.5 s into a 1 s hold gives half size at
                // growthSpeed 1, while growthSpeed 5 reaches full size after 0.2 s.
                _heavyProjectileInstance.transform.localScale = Vector3.Lerp(Vector3.zero, Vector3.one, _currentHeavyAttackHoldTime / _heavyAttackHoldTime);
            }

            // The aura pops once, at full size. _fireAuraCasted stays true, so no new aura appears
            // until release.
            if (_heavyProjectileInstance != null && _currentHeavyAttackHoldTime >= _heavyAttackHoldTime)
            {     
                audio.clip = _firePop;
                audio.Play();
                Destroy(_heavyProjectileInstance);
                _currentHeavyAttackHoldTime = 0;
                _moveController.BlockInputsExceptHeavyAttack = false;
                growthSpeed = 1f;
            }
        }
        else
        {
            _moveController.BlockInputsExceptHeavyAttack = false;
            if(_heavyProjectileInstance != null)
            {
                audio.clip = _firePop;
                audio.Play();
                Destroy(_heavyProjectileInstance);
            }
            _currentHeavyAttackHoldTime = 0;
            _fireAuraCasted = false;
        }
    }
}

/*
 * Drives a fighter's light and heavy attacks each frame from input flags read off a
 * ControllerManager on a parent object. Update checks the MovementController's blocking flags.
 * LightAttack then counts its cooldown down and starts a coroutine that locks input, plays the
 * animation, fires a projectile after a delay and unlocks input when the attack ends. HeavyAttack
 * here only tracks how long the button is held and fills the charge image; element subclasses
 * override it to spawn their own heavy ability.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class AbilityController : MonoBehaviour
{
    [SerializeField] private Image _charge;
    [SerializeField] public AudioSource audio;

    protected ControllerManager _controllerManager;
    protected MovementController _moveController;
    protected HealthController _healthController;

    public Animator anim;

    // LightAttack
    [SerializeField] protected float _lightAttackTime;
    [SerializeField] protected float _lightAttackDuration;
    [SerializeField] protected float _lightAttackCooldown;
    /// <summary>
    /// Seconds left before another light attack can start; it is set to the full cooldown when an
    /// attack begins.
    /// </summary>
    protected float _lightAttackCurrentCooldown;
    public GameObject lightProjectile;
    [SerializeField] protected List<AudioClip> _lightAttackSound = new List<AudioClip>();

    // HeavyAttack
    [SerializeField] protected float _heavyAttackHoldTime;
    [SerializeField] protected float _currentHeavyAttackHoldTime;
    [SerializeField] protected float _heavyAttackTime;
    [SerializeField] protected float _heavyAttackDuration;
    [SerializeField] protected float _heavyAttackCooldown;
    protected float _heavyAttackCurrentCooldown;
    [SerializeField] protected GameObject _heavyProjectile;
    [SerializeField] protected GameObject _heavyProjectileInstance;

    protected Vector2 AimInput
    {
        get { return _controllerManager.aim; }
    }

    protected bool LightAttackInput
    {
        get { return _controllerManager.lightAttack; }
    }
    protected bool HeavyAttackInput
    {
        get { return _controllerManager.heavyAttack; }
    }

    protected void Awake()
    {
        // Looked up in parents, so this controller can sit on a child of the fighter; Update and
        // the coroutine expect all three to be found.
        _controllerManager = GetComponentInParent<ControllerManager>();
        _moveController = GetComponentInParent<MovementController>();
        _healthController = GetComponentInParent<HealthController>();
    }

    protected void Update()
    {
        if (!_moveController.BlockInputs)
        {
            // A charging heavy attack sets BlockInputsExceptHeavyAttack, which stops light attacks
            // but still lets HeavyAttack run, so releasing the button can clear the lock.
            if (!_moveController.BlockInputsExceptHeavyAttack)
                LightAttack();

            HeavyAttack();
        }
    }

    protected void LightAttack()
    {
        // Only ticks while LightAttack is called, so frames spent with inputs blocked, including
        // the attack's own lock, do not count toward the cooldown.
        if (_lightAttackCurrentCooldown > 0)
            _lightAttackCurrentCooldown -= Time.deltaTime;

        //Lighth Attack
        if (LightAttackInput && _lightAttackCurrentCooldown <= 0)
        {
            // The sound list needs at least one clip; integer Random.Range excludes its upper
            // bound, so any index from 0 to Count-1 can be picked.
            audio.clip = _lightAttackSound[Random.Range(0, _lightAttackSound.Count)];
            audio.Play();
            StartCoroutine(LightAttackCoroutine(_lightAttackTime, _lightAttackDuration));
        }
    }

    protected virtual void HeavyAttack()
    {
        if (HeavyAttackInput)
        {
            _currentHeavyAttackHoldTime += Time.deltaTime;
            // Fill is the held fraction of the charge, e.g. 0.5 s held against a 1 s hold time
            // gives half a bar.
            _charge.fillAmount = _currentHeavyAttackHoldTime / _heavyAttackHoldTime;
        }
        else
        {
            _charge.fillAmount = 0;
            // Releasing the button always lifts the partial lock, so a cancelled charge cannot
            // leave light attacks suppressed.
            _moveController.BlockInputsExceptHeavyAttack = false;
            _currentHeavyAttackHoldTime = 0;
        }
    }

    protected IEnumerator LightAttackCoroutine(float projectileDelay, float duration)
    {
        // A zero or negative duration turns the attack into a no-op: no cooldown, no animation and
        // no projectile.
        if (duration > 0)
        {
            _lightAttackCurrentCooldown = _lightAttackCooldown;
            _moveController.BlockInputs = true;
            anim.SetBool("lightAttacking", true);

            yield return new WaitForSeconds(projectileDelay);

            Vector2 direction = Vector2.zero;
            // Aim is rounded per axis into eight directions, e.g. (0.6, 0.3) becomes (1, 0); if
            // both axes round to 0 the shot goes toward the facing side.
            if (Mathf.RoundToInt(AimInput.x) != 0 || Mathf.RoundToInt(AimInput.y) != 0)
            {
                direction = new Vector2(Mathf.RoundToInt(AimInput.x), Mathf.RoundToInt(AimInput.y));
            }
            else
            {
                direction = Vector2.right * _moveController.side;
            }

            // Spawns one unit from the fighter along the aim, so a (1, 1) aim places it about
            // (0.71, 0.71) away, and it moves at the prefab's speed in that same direction.
            GameObject proj = Instantiate(lightProjectile, transform.position + new Vector3(direction.x, direction.y, 0).normalized, Quaternion.identity);
            proj.GetComponent<AbilityBehaviour>().team = _healthController.team;
            proj.GetComponent<AbilityBehaviour>().caster = this;
            proj.GetComponent<Rigidbody>().velocity = direction.normalized * proj.GetComponent<Projectile>().speed;

            // Both waits together last duration seconds, e.g. a 0.2 s delay in a 0.5 s attack
            // leaves 0.3 s after the shot.
            yield return new WaitForSeconds(duration - projectileDelay);

            anim.SetBool("lightAttacking", false);
            _moveController.BlockInputs = false;
        }
    }
}

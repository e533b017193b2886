/*
 * Tracks a fighter's health, applies hits and handles knockout. TakeDamages lowers health, gives
 * the MovementController a knockback velocity, starts a red flash that Update fades in and out,
 * and refreshes the health bar. Reaching zero spawns a skull, sets the dead animation and blocks
 * input; a second later the fighter is deactivated and Score is credited.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class HealthController : MonoBehaviour
{
    [SerializeField] private GameObject _skull;

    // Components
    private MovementController _moveController;

    // Attribute
    private float _currentHealth;
    [SerializeField] private float _maxHealth = 10;
    [SerializeField] private float _recoilSpeed = 1;
    public int team;

    // UI
    public Image healthBar;

    //Recoil
    public float currentRecoilSpeed;

    private bool _hitflash;
    private float _hitflashCounter;

    private void Awake()
    {
        _moveController = GetComponent<MovementController>();
    }

    private void Start()
    {
        _currentHealth = _maxHealth;
        currentRecoilSpeed = _recoilSpeed;
    }

    private void Update()
    {
        if(GetComponentInChildren<SpriteRenderer>())
        {
            if (_hitflash)
            {
                // The counter moves ten units per second, so the sprite reaches full red in about
                // 0.1 s and fades back to white in about another 0.1 s.
                _hitflashCounter += Time.deltaTime * 10;
                GetComponentInChildren<SpriteRenderer>().color = Color.Lerp(Color.white, Color.red, _hitflashCounter);
                if(_hitflashCounter >= 1)
                {
                    _hitflash = false;
                }
            }
            else if(_hitflashCounter > 0)
            {
                _hitflashCounter -= Time.deltaTime * 10;
                GetComponentInChildren<SpriteRenderer>().color = Color.Lerp(Color.white, Color.red, _hitflashCounter);
            }
        }
    }

    private void UpdateHUD()
    {
        // Fill is the health fraction, e.g. 7 of 10 health gives 0.7.
        healthBar.fillAmount = _currentHealth / _maxHealth;
    }

    public void TakeDamages(float amount, Vector3 direction)
    {
        // Health is not clamped and can go below zero. A fighter already knocked out takes no more
        // hits, so Die runs once.
        if (_currentHealth <= 0)
        {
            return;
        }
        _currentHealth -= amount;
        Bump(direction);
        Hitflash();
        UpdateHUD();
        if(_currentHealth <= 0)
        {
            Die();
        }
    }

    private void Bump(Vector3 direction)
    {
        if(direction == Vector3.zero)
        {
            // With no direction given, knockback points along the fighter's negated local right
            // axis.
            direction = -transform.right;
        }
        // The direction is normalized, so knockback speed is the same however fast the hitting
        // shot moved.
        _moveController.recoil = direction.normalized * currentRecoilSpeed;
    }

    private void Hitflash()
    {
        _hitflash = true;
    }

    private void Die()
    {
        Instantiate(_skull, transform.position, Quaternion.identity);
        _moveController.anim.SetBool("dead", true);
        _moveController.BlockInputs = true;
        StartCoroutine(DestroyPlayer());
    }

    private IEnumerator DestroyPlayer()
    {
        SpriteRenderer[] rnds = GetComponentsInChildren<SpriteRenderer>();

        foreach(SpriteRenderer rnd in rnds)
        {
            rnd.enabled = false;
        }
        yield return new WaitForSeconds(1);
        // Passes 2 for a team 1 knockout and 1 for a team 2 one; fighters on any other team add
        // nothing.
        if (team == 1)
        {
            Score.Instance.Add(1, 2);
        }
        else if (team == 2)
        {
            Score.Instance.Add(1, 1);
        }
        // Deactivated rather than destroyed, so the object and its components stay in the scene.
        gameObject.SetActive(false);

    }
}

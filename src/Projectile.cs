/*
 * Moves a light shot and casts a ray half a unit ahead along its velocity each frame, reacting to
 * what it finds. Hits on layer 7 reflect it, a layer 6 object with another team's HealthController
 * takes damage, and a same-team ability on layer 8 with an element triggers the combo chosen by
 * Effect. Any other projectile ends the shot. Combos either spawn new abilities from prefabs held
 * by the hit ability's caster or change the shot or the hit ability in place. The shot also dies
 * when its lifetime runs out, and its sprite turns to face its velocity.
 */
using UnityEngine;

public class Projectile : AbilityBehaviour
{
    private Rigidbody _rb;

    public float speed = 16;
    [SerializeField] private float _damages = 1;
    [SerializeField] private float _lifetime = 0.5f;
    private float _currentLifetime;
    [SerializeField] private Transform _sprite;
    /// <summary>
    /// Set by the combos that change this shot in place (Scale, Speed) so it survives them; these
    /// also set its type to None, so later combos do nothing.
    /// </summary>
    private bool _dontDestroyOnCombo;


    private void Awake()
    {
        _rb = GetComponent<Rigidbody>();
    }

    private void Start()
    {
        _currentLifetime = _lifetime;
    }

    private void Update()
    {
        _currentLifetime -= Time.deltaTime;
        if(_currentLifetime <= 0 )
        {
            Destroy(gameObject);
        }

        Ray forwardRay = new Ray(transform.position, _rb.velocity.normalized);
        Debug.DrawRay(transform.position, _rb.velocity.normalized, Color.red);
        RaycastHit hit;

        if (Physics.Raycast(forwardRay, out hit, 0.5f))
        {
            // Checks run in order, so only the first matching case applies to a hit.
            if(hit.collider.gameObject.layer == 7)
            {
                Bounce(hit.normal);
            }
            else if(hit.collider.gameObject.layer == 6 && hit.collider.gameObject.GetComponent<HealthController>() && hit.collider.gameObject.GetComponent<HealthController>().team != team)
            {
                hit.collider.gameObject.GetComponent<HealthController>().TakeDamages(_damages, _rb.velocity);
                Destroy(gameObject);
            }
            else if(hit.collider.gameObject.layer == 8 && hit.collider.gameObject.GetComponent<AbilityBehaviour>().team == team && hit.collider.gameObject.GetComponent<AbilityBehaviour>().type != Type.None)
            {
                Effect(type, hit.collider.gameObject.GetComponent<AbilityBehaviour>().type, hit.collider.gameObject.GetComponent<AbilityBehaviour>());
                // After a combo the shot is removed if its own type differs from the hit
                // ability's, unless a combo flagged it to survive.
                if(type != Type.None && type != hit.collider.gameObject.GetComponent<AbilityBehaviour>().type && !_dontDestroyOnCombo) Destroy(gameObject);
            }
            else if (hit.collider.gameObject.GetComponent<Projectile>())
            {
                // Catches any projectile the cases above did not handle, including same-team
                // shots.
                Destroy(gameObject);
            }
        }

        // Points the sprite's x axis along the velocity, so the sprite follows the flight
        // direction.
        _sprite.right = _rb.velocity;
    }

    private void Bounce(Vector3 normal)
    {
        Vector3 newNormal = new Vector3(normal.y, normal.x, normal.z);
        float signedAngle = Vector3.Angle(_rb.velocity.normalized, newNormal);
        if(normal.x == 0)
        {
            signedAngle = -signedAngle;
        }
        // Rotates the velocity about z by twice the angle. E.g. moving (1, -1) into a surface with
        // normal (0, 1): the swapped vector is (1, 0), the angle is 45°, negated to -45 because
        // normal.x is 0, and the 90° turn gives (1, 1).
        _rb.velocity = Quaternion.Euler(0, 0, -signedAngle * 2) * _rb.velocity;
    }

    private void Effect(Type projType, Type heavyAttacktype, AbilityBehaviour hitAbility)
    {
        // The outer switch is on the hit ability's element and the inner one on this shot's
        // element; unlisted pairs, such as fire on fire or any pair with None, do nothing.
        switch(heavyAttacktype)
        {
            case Type.Fire:
                switch(projType)
                {
                    case Type.Water:
                        TransformToSteamBall(hitAbility);
                        break;
                    case Type.Earth:
                        AccelerateFireAura(hitAbility);
                        break;
                    case Type.Wind:
                        TransformToZigZagTornado(hitAbility);
                        break;
                }
            break;
            case Type.Water:
                switch (projType)
                {
                    case Type.Water:
                        break;
                    case Type.Fire:
                        Wave(hitAbility);
                        break;
                    case Type.Earth:
                        Scale(hitAbility);
                        break;
                    case Type.Wind:
                        Speed(hitAbility);
                        break;
                }
            break;
            case Type.Earth:
                switch (projType)
                {
                    case Type.Earth:
                        break;
                    case Type.Fire:
                        TriShot(hitAbility);
                        break;
                    case Type.Water:
                        ScaleAndDuration(hitAbility);
                        break;
                    case Type.Wind:
                        Move(hitAbility);
                        break;
                }
            break;
            case Type.Wind:
                switch (projType)
                {
                    case Type.Fire:
                        TransformToFireTornado(hitAbility);
                        break;
                    case Type.Water:
                        Beam(hitAbility);
                        break;
                    case Type.Earth:
                        MovingTriShot(hitAbility);
                        break;
                }
            break;
        }
    }

    /// <summary>
    /// Casts the hit ability's caster to FireAbilityController; growthSpeed 5 makes the aura fill
    /// five times faster until it pops.
    /// </summary>
    private void AccelerateFireAura(AbilityBehaviour hitAbility)
    {
        ((FireAbilityController)hitAbility.caster).growthSpeed = 5;
    }

    /// <summary>
    /// Spawns the fire caster's steam bubble where the shot is, moving at the shot's velocity and
    /// owned by the shot's team and caster; Update then removes the shot because its type differs.
    /// </summary>
    private void TransformToSteamBall(AbilityBehaviour hitAbility)
    {
        GameObject steamBubble = Instantiate(((FireAbilityController)hitAbility.caster).steamBubble, transform.position, Quaternion.identity);
        steamBubble.GetComponent<AbilityBehaviour>().team = team;
        steamBubble.GetComponent<AbilityBehaviour>().caster = caster;
        steamBubble.GetComponent<Rigidbody>().velocity = _rb.velocity;
    }

    /// <summary>
    /// Like the steam bubble, but the tornado moves at half the shot's velocity.
    /// </summary>
    private void TransformToZigZagTornado(AbilityBehaviour hitAbility)
    {
        GameObject tornado = Instantiate(((FireAbilityController)hitAbility.caster).tornado, transform.position, Quaternion.identity);
        tornado.GetComponent<AbilityBehaviour>().team = team;
        tornado.GetComponent<AbilityBehaviour>().caster = caster;
        tornado.GetComponent<Rigidbody>().velocity = _rb.velocity/2;
    }

    /// <summary>
    /// Fires three of the earth caster's light projectiles from the shot, turned -45°, 0° and +45°
    /// about z, e.g. a shot moving right gives down-right, right and up-right shots.
    /// </summary>
    private void TriShot(AbilityBehaviour hitAbility)
    {
        GameObject projectile = ((EarthAbilityController)hitAbility.caster).lightProjectile;
        for(int i = 0; i < 3; i++)
        {
            GameObject proj = Instantiate(projectile, transform.position, Quaternion.identity);
            proj.GetComponent<AbilityBehaviour>().team = team;
            proj.GetComponent<AbilityBehaviour>().caster = caster;
            proj.GetComponent<Rigidbody>().velocity = Quaternion.Euler(0, 0, -45 + 45 * i) * _rb.velocity;
        }
    }

    /// <summary>
    /// Adds 2 s to the hit barrier's DestroyAfter lifetime and doubles its size, then sets its type
    /// to None so no later shot can combine with it.
    /// </summary>
    private void ScaleAndDuration(AbilityBehaviour hitAbility)
    {
        hitAbility.GetComponent<DestroyAfter>().duration += 2;
        hitAbility.transform.localScale *= 2;
        hitAbility.type = Type.None;
    }

    private void Move(AbilityBehaviour hitAbility)
    {
        // Nudges the hit barrier along the shot's unit direction; the wind shot is then removed,
        // so each shot pushes it once.
        hitAbility.transform.position += _rb.velocity.normalized;
    }

    private void Wave(AbilityBehaviour hitAbility)
    {
        GameObject wave = ((WaterAbilityController)hitAbility.caster).geyserWave;
        // Keeps only the x part of the shot's unit direction, e.g. 1 for a horizontal shot and
        // about 0.71 at 45°; it serves both as the spawn step and as the GeyserWave offset, so the
        // chain keeps going that way.
        Vector3 direction = new Vector3(_rb.velocity.normalized.x, 0, 0);
        GameObject waveInstance = Instantiate(wave, hitAbility.transform.position + direction, Quaternion.identity);
        waveInstance.GetComponent<AbilityBehaviour>().team = team;
        waveInstance.GetComponent<AbilityBehaviour>().caster = caster;
        waveInstance.GetComponent<GeyserWave>().offset = direction;
    }

    private void Scale(AbilityBehaviour hitAbility)
    {
        _dontDestroyOnCombo = true;
        type = Type.None;
        // Doubles this shot's size while keeping it alive.
        transform.localScale *= 2;
    }

    private void Speed(AbilityBehaviour hitAbility)
    {
        _dontDestroyOnCombo = true;
        type = Type.None;
        // Doubles the shot's speed; the type None set above stops it from combining again.
        _rb.velocity *= 2;
    }

    private void TransformToFireTornado(AbilityBehaviour hitAbility)
    {
        // Parents the fire tornado to the hit wind ability so it moves with it, and switches that
        // ability's AudioSource to the fire-tornado clip.
        GameObject tornado = Instantiate(((WindAbilityController)hitAbility.caster).fireTornado, hitAbility.transform);
        tornado.GetComponent<AbilityBehaviour>().team = team;
        tornado.GetComponent<AbilityBehaviour>().caster = caster;
        hitAbility.GetComponent<AudioSource>().Stop();
        hitAbility.GetComponent<AudioSource>().clip = ((WindAbilityController)hitAbility.caster).fireTornadoClip;
        hitAbility.GetComponent<AudioSource>().Play();
    }

    private void MovingTriShot(AbilityBehaviour hitAbility)
    {
        GameObject projectile = ((WindAbilityController)hitAbility.caster).lightProjectile;
        for (int i = 0; i < 3; i++)
        {
            // Spawns at the wind fighter rather than at the shot, spread ±45° around its
            // animator's up axis and moving at the shot's speed.
            GameObject proj = Instantiate(projectile, hitAbility.caster.transform.position, Quaternion.identity);
            proj.GetComponent<AbilityBehaviour>().team = team;
            proj.GetComponent<AbilityBehaviour>().caster = caster;
            proj.GetComponent<Rigidbody>().velocity = Quaternion.Euler(0, 0, -45 + 45 * i) * hitAbility.caster.anim.transform.up * _rb.velocity.magnitude;
        }
    }

    private void Beam(AbilityBehaviour hitAbility)
    {
        // Attaches the beam to the wind fighter and points it along the animator's up axis; it
        // belongs to the shot's team and caster.
        GameObject beam = Instantiate(((WindAbilityController)hitAbility.caster).beam, hitAbility.caster.transform);
        beam.GetComponent<AbilityBehaviour>().team = team;
        beam.GetComponent<AbilityBehaviour>().caster = caster;
        beam.transform.up = hitAbility.caster.anim.transform.up;
    }
}

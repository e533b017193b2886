/*
 * Gives a character platformer movement by driving a separate physics body rather than its own.
 * Awake spawns _mover as target and takes its Rigidbody. FixedUpdate applies gravity, horizontal
 * input, jumps and the timed flying mode to that body, and Update makes this transform follow it.
 * Input comes from the ControllerManager on the same GameObject, while the Animator is assigned
 * from outside once a character model is spawned.
 */
using UnityEngine;
using UnityEngine.InputSystem;

public class MovementController : MonoBehaviour
{
    private ControllerManager _controllerManager;
    [SerializeField]
    private float _moveAcceleration = 1;
    [SerializeField]
    private float _maxMoveSpeed = 1;
    [SerializeField]
    private float _jumpSpeed = 1; 
    [SerializeField]
    private float _maxFallSpeed = 1;
    [SerializeField]
    private float _gravity = -0.981f;

    [SerializeField]
    private GameObject _mover;
    /// <summary>
    /// Spawned physics body that this transform follows; it is destroyed along with this component
    /// in OnDestroy.
    /// </summary>
    public GameObject target;


    private Rigidbody _rb;
    public Animator anim;
    private bool _registeredJump = false;
    private bool _registeredStopJump = false;
    private bool _isGrounded;
    [SerializeField]
    private float _horizontalDrag;

    private float _currentGravity;

    [HideInInspector]
    public float side = 1;
    public Vector3 recoil = Vector3.zero;

    private bool _blockInputs = false;
    /// <summary>
    /// Setting either block zeroes the body's velocity, which needs _rb from Awake; clearing a
    /// block leaves the velocity alone. While either block is set, FixedUpdate skips Move, Jump and
    /// Animate.
    /// </summary>
    public bool BlockInputs { get => _blockInputs;
        set
        {
            _blockInputs = value;
            if (_blockInputs)
            {
                _rb.velocity = Vector3.zero;
            }
        }
    }

    private bool _blockInputsExceptHeavyAttack = false;
    public bool BlockInputsExceptHeavyAttack
    {
        get => _blockInputsExceptHeavyAttack;
        set
        {
            _blockInputsExceptHeavyAttack = value;
            if (_blockInputsExceptHeavyAttack)
            {
                _rb.velocity = Vector3.zero;
            }
        }
    }

    public bool flying = false;
    public float flyingDuration;
    /// <summary>
    /// Seconds spent flying so far; reset to 0 when flyingDuration is reached.
    /// </summary>
    private float _flyingCounter;


    private Vector2 MovementInput => _controllerManager.movement;
    private Vector2 AimInput => _controllerManager.aim;
    private bool JumpInput => _controllerManager.jump;

    private void Awake()
    {
        _controllerManager = GetComponent<ControllerManager>();
        target = Instantiate(_mover, transform.position, Quaternion.identity);
        _rb = target.GetComponent<Rigidbody>();
        target.AddComponent<MoverCollision>().follower = this;
    }

    private void Start()
    {
        _currentGravity = _gravity;
    }

    // Update is called once per frame
    void Update()
    {
        // The jump flag mirrors whether the button is held this frame, so Jump can tell a held
        // button from a released one.
        if (JumpInput)
        {
            _registeredJump = true;
        }
        else
        {
            _registeredJump = false;
        }

        // Horizontal position eases 10% of the gap toward the body each frame, while height and
        // depth copy it exactly: a 2-unit gap shrinks to 1.8 after one frame.
        float x = Mathf.Lerp(transform.position.x, target.transform.position.x, 0.1f);
        float y = target.transform.position.y;
        float z = target.transform.position.z;

        transform.position = new Vector3(x, y, z);
    }

    private void FixedUpdate()
    {
        if (flying)
        {
            // Flying writes the field rather than BlockInputs, so velocity is not zeroed on entry.
            // While flying the body moves at _maxMoveSpeed in the input direction with no gravity,
            // and the model is turned toward the velocity from the previous step.
            _blockInputs = true;
            if (MovementInput != Vector2.zero)
            {
                anim.transform.up = _rb.velocity;

                _rb.velocity = MovementInput.normalized * _maxMoveSpeed;
            }
            else
            {
                anim.transform.up = Vector3.up;
                // Float Random.Range(-1f, 1f) drifts every way while idle.
                _rb.velocity = Vector2.Lerp(_rb.velocity, new Vector2(Random.Range(-1f, 1f), Random.Range(-1f, 1f)), 0.2f);
            }
            _flyingCounter += Time.deltaTime;
            // After flyingDuration seconds the model is set upright again and ground movement
            // resumes on the next step.
            if (_flyingCounter >= flyingDuration)
            {
                anim.transform.up = Vector3.up;
                flying = false;
                _blockInputs = false;
                _flyingCounter = 0;
            }

        }
        else
        {
            if (!_blockInputs && !_blockInputsExceptHeavyAttack)
            {
                Move();
                Jump();
                Animate();
            }
        }
    }

    private void OnDestroy()
    {
        Destroy(target);
    }

    /// <summary>
    /// Gravity and input acceleration are added every physics step, then clamped. Horizontal speed
    /// is held to |input x| times _maxMoveSpeed, so a centred stick stops it at once, and input 0.5
    /// with max 4 keeps it within ±2. Vertical speed stays between -_maxFallSpeed and 20.
    /// </summary>
    private void Move()
    {
        Vector3 movementVector = Vector3.zero;
        movementVector += new Vector3(0, _currentGravity, 0);

        //Horizontal movement
        movementVector += Vector3.right * MovementInput.x * _moveAcceleration;

        _rb.velocity += movementVector;
        _rb.velocity = new Vector3(Mathf.Clamp(_rb.velocity.x, -Mathf.Abs(MovementInput.x) * _maxMoveSpeed, Mathf.Abs(MovementInput.x) * _maxMoveSpeed),
                                  Mathf.Clamp(_rb.velocity.y, -_maxFallSpeed, 20),
                                  _rb.velocity.z);
    }

    /// <summary>
    /// Variable jump height: releasing the button while still rising swaps gravity for -10 to cut
    /// the jump short, and normal gravity returns once vertical speed is 0 or less. A new jump
    /// needs _isGrounded, which OnCollisionEnter sets again.
    /// </summary>
    private void Jump()
    {

        if (_registeredJump && _isGrounded)
        {
            _rb.velocity = new Vector3(_rb.velocity.x, _jumpSpeed, _rb.velocity.z);
            _isGrounded = false;
        }
        if(!_registeredJump && !_isGrounded  && _rb.velocity.y > 0)
        {
            _currentGravity = -10;
        }
        if (_currentGravity != _gravity && _rb.velocity.y <= 0)
        {
            _currentGravity = _gravity;
        }
    }

    public void OnCollisionEnter(Collision collision)
    {
        // Any collision of the mover counts as landing, including walls or ceilings.
        _isGrounded = true;
    }

    private void Animate()
    {
        anim.SetFloat("ySpeed", _rb.velocity.y);
        if(_rb.velocity.x != 0)
        {
            anim.SetBool("isMoving", true);
        }
        else
        {
            anim.SetBool("isMoving", false);
        }
        if (_isGrounded)
        {
            anim.SetBool("isInAir", false);
        }
        else
        {
            anim.SetBool("isInAir", true);
        }
        // Facing follows aim while aiming and otherwise the direction of travel; when both are
        // zero, the last side is kept.
        if ((AimInput != Vector2.zero && AimInput.x < 0) || (AimInput == Vector2.zero && _rb.velocity.x < 0)) {
            side = -1;
        }
        if ((AimInput != Vector2.zero && AimInput.x > 0) || (AimInput == Vector2.zero && _rb.velocity.x > 0)) {
            side = 1;
        }
        anim.transform.localScale = new Vector3(side, 1, 1);
    }
}

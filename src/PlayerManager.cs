/*
 * Controls one player character from an InControl device assigned by GameManager. It covers stick
 * movement, a melee shove with a cooldown, and actions on whichever trigger object the player is
 * standing in: firing, repairing or damaging, reloading, refueling and calling for collectables.
 * Carried ammo and fuel are two flags whose setters also toggle the HUD icons. Touching a death
 * tag blocks input and starts a respawn that fills a pooled filler over about 20 frames, then puts
 * the player back at its spawn with both flags cleared.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using InControl;
using UnityEngine;
using UnityEngine.Serialization;

public class PlayerManager : MonoBehaviour
{
    public GameObject ballsIcon;
    public GameObject carbonIcon;
    
    public TriggerCollisionHandler triggerCollisionHandler;

    /// <summary>
    /// Null until SetPlayerInput is called; Update does nothing before then.
    /// </summary>
    private InputDevice playerInput;
    private Rigidbody rb;

    public float speed = 200;

    private float horizontal = 0;
    private float vertical = 0;

    private Vector3 inputDirection;

    /// <summary>
    /// Radius of the shove's overlap sphere and multiplier on the push velocity; see Attack.
    /// </summary>
    private float attackRadius = 10;
    private float attackForce = 5;
    private bool canAttack = true;

    private bool canReload = false;
    

    private bool canRefuel = false;

    public Animator playerAnim;
    
    private SpriteRenderer playerSpriteRenderer;

    void Awake()
    {
        // The crosshair stays hidden until the player stands at a cannon.
        crosshair.SetActive(false);
        rb = GetComponent<Rigidbody>();

        playerSpriteRenderer = GetComponent<SpriteRenderer>();

        carbonIcon.SetActive(false);
        ballsIcon.SetActive(false);
    }

    /// <summary>
    /// Setting either flag refreshes both icons, so the HUD always matches the two flags.
    /// </summary>
    public bool CanReload
    {
        get => canReload;
        set
        {
            canReload = value;
            ActiveObjectCollectedIcon();
        }
    }

    public bool CanRefuel
    {
        get => canRefuel;
        set
        {
            canRefuel = value;
            ActiveObjectCollectedIcon();
        }
    }

    [SerializeField] private PlayerTeam team;
    [SerializeField] private Rigidbody rbCrosshair;
    [SerializeField] private GameObject crosshair;
    private float horizontalCrosshairInput;
    private float verticalCrosshairInput;
    private Vector3 inputDirectionCrosshair;
    /// <summary>
    /// While set, every Update step is skipped, from the death trigger until WaitToRespawn
    /// finishes.
    /// </summary>
    private bool isDeath;

    /// <summary>
    /// Set by another player's Attack. While it is set, Movement leaves the Rigidbody velocity
    /// alone so the knockback is not overwritten, and RestoreMove clears it after 0.2 seconds.
    /// </summary>
    public bool isPushed;

    public PlayerTeam Team
    {
        get => team;
        set => team = value;
    }

    public void SetPlayerInput(InputDevice device)
    {
        playerInput = device;
    }

    /// <summary>
    /// isNearToObject and nearObject are set together on trigger enter and cleared together on
    /// exit. The interaction methods read nearObject directly, which is why Update calls them only
    /// while isNearToObject is true.
    /// </summary>
    [Header("Collisions")] private bool isNearToObject;
    private GameObject nearObject;
    /// <summary>
    /// Non-null while a respawn is in progress; RespawnPlayer checks it to ignore further deaths
    /// until then.
    /// </summary>
    private FillerComponent respawnFiller;
    private GameObject respawnPos;

    public void SetSpawnPosition(GameObject spawn)
	{
		respawnPos = spawn;
    }

    private void Update()
    {
        if (isDeath)
        {
            return;
        }

        if (playerInput == null)
        {
            return;
        }

        Movement();
        Attack();
        
        // The crosshair is steered only next to a ShootableComponent whose weapon type is the
        // cannon.
        if (nearObject != null && nearObject.gameObject.GetComponent<ShootableComponent>() && nearObject.gameObject.GetComponent<ShootableComponent>().weaponType == WeaponType.cañon)
        {
            CrosshairMovement();
        }

        // The crosshair is hidden only once no object is near, so standing at a non-cannon object
        // leaves it as it was.
        if (nearObject == null)
        {
            crosshair.SetActive(false);
        }

        // Everything below needs a near object; which action takes effect depends on the button
        // and on which components that object has.
        if (!isNearToObject)
        {
            return;
        }

        Shoot();
        Repair();
        Refuel();
        Reload();
        SpawnBoxes();
    }

    private void Movement()
    {
        
        Debug.LogWarning("CAN RELOAD: " + canReload);
        Debug.LogWarning("CAN REFUEL: " + canRefuel);

        horizontal = playerInput.LeftStickX;
        vertical = playerInput.LeftStickY;

        // Normalizing keeps diagonal input from being faster, so even a slight tilt moves at full
        // speed; a centered stick gives a zero vector and stops the player.
        inputDirection = new Vector3(horizontal, 0, vertical).normalized;
        
        if (isPushed)
        {
            return;
        }

        // Velocity is scaled by deltaTime: speed 200 at 60 fps gives about 3.3 units per second.
        rb.velocity = speed * inputDirection * Time.deltaTime;
        
        playerAnim.SetBool("ChargingFuel", canRefuel);
        playerAnim.SetBool("ChargingBullet", canReload);
        
        playerAnim.SetFloat("SpeedX", rb.velocity.x);
        playerAnim.SetFloat("SpeedZ", rb.velocity.z);

        // Zero x velocity keeps the last facing, so the sprite does not snap back when the player
        // stops.
        if (rb.velocity.x < 0)
        {
            playerSpriteRenderer.flipX = true;
        }else if(rb.velocity.x > 0)
        {
            playerSpriteRenderer.flipX = false;
        }
        
    }

    private void ActiveObjectCollectedIcon()
    {
	    ballsIcon.SetActive(CanReload);
	    carbonIcon.SetActive(CanRefuel);
        
    }

    private void CrosshairMovement()
    {
        if (nearObject != null && nearObject.gameObject.GetComponent<ShootableComponent>().weaponType ==
            WeaponType.cañon)
        {
            crosshair.SetActive(true);
            horizontalCrosshairInput = playerInput.RightStickX;
            verticalCrosshairInput = playerInput.RightStickY;

            inputDirectionCrosshair = new Vector3(horizontalCrosshairInput, 0, verticalCrosshairInput).normalized;

            // Same scaling as Movement, applied from the right stick to the crosshair's own
            // Rigidbody.
            rbCrosshair.velocity = speed * inputDirectionCrosshair * Time.deltaTime;
        }
    }

    private void Repair()
    {
        // Runs every frame the button is held: a repairable of the player's own team is repaired
        // and an enemy one is damaged; releasing the button stops whichever it was.
        if (playerInput.Action1.IsPressed)
        {
            RepairableComponent repairableComponent = nearObject.GetComponent<RepairableComponent>();

            if (repairableComponent != null)
            {
                if (Team == repairableComponent.objectTeam)
                {
                    repairableComponent.Repair();
                    playerAnim.SetBool("Repair", true);
                }

                if (Team != repairableComponent.objectTeam)
                {
                    repairableComponent.Damage();
                }
            }
        }
        else if (playerInput.Action1.WasReleased)
        {
            RepairableComponent repairableComponent = nearObject.GetComponent<RepairableComponent>();

            if (repairableComponent != null)
            {
                if (Team == repairableComponent.objectTeam)
                {
                    repairableComponent.StopReparing();
                    playerAnim.SetBool("Repair", false);
                }

                if (Team != repairableComponent.objectTeam)
                {
                    repairableComponent.StopDamaging();
                }
            }
        }
    }
    
    private void SpawnBoxes()
    {
        // The implicit bool of an InControl control is its pressed state, so holding Action1 calls
        // SpawnCollectables every frame, and that method's five-second cooldown limits the spawns.
        // Action1 also drives Repair, so the effect depends on the near object's components.
        if (playerInput.Action1)
        {
	        CollectablesSpawn spawCollectables = nearObject.GetComponent<CollectablesSpawn>();

	        if (spawCollectables != null) {
		        spawCollectables.SpawnCollectables();
	        }
        }
    }


    private void Reload()
    {
        // A held trigger retries every frame. Carried ammo is spent only when ReloadWeapon reports
        // success, and with neither ammo nor a loaded weapon nothing happens.
        if (playerInput.LeftTrigger)
        {
            ShootableComponent shootableComponent = nearObject.GetComponent<ShootableComponent>();

            if (shootableComponent != null)
            {
                if (CanReload && !shootableComponent.IsLoaded)
                {
                    if (shootableComponent.ReloadWeapon())
                    {
                        CanReload = false;
                    }
                }
                else if (!CanReload && shootableComponent.IsLoaded)
                {
                    DebugController.LogMessage("NO BULLET TO RELOAD");
                }
                else if (CanReload && shootableComponent.IsLoaded)
                {
                    DebugController.LogMessage("WEAPON ALREADY LOADED");
                }
            }
        }
    }

    private void Refuel()
    {
        // WasPressed is true only on the frame of the press, so one press gives one refill
        // attempt.
        if (playerInput.LeftBumper.WasPressed)
        {
            RefilableComponent refilableComponent = nearObject.GetComponent<RefilableComponent>();

            if (refilableComponent != null) {
                if (canRefuel) {
                    // CanRefuel clears only when Refill returns true.
                    if (refilableComponent.Refill())
                    {
                        CanRefuel = false;
                    }
                } else {
                    Debug.LogWarning("NO FUEL TO RELOAD");
                }
            }
        }
    }

    private void Attack()
    {
        // Action2 shoves every other Player-tagged collider within attackRadius, then blocks
        // further attacks for three seconds.
        if (playerInput.Action2.WasPressed && canAttack)
        {
            canAttack = false;
            
            Debug.LogError("ataque");
            Collider[] collidersHit = Physics.OverlapSphere(transform.position, attackRadius);

            playerAnim.SetTrigger("Attack");

            foreach (Collider colliderHit in collidersHit)
            {
                if (colliderHit.CompareTag("Player") && colliderHit.gameObject != gameObject)
                {
                    Debug.LogWarning("Object hit: " + colliderHit.gameObject.name);

                    // The offset is not normalized, so the push grows with distance: a target 4
                    // units away is sent off at 4 × 5 = 20 units per second.
                    Vector3 directionForce = (colliderHit.gameObject.transform.position - gameObject.transform.position);

                    // isPushed stops the target's Movement from overwriting this velocity;
                    // RestoreControls gives control back after 0.2 seconds.
                    colliderHit.gameObject.GetComponent<PlayerManager>().isPushed = true;
                    colliderHit.gameObject.GetComponent<PlayerManager>().RestoreControls();

                    colliderHit.gameObject.GetComponent<Rigidbody>().velocity = Vector3.zero;
                    colliderHit.gameObject.GetComponent<Rigidbody>().velocity =  directionForce * attackForce;
                }
            }
            StartCoroutine(ResetAttackCooldownCR());
        }
    }
    
    IEnumerator ResetAttackCooldownCR()
    {
        yield return new WaitForSeconds(3);

        canAttack = true;
    }

    private void Shoot()
    {
        // Each frame the trigger is held makes a separate ShootWeapon call.
        if (playerInput.RightTrigger)
        {
            if (nearObject.GetComponent<ShootableComponent>() != null)
            {
                nearObject.GetComponent<ShootableComponent>().ShootWeapon();
            }
        }
    }

    private void RespawnPlayer()
    {
        AudioManager.Instance.Play(AudioManager.DIE);
        
        // A second death trigger during a respawn still plays the sound but starts no new filler
        // or coroutine.
        if (respawnFiller == null)
        {
            respawnFiller = FillersPool.Instance.GetObject().GetComponent<FillerComponent>();
            respawnFiller.Init(FillerType.Circle, respawnPos, FillerFunction.Respawn);
            
            StartCoroutine(WaitToRespawn());

        }


    }

    IEnumerator WaitToRespawn()
    {
        respawnFiller.SetValue(0);

        // Adding 0.05 per frame reaches 1 after about 20 frames, so the delay depends on frame
        // rate, about a third of a second at 60 fps.
        while (respawnFiller.GetValue() < 1)
        {
            respawnFiller.SetValue(respawnFiller.GetValue() + 0.05f);
            yield return null;
        }

        // The filler is reset and returned to the pool before respawnFiller is cleared, which lets
        // RespawnPlayer run again on the next death.
        respawnFiller.SetValue(0);

        FillersPool.Instance.ReleaseObject(respawnFiller.gameObject);
        respawnFiller = null;

        isDeath = false;
        // Carried ammo and fuel are lost on death.
        CanRefuel = false;
        CanReload = false;

        rb.velocity = Vector3.zero;

        // Setting scale 0.8 undoes the shrink from a DeathHole or Ball hit.
        transform.localScale = Vector3.one * 0.8f;
        transform.localPosition = respawnPos.transform.localPosition;
        
        // Fades the sprite back in after the fade-out on death.
        playerSpriteRenderer.DOFade(1, 0.3f);
    }


    public void RestoreControls()
    {
        StartCoroutine(RestoreMove());
    }

    IEnumerator RestoreMove()
    {
        yield return new WaitForSeconds(0.2f);

        isPushed = false;
    }


    public void OnTriggerEnter(Collider collision)
    {
        // Any trigger other than the three death tags becomes the near object, whatever components
        // it has.
        if (collision.tag != "DeathZone" && collision.tag != "DeathHole" && collision.tag != "Ball")
        {
            isNearToObject = true;
            SetNearObject(collision.gameObject);
        }
        else
        {
            // DeathHole and a cannonball shrink and fade the player; DeathZone knocks it back instead.
            if (collision.tag == "DeathHole" || collision.tag == "Ball")
            {
                isDeath = true;
                rb.velocity = Vector3.zero;
                transform.DOScale(0.4f, 0.2f);
                playerSpriteRenderer.DOFade(0, 0.2f);
                RespawnPlayer();
            }
            else {
                isDeath = true;
                rb.velocity = Vector3.zero;
                // Update returns early while isDeath is set, so nothing overrides this push until
                // the respawn resets the velocity.
                rb.AddForce(Vector3.back * 10000);
                RespawnPlayer();
            }
        }
    }

    public void OnTriggerExit(Collider other)
    {
        // Leaving any trigger clears the near object, even when the player is still inside another
        // one.
        isNearToObject = false;
        ReleaseNearObject();
    }

    GameObject SetNearObject(GameObject objectInTrigger)
    {
        // Before switching, a repair in progress on the old object is stopped so it does not
        // continue after the player moves on.
        if (nearObject != null)
        {
            if (nearObject.GetComponent<RepairableComponent>() != null)
            {
                nearObject.GetComponent<RepairableComponent>().StopReparing();
                nearObject = null;
            }
        }

        nearObject = objectInTrigger;

        return nearObject;
    }

    private GameObject ReleaseNearObject()
    {
        if (nearObject != null)
        {
            if (nearObject.GetComponent<RepairableComponent>() != null)
            {
                nearObject.GetComponent<RepairableComponent>().StopReparing();
                // Also resets the repair animation, which SetNearObject leaves as it is.
                playerAnim.SetBool("Repair", false);
            }
        }

        nearObject = null;
        return nearObject;
    }
}

/*
 * Controls one player. Input System callbacks store movement, aim and button state; Update turns
 * that state into animation, footsteps, tutorial prompts and the throw charge, and FixedUpdate
 * applies the impulses for walking, dodging and launching the held ball. Game state arrives
 * through GameManagerScript.stateChanged. Together with the ready flag it drives ContinueLock,
 * which freezes the callbacks and most of both update loops during the countdown, the end state
 * and after SetIsReadyForGame. A grabbed ball is tied to this player through BallScript and
 * ignored by its collider until ReleaseBall. A hit from an opposing team's ball raises the static
 * playerGotHit event and fades the player for playerGhost seconds.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.UI;

public class PlayerMovement : MonoBehaviour
{
	private Vector2 movement = Vector2.zero;

	private float runSpeed = 35.0f;
	private float walkSpeed = 18.5f;

	/// <summary>
	/// Seconds PlayerIsHit keeps the player half transparent; OnCollisionEnter ignores further hits
	/// for that long because isHit stays true.
	/// </summary>
	private float playerGhost = 2.0f;

	/// <summary>
	/// Throw impulse currently applied; OnThrow resets it to level 1, and Update raises it to level
	/// 2 after 1 s of aiming and to level 3 after 2.5 s.
	/// </summary>
	[SerializeField] private float ballForce = 200.0f;
	float ballForceLevel1 = 100.0f;
	float ballForceLevel2 = 175.0f;
	float ballForceLevel3 = 250.0f;

	[SerializeField] private float dodgeForce = 800.0f;
	private float dodgeCooldown = 1.0f;

	/// <summary>
	/// Stamina runs from 0 to dodgeStaminaMax; a dodge costs 50 and UpdateStaminaBar adds 1 per
	/// tick of at least 0.05 s, so two dodges empty a full bar and refilling 50 points takes at
	/// least 2.5 s.
	/// </summary>
	[SerializeField] private int dodgeStamina = 100;
	private int dodgeStaminaMax = 100;
	private int dodgeStaminaCost = 50;
	private int dodgeStaminaRecharge = 1;
	private float dodgeRechargeTickrate = 0.05f;

	private Vector2 aimRawDir;

	private Vector3 defaultPosition;
	private float defaultRotation;
	/// <summary>
	/// Target yaw computed by OnAim and applied by Update only while aiming.
	/// </summary>
	private float newRotation;

	[SerializeField] private ETeam myTeam;

	[SerializeField] private float speed;

	private float aimingStart;

	[SerializeField] private GameObject laserPointer;
	private Vector3 laserHitPos;

	/// <summary>
	/// The event is static, so a single subscriber hears hits on every player, told apart by the
	/// team argument.
	/// </summary>
	public delegate void delegatePlayerGotHit(ETeam team);
	public static event delegatePlayerGotHit playerGotHit;

	private float dodgeNextTime;
	private float dodgeLastRecharge;

	[SerializeField] private Image staminaBar;

	[SerializeField] private Rigidbody rb;

	[SerializeField] private Collider pickupZone;
	[SerializeField] private Transform grabPosition;

	[SerializeField] private Camera cam;

	[SerializeField] private Renderer playerMesh;
	[SerializeField] private Color skinColor;
	[SerializeField] private Color clothMainColor;
	[SerializeField] private Color clothDetailsColor;
	[SerializeField] private Color headbandColor;

	private AudioSource audioSource;
	[SerializeField] private AudioClip ballHitPlayer;
	[SerializeField] private AudioClip playerScream;
	[SerializeField] private AudioClip playerThrowBall;
	[SerializeField] private AudioClip playerDodge;
	[SerializeField] private AudioSource footstepAudioSource;

	[SerializeField] private Animator animator;
	[SerializeField] RuntimeAnimatorController[] animators;

	[SerializeField] GameObject tutorialSprites;
	[SerializeField] private List<GameObject> tutGameObjects;
	private float timeLastMoved;
	/// <summary>
	/// Remaining show counts per tutorial sprite, indexed by ETutSprites like tutGameObjects.
	/// </summary>
	private int[] tutSpritesShown;

	private GameObject heldBall;
	private bool holdingBall = false;
	private bool isAiming = false;
	private bool hasThrown = false;
	private bool isDodging = false;
	private bool isMoving = false;
	private bool isHit = false;
	/// <summary>
	/// Set when this player's ball lands in its ReadyTargetScript; ContinueLock then freezes the
	/// player until a switch to GameState clears it.
	/// </summary>
	private bool isReadyForGame;

	/// <summary>
	/// One property block is reused for every submaterial, so colors change per renderer without
	/// editing the shared material.
	/// </summary>
	private MaterialPropertyBlock _propMaterial;

	private EStates currentState;

	private void OnEnable()
	{
		GameManagerScript.stateChanged += StateChange;
	}

	private void OnDisable()
	{
		GameManagerScript.stateChanged -= StateChange;
	}

	private void Awake()
	{
		audioSource = GetComponent<AudioSource>();
		_propMaterial = new MaterialPropertyBlock();

		// Starting counts per ETutSprites index; SetTutorialShow decrements one each time it makes
		// that sprite visible.
		tutSpritesShown = new int[] { 5, 15, 5, 15, 15 };
	}

	private void Start()
	{
		laserPointer.GetComponent<LineRenderer>().startWidth = 0.01f;
		laserPointer.GetComponent<LineRenderer>().endWidth = 0.01f;
		laserPointer.GetComponent<LineRenderer>().enabled = false;

		// Starts at run speed; OnThrow swaps to walkSpeed while aiming and back on release.
		speed = runSpeed;

		//Player starting position and rotation (direction)
		defaultPosition = transform.position;
		// Only the yaw is kept; throwing, aiming offsets and the tutorial counter-rotation are all
		// measured from it.
		defaultRotation = transform.rotation.eulerAngles.y;
		newRotation = defaultRotation;

		dodgeLastRecharge = Time.time;

		// Must run before any SetTutorialShow call, since it fills tutGameObjects from the sprite
		// children those calls index into.
		SetTutorialSpriteTeam();
		SetTutorialShow(ETutSprites.LeftStick, true);
		UpdatePlayerMeshColors();
	}

	private void Update()
	{
		// In the end scene nothing runs, not even stamina regeneration.
		if (UnityEngine.SceneManagement.SceneManager.GetActiveScene().name == "EndScene")
			return;

		UpdateStaminaBar();

		// Stamina keeps recharging while locked; everything below is frozen.
		if (ContinueLock())
			return;

		UpdateTutorialShow();

		// The aim line shows while a throw is charged.
		laserPointer.GetComponent<LineRenderer>().enabled = isAiming;

		//When aiming, the player should rotate towards the aim direction
		if (isAiming)
		{
			// animators[0] drives normal movement and animators[1] the aiming pose.
			animator.runtimeAnimatorController = animators[1];
			// Rotation follows the aim only here; FixedUpdate snaps it back to defaultRotation
			// when the ball is thrown.
			transform.rotation = Quaternion.Euler(0, newRotation, 0);
		}
		else
		{
			animator.runtimeAnimatorController = animators[0];
		}

		//Update player animation
		if (movement != Vector2.zero)
		{
			isMoving = true;
			SetTutorialShow(ETutSprites.LeftStick, false);
			// UpdateTutorialShow compares against this to bring the left stick prompt back after 5
			// s without movement.
			timeLastMoved = Time.time;

			if (!footstepAudioSource.isPlaying)
				footstepAudioSource.Play();

		}
		else
		{
			isMoving = false;
			footstepAudioSource.Stop();
		}

		animator.SetBool("isMoving", isMoving);
		animator.SetFloat("x-axis", movement.x);
		animator.SetFloat("y-axis", movement.y);

		//Replacing the ball in front of player and making line renderer
		if (holdingBall)
		{
			// While held, the ball is pinned to grabPosition every frame and faces where the
			// player faces, which is also the raycast direction for the laser.
			heldBall.transform.position = grabPosition.position;
			heldBall.transform.forward = transform.forward;

			if (isAiming)
			{
				laserPointer.GetComponent<LineRenderer>().SetPosition(0, laserPointer.transform.position);
				laserPointer.GetComponent<LineRenderer>().SetPosition(1, laserHitPos);

				float aimingTime = Time.time - aimingStart;
				// Example: after 0.5 s of aiming the force stays at 100, at 1.2 s it becomes 175,
				// and at 3 s it becomes 250.
				if (aimingTime >= 1.0f && aimingTime <= 2.5f)
				{
					// Returning once the level is already set keeps the text, ball state and log
					// from repeating each frame; nothing else in Update follows, so the early exit
					// skips no other work.
					if (ballForce == ballForceLevel2)
						return;

					tutGameObjects[(int)ETutSprites.RightTrigger].GetComponentInChildren<TextMesh>().text = "RELEASE";

					ballForce = ballForceLevel2;
					heldBall.GetComponent<BallScript>().SetLevelState(1);
					Debug.Log("BallForceLevel2");
				}
				else if (aimingTime > 2.5f)
				{
					if (ballForce == ballForceLevel3)
						return;

					ballForce = ballForceLevel3;
					// Flames start only at level 3; OnGrab stops them when a ball is picked up.
					heldBall.GetComponent<BallScript>().GetFlames().GetComponent<ParticleSystem>().Play();
					heldBall.GetComponent<BallScript>().SetLevelState(2);
					Debug.Log("BallForceLevel3");
				}
			}
		}


	}

	private void FixedUpdate()
	{
		if (ContinueLock())
			return;

		//Updating the laser line renderer
		if (holdingBall && isAiming)
		{
			// Mask of all layers except layer 7.
			int layerMask = 1 << 7;
			layerMask = ~layerMask;

			// If the ray hits nothing, laserHitPos keeps its previous point.
			if (Physics.Raycast(heldBall.transform.position, heldBall.transform.forward, out RaycastHit hit, Mathf.Infinity, layerMask))
			{
				laserHitPos = hit.point;
			}
		}

		//Adding force according to throwing force
		if (hasThrown)
		{
			// Cleared first so the throw is applied in exactly one physics step.
			hasThrown = false;

			heldBall.GetComponent<Rigidbody>().useGravity = true;

			// The impulse is ballForce times the fixed step; with a 0.02 s step, a level 3 throw
			// gives 250 × 0.02 = 5.
			heldBall.GetComponent<Rigidbody>().AddForce(transform.forward * ballForce * Time.fixedDeltaTime, ForceMode.Impulse);
			transform.rotation = Quaternion.Euler(0, defaultRotation, 0);

			// ReleaseBall restores the ball-player collision and clears ownership after a 0.05 s
			// delay, once the ball has started moving.
			StartCoroutine(ReleaseBall());
		}

		//Moving with dodge force to dodge, else normal speed
		if (isDodging)
		{
			// Only right.x and forward.z scale the input, so at yaw 0 the stick maps straight to
			// world axes, at yaw 180 it is mirrored, and a 30° aiming turn scales it by cos 30° ≈
			// 0.87.
			rb.AddForce(new Vector3(movement.x * transform.right.x, 0, movement.y * transform.forward.z) * dodgeForce * Time.fixedDeltaTime, ForceMode.Impulse);

			animator.SetTrigger("dodge");
			// OnDodge required at least dodgeStaminaCost before setting isDodging, so stamina does
			// not drop below zero here.
			dodgeStamina -= dodgeStaminaCost;

			isDodging = false;
		}
		else
		{
			// Normal movement uses speed: 35 when running and 18.5 while aiming.
			rb.AddForce(new Vector3(movement.x * transform.right.x, 0, movement.y * transform.forward.z) * speed * Time.fixedDeltaTime, ForceMode.Impulse);
		}
	}

	/// <summary>
	/// Change state event handling
	/// </summary>
	private void StateChange(EStates s)
	{
		// Stored for ContinueLock, OnCollisionEnter and OnDodge, which all check it.
		currentState = s;

		//showing tutorial for loading the ball
		if (s == EStates.GameState)
		{
			// Entering GameState clears the ready lock set by SetIsReadyForGame.
			isReadyForGame = false;
			SetTutorialShow(ETutSprites.LeftBumper, true);
		}
		if (s == EStates.EndState)
		{
			// Movement is zeroed here because the input callbacks stop updating it once
			// ContinueLock returns true.
			movement = Vector2.zero;

			animator.SetBool("isMoving", false);
			animator.SetFloat("x-axis", movement.x);
			animator.SetFloat("y-axis", movement.y);

			footstepAudioSource.Stop();

			SetAllTutorialShow(false);
		}
	}

	/// <summary>
	/// Locks movement
	/// </summary>
	private bool ContinueLock()
	{
		// A true result makes the input callbacks, Update after the stamina bar, and FixedUpdate
		// all return early.
		if (currentState == EStates.GameCountdownState)
			return true;

		if (currentState == EStates.EndState)
			return true;

		if (isReadyForGame)
			return true;

		return false;
	}

	/// <summary>
	/// Makes the player translucent for a while after getting hit
	/// </summary>
	private IEnumerator PlayerIsHit()
	{
		// Alpha is halved and then doubled back, e.g. 1.0 → 0.5 → 1.0; hits are ignored while
		// isHit is true, so the halving never stacks.
		clothMainColor.a /= 2.0f;
		clothDetailsColor.a /= 2.0f;
		skinColor.a /= 2.0f;
		headbandColor.a /= 2.0f;

		UpdatePlayerMeshColors();

		yield return new WaitForSeconds(playerGhost);

		clothMainColor.a *= 2.0f;
		clothDetailsColor.a *= 2.0f;
		skinColor.a *= 2.0f;
		headbandColor.a *= 2.0f;

		UpdatePlayerMeshColors();

		isHit = false;
	}

	/// <summary>
	/// Throws ball
	/// </summary>
	private IEnumerator ReleaseBall()
	{
		yield return new WaitForSeconds(0.05f);

		Physics.IgnoreCollision(heldBall.GetComponent<Collider>(), GetComponent<Collider>(), false);
		// Clearing the holder lets OnGrab pick this ball up again, since it only takes balls with
		// no holder.
		heldBall.GetComponent<BallScript>().SetPlayerHolding(null);

		holdingBall = false;
		heldBall = null;
	}

	/// <summary>
	/// Grab ball animation
	/// </summary>
	private IEnumerator GrabBall(float duration)
	{
		// Moves the ball from where it lay to grabPosition over duration seconds, e.g. about six
		// frames for 0.1 s at 60 fps; holdingBall is set only at the end, so throw and drop input
		// wait until the ball arrives.
		float time = 0;
		Vector3 startPosition = heldBall.transform.position;
		while (time < duration)
		{
			heldBall.transform.position = Vector3.Lerp(startPosition, grabPosition.position, time / duration);

			time += Time.deltaTime;
			yield return null;
		}

		holdingBall = true;
	}

	/// <summary>
	/// Sets team for tutorial sprites
	/// Makes good sorting
	/// </summary>
	private void SetTutorialSpriteTeam()
	{
		// Team1 and Team2 map to layers of the same name; the root and two levels of children are
		// set so every sprite takes the team layer.
		string team = "";
		if (myTeam == ETeam.Team1)
		{
			tutorialSprites.layer = LayerMask.NameToLayer("Team1");
			team = "Team1";
		}
		else if (myTeam == ETeam.Team2)
		{
			tutorialSprites.layer = LayerMask.NameToLayer("Team2");
			team = "Team2";
		}

		foreach (Transform t in tutorialSprites.transform)
		{
			t.gameObject.layer = LayerMask.NameToLayer(team);
			// Children are appended in hierarchy order, so their order must match the ETutSprites
			// values for the index lookups to reach the right sprite.
			tutGameObjects.Add(t.gameObject);

			foreach (Transform i in t)
				i.gameObject.layer = LayerMask.NameToLayer(team);
		}
	}

	/// <summary>
	/// Shows tutorial sprite a limited number of times (5-15)
	/// </summary>
	private void SetTutorialShow(ETutSprites tut, bool b)
	{
		// Showing needs a remaining count and a currently hidden sprite, so a sprite that is
		// already visible costs nothing; hiding is always done. Example: the left stick prompt
		// starts at 5, shows at Start leaving 4, and after five showings never reappears.
		if (tutSpritesShown[(int)tut] > 0 & b == true && tutGameObjects[(int)tut].activeSelf == false)
		{
			tutGameObjects[(int)tut].SetActive(b);
			tutSpritesShown[(int)tut]--;
		}
		else if (b == false)
		{
			tutGameObjects[(int)tut].SetActive(false);
		}
	}

	/// <summary>
	/// Turns all sprites off, but keeps counter
	/// </summary>
	private void SetAllTutorialShow(bool b)
	{
		// Counters in tutSpritesShown are left untouched.
		foreach (var x in tutGameObjects)
		{
			x.SetActive(b);
		}
	}

	/// <summary>
	/// Changes tutorial sprites to always be on top
	/// </summary>
	private void UpdateTutorialShow()
	{
		// Cancels the player's turn from its start yaw, e.g. a player turned 20° gives the sprites
		// a local yaw of −20°, so they keep facing the same way.
		tutorialSprites.transform.localRotation = Quaternion.Euler(tutorialSprites.transform.localRotation.eulerAngles.x, -1 * (transform.rotation.eulerAngles.y - defaultRotation), tutorialSprites.transform.localRotation.eulerAngles.z);

		if (Time.time - 5.0f > timeLastMoved)
			SetTutorialShow(ETutSprites.LeftStick, true);

		// The right bumper prompt shows when a ball is in reach, none is held and the player is
		// not recovering from a hit.
		if (pickupZone.gameObject.GetComponent<PickupzoneScript>().GetBallsInZone().Count > 0 && holdingBall == false && isHit == false)
			SetTutorialShow(ETutSprites.RightBumper, true);
		else
			SetTutorialShow(ETutSprites.RightBumper, false);

		if (holdingBall)
		{
			SetTutorialShow(ETutSprites.RightTrigger, true);
			if (isAiming)
				SetTutorialShow(ETutSprites.RightStick, true);
			else
				SetTutorialShow(ETutSprites.RightStick, false);
		}
		else
		{
			SetTutorialShow(ETutSprites.RightTrigger, false);
			SetTutorialShow(ETutSprites.RightStick, false);
		}
	}

	/// <summary>
	/// Update player mesh colors
	/// </summary>
	private void UpdatePlayerMeshColors()
	{
		//Body
		playerMesh.GetPropertyBlock(_propMaterial, 0);
		// Submaterial slots 0, 1, 2 and 6 get their colors; each slot's block is read first so its
		// other properties are kept.
		_propMaterial.SetVector("_BaseColor", clothMainColor);
		playerMesh.SetPropertyBlock(_propMaterial, 0);

		//Skin
		playerMesh.GetPropertyBlock(_propMaterial, 1);
		_propMaterial.SetVector("_BaseColor", skinColor);
		playerMesh.SetPropertyBlock(_propMaterial, 1);

		//Details
		playerMesh.GetPropertyBlock(_propMaterial, 2);
		_propMaterial.SetVector("_BaseColor", clothDetailsColor);
		playerMesh.SetPropertyBlock(_propMaterial, 2);

		//Headband
		playerMesh.GetPropertyBlock(_propMaterial, 6);
		_propMaterial.SetVector("_BaseColor", headbandColor);
		playerMesh.SetPropertyBlock(_propMaterial, 6);
	}

	/// <summary>
	/// Updates the stamina bar
	/// </summary>
	private void UpdateStaminaBar()
	{
		// Adds at most one point per frame and per 0.05 s, capped at dodgeStaminaMax.
		if (dodgeStamina < dodgeStaminaMax && Time.time > dodgeLastRecharge + dodgeRechargeTickrate)
		{
			dodgeStamina += dodgeStaminaRecharge;

			if (dodgeStamina > dodgeStaminaMax)
				dodgeStamina = dodgeStaminaMax;

			dodgeLastRecharge = Time.time;
		}

		// Example: 50 of 100 stamina fills half the bar.
		staminaBar.fillAmount = (float)dodgeStamina / dodgeStaminaMax;
	}

	/// <summary>
	/// Player is hit or not
	/// </summary>
	private void PlayerGotHit()
	{
		Debug.Log(myTeam.ToString() + " got hit!");
		audioSource.PlayOneShot(playerScream);
		isHit = true;
		StartCoroutine(PlayerIsHit());

		// Reports this player's own team as the one that was hit.
		playerGotHit(myTeam);
	}

	/// <summary>
	/// Checks if player is holding ball
	/// </summary>
	public bool IsPlayerHoldingBall()
	{
		if (heldBall != null)
			return true;
		else
			return false;
	}

	/// <summary>
	/// Sets the player ready for the game and moves it back to its starting position
	/// </summary>
	public void SetIsReadyForGame()
	{
		// Freezes the player via ContinueLock and puts it back at its start position with
		// movement, animation and footsteps stopped.
		isReadyForGame = true;

		transform.position = defaultPosition;
		movement = Vector2.zero;

		animator.SetBool("isMoving", false);
		animator.SetFloat("x-axis", movement.x);
		animator.SetFloat("y-axis", movement.y);

		footstepAudioSource.Stop();

		SetAllTutorialShow(false);
	}

	/// <summary>
	/// Gets state of ready for game
	/// </summary>
	public bool GetIsReadyForGame()
	{
		return isReadyForGame;
	}

	/// <summary>
	/// Gets player animator
	/// </summary>
	public Animator GetPlayerAnimator()
	{
		return animator;
	}

	/// <summary>
	/// Collision with ball
	/// </summary>
	private void OnCollisionEnter(Collision coll)
	{
		// The hit sound plays for any opposing ball, but a hit only counts during GameState and
		// outside the ghost period; balls with NoTeam and this team's own balls are ignored.
		if (coll.collider.gameObject.tag == "Ball")
		{
			if (coll.collider.gameObject.GetComponent<BallScript>().GetWhoThrew() != ETeam.NoTeam)
			{
				if (coll.collider.gameObject.GetComponent<BallScript>().GetWhoThrew() != this.myTeam)
				{
					audioSource.PlayOneShot(ballHitPlayer);
					if (isHit == false)
					{
						if (currentState == EStates.GameState)
							PlayerGotHit();
					}
				}
			}
		}
	}

	/// <summary>
	/// Move with keys
	/// Left stick
	/// W,A,S,D
	/// </summary>
	public void OnMove(InputAction.CallbackContext context)
	{
		if (ContinueLock())
			return;

		// Normalised so diagonals are no faster, e.g. (1, 1) becomes about (0.71, 0.71).
		movement = context.ReadValue<Vector2>().normalized;
	}

	/// <summary>
	/// Aim with keys
	/// Right stick
	/// J,L,I,K
	/// </summary>
	public void OnAim(InputAction.CallbackContext context)
	{
		if (ContinueLock())
			return;

		aimRawDir = context.ReadValue<Vector2>();
		// The stick's angle from forward is divided by 3, e.g. a stick pushed fully right gives
		// 90° and a turn of 30° from defaultRotation, while straight back gives at most 60°.
		newRotation = defaultRotation + Vector3.SignedAngle(Vector3.forward, new Vector3(aimRawDir.x, 0, aimRawDir.y), transform.up) / 3;
	}

	/// <summary>
	/// Grab ball
	/// Left mouse button / Left bumper on controller
	/// </summary>
	public void OnGrab(InputAction.CallbackContext context)
	{
		if (ContinueLock())
			return;

		var ballsInRange = pickupZone.gameObject.GetComponent<PickupzoneScript>().GetBallsInZone();
		// Only the press phase acts: without a ball it grabs, and with a ball while not aiming it
		// drops.
		if (context.started && holdingBall == false)
		{
			if (ballsInRange.Count > 0)
			{
				// Only the first ball in the zone is tried; if another player holds it, nothing is
				// grabbed.
				if (ballsInRange[0].GetComponent<BallScript>().GetPlayerHolding() == null)
				{
					heldBall = ballsInRange[0];
					heldBall.GetComponent<BallScript>().GetFlames().GetComponent<ParticleSystem>().Stop();

					heldBall.GetComponent<Rigidbody>().velocity = Vector3.zero;
					heldBall.GetComponent<Rigidbody>().angularVelocity = Vector3.zero;
					heldBall.GetComponent<Rigidbody>().useGravity = false;

					// The player's collider ignores the ball while it is held, so it can sit at
					// grabPosition without pushing the player.
					Physics.IgnoreCollision(heldBall.GetComponent<Collider>(), GetComponent<Collider>(), true);
					heldBall.GetComponent<BallScript>().SetPlayerHolding(gameObject);
					// Claiming the ball for this team on pickup is what ReadyTargetScript and
					// OnCollisionEnter later compare against.
					heldBall.GetComponent<BallScript>().SetWhoThrew(myTeam);

					StartCoroutine(GrabBall(0.1f));
				}

			}
		}
		else if (context.started && holdingBall == true && isAiming == false)
		{
			// A drop adds no force: gravity comes back and the ball falls from grabPosition.
			holdingBall = false;
			heldBall.GetComponent<Rigidbody>().useGravity = true;
			StartCoroutine(ReleaseBall());
		}
	}

	/// <summary>
	/// Aim and throw ball
	/// Right mouse button / Right trigger on controller
	/// </summary>
	public void OnThrow(InputAction.CallbackContext context)
	{
		if (ContinueLock())
			return;

		if (holdingBall)
		{
			// Pressing starts the charge; releasing sets hasThrown for FixedUpdate to launch the
			// ball at whatever level was reached.
			if (context.started)
			{
				Debug.Log("Throw started!");
				isAiming = true;
				aimingStart = Time.time;

				ballForce = ballForceLevel1;

				//Speed down
				speed = walkSpeed;
			}
			else if (context.canceled)
			{
				// Puts the prompt text back after Update changed it to "RELEASE" at level 2.
				tutGameObjects[(int)ETutSprites.RightTrigger].GetComponentInChildren<TextMesh>().text = "HOLD";

				isAiming = false;
				hasThrown = true;
				holdingBall = false;

				//Speed up
				speed = runSpeed;

				//Sound for the player
				audioSource.PlayOneShot(playerThrowBall);
			}
		}
	}

	/// <summary>
	/// Dodge
	/// Space bar / Left trigger on controller
	/// </summary>
	public void OnDodge(InputAction.CallbackContext context)
	{
		if (ContinueLock())
			return;

		// A dodge needs a fresh press, no dodge pending, 50 stamina, the 1 s cooldown elapsed,
		// some movement input and GameState; the impulse itself is applied in FixedUpdate.
		if (context.started && isDodging == false && dodgeStamina >= dodgeStaminaCost && Time.time > dodgeNextTime && movement != Vector2.zero && currentState == EStates.GameState)
		{
			dodgeNextTime = Time.time + dodgeCooldown;
			isDodging = true;
			SetTutorialShow(ETutSprites.LeftBumper, false);
			audioSource.PlayOneShot(playerDodge);
		}
	}
}

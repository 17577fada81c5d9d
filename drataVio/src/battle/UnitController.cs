/*
 * Drives one battle unit's visuals: movement over a NavMeshAgent, smooth turning, shooting loops,
 * hit reactions, death and an info panel kept facing the camera. SetData attaches a UnitModel, and
 * when its amount reaches zero the unit switches into its dead state. Movement, rotation and shot
 * waits are all promises on a private PromiseTimer that advances only in Update, so they pause
 * while the component is disabled. RunToPosition and ProcessDestinationReached share the pending
 * running promise and the running and entering flags. ShootAt and EndShootAnimation share a loop
 * counter and a pending shooting promise. Static units skip the agent and are moved by setting
 * their transform.
 */
using System;
using System.Linq;
using drataVio.core;
using drataVio.models;
using drataVio.models.profiles;
using RSG;
using scene;
using UnityEngine;
using UnityEngine.AI;

namespace battle
{
	public class UnitController : MonoBehaviour
	{
		/// <summary>
		/// Speed multiplier for the last stretch of a run, keyed by how far into that stretch the
		/// unit is: 0 (start of the stretch) gives full speed, 0.9 gives a third, and 1 (arrival)
		/// gives zero.
		/// </summary>
		private static readonly AnimationCurve STOPPING_SPEEDS = new AnimationCurve
		{
			keys = new[] {new Keyframe(0F, 1F), new Keyframe(0.9F, 0.33F, -2, -2), new Keyframe(1F, 0, -5.65f, -5.65f)},
		};

		private static readonly int ANIMATOR_SPEED = Animator.StringToHash("Speed");
		private static readonly int ANIMATOR_DEAD = Animator.StringToHash("IsDeath");
		private static readonly int ANIMATOR_SHOOTING = Animator.StringToHash("IsShooting");
		private static readonly int ANIMATOR_VICTORY = Animator.StringToHash("Victory");
		private static readonly int ANIMATOR_SHOOT_HIT_BALANCE = Animator.StringToHash("ShootHitBalance");

		private static readonly float ROTATION_SPEED = 0.6F;
		/// <summary>
		/// Length of the final stretch, beyond the agent's stopping distance, over which
		/// STOPPING_SPEEDS slows the unit down.
		/// </summary>
		private static readonly float STOP_RUNNING_DISTANCE = 0.35f;

		private static readonly float STOPPED = 0f;

		/// <summary>
		/// Entering units use these larger animator and agent speeds until their first arrival
		/// clears the entering flag.
		/// </summary>
		private static readonly float ENTERING_SPEED = 0.85f;
		private static readonly float ENTERING_AGENT_SPEED = 0.65f;

		private static readonly float RUNNING_SPEED = 0.75f;
		private static readonly float RUNNING_AGENT_SPEED = 0.62f;

		private static readonly float SHOOT = 0f;
		/// <summary>
		/// Values for the ShootHitBalance animator parameter: SHOOT resets it, and GetHit picks
		/// values at or below HIT.
		/// </summary>
		private static readonly float HIT = 0.93f;

		private static readonly int backgroundID = Shader.PropertyToID("_background");
		private static readonly int middleID = Shader.PropertyToID("_middle");
		private static readonly int foregroundID = Shader.PropertyToID("_foreground");
		private readonly PromiseTimer _promiseTimer = new PromiseTimer();
		public GameObject uiContainer;
		public Animator animator;
		public UnitAnimator unitAnim;
		public NavMeshAgent navMeshAgent;
		public SkinnedMeshRenderer meshRenderer;
		public bool isStatic = false;
		private Camera _camera;
		private UnitController _lastTarget;
		private UnitUiController _ui;
		private Promise _pendingRunningPromise;
		private Promise _pendingShootingPromise;
		private IPromise _rotationTimerPromise;
		private float _shotDuration;
		/// <summary>
		/// Clip loops still to play before the current volley's pending shooting promise resolves;
		/// EndShootAnimation counts it down.
		/// </summary>
		private int _shotAnimationLoops;
		private System.Random _random;

		public PositionController position { get; private set; }

		public UnitModel model { get; private set; }

		/// <summary>
		/// this unit is entering the battle and is displayed with increased speed
		/// </summary>
		public bool entering { get; private set; }

		public bool running { get; private set; }

		/// <summary>
		/// this unit is dead there is no need for moving anything
		/// </summary>
		public bool dead { get; private set; }

		/// <summary>
		/// Seeds both the hit-reaction random generator and the unit animator with the user id, so
		/// the same user sees the same reaction sequence, and marks the unit as entering. The
		/// AmountChanged handler acts only on a drop to exactly zero: it marks the unit dead, stops
		/// running, plays the death overlay and animation, hides the info panel and disables the
		/// agent.
		/// </summary>
		public void SetData(UnitModel model)
		{
			this.model = model;
			_random = new System.Random(Models.user.userID);
			unitAnim.Seed(Models.user.userID);
			entering = true;
			model.AmountChanged += (sender, e) =>
			{
				if (e.newAmount == 0)
				{
					dead = true;
					running = false;
					ShowDeathOverlay();
					animator.SetBool(ANIMATOR_DEAD, true);
					uiContainer.GetComponentInChildren<UnitUiController>().HideAllInfo();
					if (navMeshAgent) {
						// disable navmesh agent for dead units so that their corpses can't be pushed around
						navMeshAgent.enabled = false;
					}
				}
			};
		}

		/// <summary>
		/// Records the new position and snaps there without animation; the Vector3 overload decides
		/// how static units move.
		/// </summary>
		public void WarpToPosition(PositionController newPosition)
		{
			this.position = newPosition;
			WarpToPosition(position.transform.position);
		}

		/// <summary>
		/// Static units are placed by setting the transform directly; others go through
		/// NavMeshAgent.Warp, which moves the agent together with the object.
		/// </summary>
		public void WarpToPosition(Vector3 pos)
		{
			if (isStatic)
			{
				transform.position = pos;
			}
			else
			{
				navMeshAgent.Warp(pos);
			}
		}

		/// <summary>
		/// The first time a unit gets a position it snaps to face it; later calls turn smoothly.
		/// Static units only record the position and resolve at once.
		/// </summary>
		public IPromise RunToPosition(PositionController newPosition)
		{
			// face unit towards new position immediately
			if (this.position == null) {
				FaceTo(newPosition.transform);
			}
			this.position = newPosition;
			if (isStatic)
			{
				return Promise.Resolved();
			}
			TurnTo(position.transform);
			return RunToPosition(position.transform.position);
		}

		/// <summary>
		/// Starts a run and returns a promise for its end. A run still in progress has its pending
		/// promise rejected with PromiseCancelledException before the new run starts. A target
		/// already within the agent's stopping distance resolves immediately, without touching the
		/// agent.
		/// </summary>
		public IPromise RunToPosition(Vector3 pos)
		{
			if (_pendingRunningPromise != null)
			{
				var tempPromise = _pendingRunningPromise;
				_pendingRunningPromise = null;
				tempPromise.Reject(new PromiseCancelledException());
			}

			var actualDistance = Vector3.Distance(pos, transform.position);
			var stopThreshold = navMeshAgent.stoppingDistance;
			if (actualDistance <= stopThreshold)
			{
				return Promise.Resolved();
			}

			_pendingRunningPromise = new Promise();
			navMeshAgent.enabled = true;
			navMeshAgent.SetDestination(pos);
			// Waits up to 2 seconds for the agent to compute a path. If none arrives, the unit is
			// stopped and warped straight to the target instead of running.
			return Promise.Race(_promiseTimer.WaitFor(2f), _promiseTimer.WaitUntil(a => navMeshAgent.hasPath))
					.Then(() =>
					{
						if (!navMeshAgent.hasPath)
						{
							ProcessDestinationReached();
							navMeshAgent.Warp(pos);
							return Promise.Resolved();
						}

						// Phase one: run at constant speed until the unit is near the destination.
						running = true;
						animator.SetFloat(ANIMATOR_SPEED, entering ? ENTERING_SPEED : RUNNING_SPEED);
						navMeshAgent.speed = entering ? ENTERING_AGENT_SPEED : RUNNING_AGENT_SPEED;

						var sqrSlowDownDistance = Mathf.Sqrt(navMeshAgent.stoppingDistance + STOP_RUNNING_DISTANCE);
						return _promiseTimer.WaitUntil(
								a =>
								{
									if (!navMeshAgent.enabled)
									{
										// no longer running (killed etc)
										return true;
									}

									UpdateUiRotation();
									return (transform.position - navMeshAgent.destination).sqrMagnitude < sqrSlowDownDistance;
								})
								.Then(
										_promiseTimer.WaitUntilFunc(
												a =>
												{
													if (!navMeshAgent.enabled)
													{
														// no longer running (killed etc)
														return true;
													}

													UpdateUiRotation();
													// Phase two: the remaining distance beyond the
													// stopping distance drives the curve. With
													// STOP_RUNNING_DISTANCE at 0.35, a remaining 0.35
													// evaluates at 0 (full speed), 0.035 at 0.9 (a third
													// of full speed), and 0 at 1 (stopped), which also
													// ends the wait.
													var remainingDistance = Vector3.Distance(transform.position, navMeshAgent.destination) - navMeshAgent.stoppingDistance;
													var slowDownCloseToTheEnd = STOPPING_SPEEDS.Evaluate(1f - (remainingDistance / STOP_RUNNING_DISTANCE));

													animator.SetFloat(ANIMATOR_SPEED, slowDownCloseToTheEnd * (entering ? ENTERING_SPEED : RUNNING_SPEED));
													navMeshAgent.speed = slowDownCloseToTheEnd * (entering ? ENTERING_AGENT_SPEED : RUNNING_AGENT_SPEED);

													return remainingDistance <= 0;
												}))
								.Then(ProcessDestinationReached);
					});
		}

		/// <summary>
		/// Ends a run. It clears the entering and running flags, zeroes animator and agent speed,
		/// drops the path and disables the agent. It then turns toward the last shot target and
		/// resolves the pending running promise. If the agent is already disabled, as after death,
		/// it does nothing.
		/// </summary>
		private IPromise ProcessDestinationReached()
		{
			if (!navMeshAgent.enabled)
			{
				// no longer running (killed etc)
				return Promise.Resolved();
			}

			entering = false;
			running = false;
			animator.SetFloat(ANIMATOR_SPEED, STOPPED);
			navMeshAgent.speed = STOPPED;
			navMeshAgent.CompleteOffMeshLink();
			navMeshAgent.ResetPath();
			navMeshAgent.enabled = false;

			if (_lastTarget != null)
			{
				TurnTo(_lastTarget.transform);
			}

			if (_pendingRunningPromise != null)
			{
				var tempPromise = _pendingRunningPromise;
				_pendingRunningPromise = null;
				tempPromise.Resolve();
			}

			return Promise.Resolved();
		}

		/// <summary>
		/// Resolves once the running flag is false, checked each time the private timer advances.
		/// </summary>
		public IPromise GetRunningPromise()
		{
			return _promiseTimer.WaitUntil(a => !running);
		}

		/// <summary>
		/// Static units always count as on position; others must be within the agent's stopping
		/// distance of their recorded position.
		/// </summary>
		public bool IsOnTargetPosition()
		{
			return isStatic || (Vector3.Distance(transform.position, position.transform.position) <= (navMeshAgent.stoppingDistance));
		}

		/// <summary>
		/// Destroys any previous info panel, then creates a new one under uiContainer and returns
		/// it.
		/// </summary>
		public UnitUiController SetDisplayUi(UnitUiController uiPrefab)
		{
			// remove prev if present
			if (_ui != null)
			{
				Destroy(_ui.gameObject);
			}

			return _ui = uiContainer.AddInstance(uiPrefab);
		}

		/// <summary>
		/// Textures the renderer's groupPatch material; Unity appends " (Instance)" to materials
		/// copied through the materials property. A null group blanks all three layers. Otherwise
		/// the group's image string holds three dot-separated indices; for example "3.0.7" picks
		/// background 3, middle 0 and foreground 7.
		/// </summary>
		public void SetGroupPatch(IGroupProfile @group)
		{
			var patchMaterial = Array.Find(meshRenderer.materials, e => e.name == "groupPatch (Instance)");
			if (patchMaterial == null)
			{
				Debug.Log("fuk");
				return;
			}

			if (@group == null)
			{
				patchMaterial.SetTexture(backgroundID, scene.ResourceHolder.emptyTexture2D);
				patchMaterial.SetTexture(middleID, scene.ResourceHolder.emptyTexture2D);
				patchMaterial.SetTexture(foregroundID, scene.ResourceHolder.emptyTexture2D);
				return;
			}

			var patchParts = @group.image.Split('.');
			var specificPattern1Named = Int32.Parse(patchParts[0]);
			var specificPattern2Named = Int32.Parse(patchParts[1]);
			var specificPattern3Named = Int32.Parse(patchParts[2]);
			patchMaterial.SetTexture(backgroundID, scene.ResourceHolder.patchBackgroundNamed[specificPattern1Named]);
			patchMaterial.SetTexture(middleID, scene.ResourceHolder.patchMiddleNamed[specificPattern2Named]);
			patchMaterial.SetTexture(foregroundID, scene.ResourceHolder.patchForegroundNamed[specificPattern3Named]);
		}

		public void RotateUiToCamera(ACameraController cameraController)
		{
			RotateUiToCamera(cameraController.camera);
		}

		/// <summary>
		/// Stores the camera used by every later panel update and applies it once now.
		/// </summary>
		public void RotateUiToCamera(Camera camera)
		{
			_camera = camera;
			UpdateUiRotation();
		}

		/// <summary>
		/// Let the unit react graphically to a shot.
		/// Triggers a generated animation that will look either like a hit or a miss.
		/// Hit and miss percentages will be seeded and similar to the game functionality.
		/// There will be little chance for e.g. a 100% hit reaction for low accuracy target etc.
		/// </summary>
		public void GetHit()
		{
			if (isStatic || dead || model.amount == 0)
			{
				return;
			}

			// The offset ranges from 0.93 down to 0.731, because Next(200) yields 0 to 199; for
			// example, a draw of 150 gives 0.78.
			var hitOffset = HIT - (0.001f * _random.Next(200));
			animator.SetFloat(ANIMATOR_SHOOT_HIT_BALANCE, hitOffset);
		}

		public void ResetShootHitBalance()
		{
			animator.SetFloat(ANIMATOR_SHOOT_HIT_BALANCE, SHOOT);
		}

		/// <summary>
		/// Turns the info panel toward a point one unit along the camera's backward axis, so the
		/// panel's forward axis matches that backward axis and its up matches the camera's up. Logs
		/// an error and does nothing if no camera was set.
		/// </summary>
		private void UpdateUiRotation()
		{
			if (!_camera)
			{
				Debug.LogError("camera isn't set for update ui rotation at " + gameObject.GetPath());
				return;
			}

			var lookAtPosition = uiContainer.transform.position + (_camera.transform.rotation * Vector3.back);
			var upDir = _camera.transform.rotation * Vector3.up;
			uiContainer.transform.LookAt(lookAtPosition, upDir);
		}

		private void UpdateShadow()
		{
			unitAnim.shadowBlob.transform.position = new Vector3(transform.position.x, 0.002f,
					transform.position.z);
		}

		/// <summary>
		/// Starts a smooth rotation and hands the target to the unit animator. The animator's
		/// target is null when the transform has no UnitController.
		/// </summary>
		public void TurnTo(Transform target)
		{
			DoRotate(Quaternion.LookRotation(target.position - transform.position)).Done();
			unitAnim.SetTarget(target.GetComponent<UnitController>());
		}

		/// <summary>
		/// Cancels any rotation in progress, so only one runs at a time. Each tick slerps from the
		/// current rotation by 0.6 times the elapsed seconds, so the turn converges. It stops once
		/// progress passes 1, after about 1.67 seconds.
		/// </summary>
		private IPromise DoRotate(Quaternion targetRotation)
		{
			if (_rotationTimerPromise != null)
			{
				_promiseTimer.Cancel(_rotationTimerPromise);
			}

			var rotationProgress = 0f;
			_rotationTimerPromise = _promiseTimer.WaitWhile(time =>
			{
				rotationProgress = ROTATION_SPEED * time.elapsedTime;
				transform.rotation = Quaternion.Slerp(transform.rotation, targetRotation, rotationProgress);
				UpdateUiRotation();
				return rotationProgress <= 1;
			});

			return _rotationTimerPromise;
		}

		/// <summary>
		/// Snaps the rotation instantly, unlike TurnTo.
		/// </summary>
		public void FaceTo(Transform target)
		{
			transform.rotation = Quaternion.LookRotation(target.position - transform.position);
		}

		/// <summary>
		/// Resolves when the counted clip loops finish or shootTime elapses, whichever comes first,
		/// then clears the shooting flag; a dead unit resolves at once. The loop count is shootTime
		/// divided by clip length, rounded down: 2.5 s with a 1 s clip gives 2. Below one clip the
		/// count starts at 0, so only the timer ends the wait.
		/// </summary>
		public IPromise ShootAt(UnitController target, float shootTime)
		{
			if (dead)
			{
				return Promise.Resolved(); // can't shoot when dead
			}

			_lastTarget = target;
			TurnTo(_lastTarget.transform);
			// shoot visuals are cancelling running so don't enable shoot animation while running
			animator.SetBool(ANIMATOR_SHOOTING, !running);

			var shotDuration = GetShotDuration();
			_shotAnimationLoops = Mathf.FloorToInt(shootTime / shotDuration);
			_pendingShootingPromise = new Promise();
			return Promise.Race(_pendingShootingPromise, _promiseTimer.WaitFor(shootTime)).Then(() => { animator.SetBool(ANIMATOR_SHOOTING, false); });
		}

		/// <summary>
		/// Uses, and caches, the length of the first animator clip whose name contains shoot or
		/// attack; throws when no such clip exists.
		/// </summary>
		private float GetShotDuration()
		{
			if (_shotDuration > 0)
			{
				return _shotDuration;
			}

			foreach (var animationClip in animator.runtimeAnimatorController.animationClips)
			{
				if (animationClip.name.Contains("shoot") || animationClip.name.Contains("attack"))
				{
					return _shotDuration = animationClip.length;
				}
			}

			throw new Exception("shot duration could not be determined!");
		}

		/// <summary>
		/// Called once per finished clip loop; resolves the pending shooting promise when the
		/// countdown reaches exactly zero.
		/// </summary>
		public void EndShootAnimation()
		{
			if (--_shotAnimationLoops == 0)
			{
				var tempPromise = _pendingShootingPromise;
				_pendingShootingPromise = null;
				tempPromise.Resolve();
			}
		}

		public void ShowDeathOverlay()
		{
			Camera.main.GetComponent<DeathOverlay>().Run();
		}

		public void MaybeCheer()
		{
			if (dead)
			{
				return; // don't cheer when dead
			}

			animator.SetTrigger(ANIMATOR_VICTORY);
		}

		/// <summary>
		/// Static units never run, and running is one of the paths that refreshes the panel, so
		/// their panel is turned toward the camera every frame here instead.
		/// </summary>
		private void Update()
		{
			// virtual timer for creating loop based animations (idle anim loops)
			_promiseTimer.Update(Time.deltaTime);

			if (isStatic)
			{
				UpdateUiRotation();
			}
		}

		/// <summary>
		/// Toggles the direct child named vfx if there is one; a missing child is ignored, and the
		/// same holds for DisableVfx.
		/// </summary>
		public void EnableVfx()
		{
			var vfxObject = transform.Find("vfx");
			if (vfxObject)
			{
				vfxObject.SetActive(true);
			}
		}

		public void DisableVfx()
		{
			var vfxObject = transform.Find("vfx");
			if (vfxObject)
			{
				vfxObject.SetActive(false);
			}
		}
	}
}

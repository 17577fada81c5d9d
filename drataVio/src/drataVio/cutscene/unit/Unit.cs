/*
 * Drives one cutscene character: Begin applies its group patch texture and starts every unit
 * action on the actions object in parallel. Those actions call RunToPosition, ShootAt, LookAt, Die
 * and SetWorldPosition, which set boolean state flags and push them into the Animator through
 * UpdateAnimator. Update follows the NavMeshAgent each frame, setting stopping near the goal and,
 * on arrival, clearing running and raising OnDestinationReached. Turns run in a coroutine that
 * waits while another turn is in progress, so turns happen one after another.
 */
namespace drataVio.cutscene.unit
{
	using System;
	using System.Collections;
	using System.Collections.Generic;
	using UnityEngine;
	using RSG;
	using UnityEngine.AI;

	public class Unit : MonoBehaviour
	{
		/// <summary>
		/// Hashed once so SetBool calls skip the string lookup.
		/// </summary>
		public readonly int ANIMATOR_DEAD = Animator.StringToHash("dead");
		public readonly int ANIMATOR_SHOOTING = Animator.StringToHash("shooting");
		public readonly int ANIMATOR_RUNNING = Animator.StringToHash("running");

		/// <summary>
		/// Extra distance beyond stoppingDistance at which stopping is set; with stoppingDistance
		/// 0.5, the running animation ends at 0.7 remaining and arrival counts at 0.5.
		/// </summary>
		private const float STOP_RUNNING_OFFSET = 0.2f;
		/// <summary>
		/// Rotation progress gained per second, so a full turn takes about 1 / 0.6 ≈ 1.67 s.
		/// </summary>
		private const float ROTATION_SPEED = 0.6f;

		public static readonly Dictionary<string, float> lastShootTime = new Dictionary<string, float>() {
			{ "assault", 1.11f }, { "engineer", 0.01f }, { "recon", 0.2f }, { "specops", 1.05f }, { "support", 0.21f }, { "trooper", 1.17f }, { "scarecrow", 3.2f }
		};

		public static readonly Dictionary<string, float> shootLoopTime = new Dictionary<string, float>() {
			{ "assault", 2.1f }, { "engineer", 1.04f }, { "recon", 1.14f }, { "specops", 2.1f }, { "support", 1.15f }, { "trooper", 2.15f }, { "scarecrow", 4.26f }
		};

		public string battleType;
		public string currentAction;

		public Transform actions;
		public GameObject shadow;
		public Animator animator;
		public NavMeshAgent navMeshAgent;
		public SkinnedMeshRenderer meshRenderer;
		public Texture2D groupPatch;

		public AudioSource shootingAudioSource;
		public AudioSource runAudioSource;
		public AudioSource deadAudioSource;

		public bool rotating { get; private set; }
		public bool running { get; private set; }
		public bool stopping { get; private set; }
		public bool shooting { get; private set; }
		public bool dead { get; private set; }

		public delegate void DestinationReached(Unit unit);
		/// <summary>
		/// RunToPosition replaces all handlers with the one it is given; it is raised after arrival
		/// state has been reset.
		/// </summary>
		public event DestinationReached OnDestinationReached;

		private List<IPromise> PrepareActions(ACutscene parent)
		{
			var promises = new List<IPromise>();
			foreach (var action in actions.GetComponents<AAction>())
			{
				promises.Add(action.Prepare(parent, this));
			}
			return promises;
		}

		public IPromise Begin(ACutscene parent)
		{
			SetGroupPatch();
			return Promise.All(PrepareActions(parent));
		}

		public bool IsOnTargetPosition(Vector3 pos)
		{
			return Vector3.Distance(transform.position, pos) <= navMeshAgent.stoppingDistance;
		}

		public void SetRotationToTargetPosition(Vector3 pos)
		{
			var lookPos = pos - transform.position;
			transform.rotation = Quaternion.LookRotation(lookPos);
		}

		public void SetWorldPosition(Transform pos)
		{
			// Clearing dead lets a placed unit act again after Die; Warp moves the agent without
			// pathing.
			dead = false;
			navMeshAgent.Warp(pos.position);
			navMeshAgent.transform.localEulerAngles = pos.localEulerAngles;
		}

		public void Die()
		{
			// Every action flag is cleared, so UpdateAnimator sets only the dead bool and stops
			// the running sound.
			if (running) { running = false; }
			if (stopping) { stopping = false; }
			if (shooting) { shooting = false; }
			if (rotating) { rotating = false; }
			dead = true;
			UpdateAnimator();
		}

		public void RunToPosition(Vector3 pos, DestinationReached onDestinationReached = null)
		{
			// Already close enough: no path is set, no state changes, and the callback is neither
			// registered nor called.
			if (Vector3.Distance(pos, transform.position) <= navMeshAgent.stoppingDistance)
			{
				return;
			}

			navMeshAgent.SetDestination(pos);
			running = true;
			stopping = false;
			UpdateAnimator();

			// A null callback keeps the existing handlers; a non-null one replaces them.
			if (onDestinationReached != null)
			{
				ClearOnDestinationReached();
				OnDestinationReached += onDestinationReached;
			}
		}

		public void SetRotation(Quaternion q)
		{
			StartCoroutine(RotateCoroutine(q));
		}

		public void ShootAt(Transform target, float shootTime)
		{
			StartCoroutine(RotateCoroutine(Quaternion.LookRotation(target.position - transform.position)));
			shooting = true;
			UpdateAnimator();
		}

		public void LookAt(Transform target)
		{
			StartCoroutine(RotateCoroutine(Quaternion.LookRotation(target.position - transform.position)));
		}

		private IEnumerator RotateCoroutine(Quaternion rotation)
		{
			// Waits out any turn in progress; the first waiter to resume sets rotating, so queued
			// turns run one at a time.
			while (rotating) { yield return 0; }

			rotating = true;
			var rotationProgress = 0f;

			while (rotationProgress < 1f)
			{
				rotationProgress += ROTATION_SPEED * Time.deltaTime;
				// Slerping from the current rotation each frame eases the turn out, and progress 1
				// on the last frame lands exactly on the target.
				transform.rotation = Quaternion.Slerp(transform.rotation, rotation, Math.Min(1f, rotationProgress));
				yield return 0;
			}

			rotating = false;
		}

		private void UpdateAnimator()
		{
			animator.SetBool(ANIMATOR_DEAD, dead);
			// Running takes precedence over shooting, and the run animation ends as soon as
			// stopping is set.
			animator.SetBool(ANIMATOR_SHOOTING, !running && shooting);
			animator.SetBool(ANIMATOR_RUNNING, running && !stopping);
			// The run sound is started or stopped only when its playing state differs from
			// running.
			if (running && !runAudioSource.isPlaying)
			{
				runAudioSource.Play();
			}
			else if (!running && runAudioSource.isPlaying)
			{
				runAudioSource.Stop();
			}
		}

		private void Update()
		{
			// Nothing to track until the agent has finished computing a path.
			if (!running || navMeshAgent.pathPending)
			{
				return;
			}

			// Keeps the shadow under the unit at a fixed height just above y = 0.
			shadow.transform.position = new Vector3(transform.position.x, 0.002f, transform.position.z);

			// No path once planning has finished is treated as arrival.
			if (!navMeshAgent.hasPath)
			{
				ProcessDestinationReached();
				return;
			}

			if (navMeshAgent.remainingDistance <= navMeshAgent.stoppingDistance + STOP_RUNNING_OFFSET)
			{
				stopping = true;
				UpdateAnimator();
			}

			if (navMeshAgent.remainingDistance <= navMeshAgent.stoppingDistance)
			{
				ProcessDestinationReached();
			}
		}

		private void ProcessDestinationReached()
		{
			running = false;
			stopping = false;
			UpdateAnimator();
			// ResetPath clears the destination so the agent stays put; the event fires last, after
			// the state is reset, so a handler may start a new run.
			navMeshAgent.CompleteOffMeshLink();
			navMeshAgent.ResetPath();
			if (OnDestinationReached != null)
			{
				OnDestinationReached(this);
			}
		}

		public void ClearOnDestinationReached()
		{
			OnDestinationReached = null;
		}

		public void SetGroupPatch()
		{
			// Renderer.materials returns per-renderer instances, whose names carry the "
			// (Instance)" suffix.
			var patchMaterial = Array.Find(meshRenderer.materials, (e) => e.name == "npcPatch (Instance)");

			if (patchMaterial == null)
			{
				Debug.LogError("cutscene unit group patch not found");
				return;
			}

			// Without a patch, the slot gets an empty texture instead of keeping the material's
			// current one.
			if (groupPatch == null)
			{
				patchMaterial.mainTexture = global::scene.ResourceHolder.emptyTexture2D;
				Debug.LogWarning("cutscene unit group patch not set");
				return;
			}

			patchMaterial.mainTexture = groupPatch;
		}
	}
}

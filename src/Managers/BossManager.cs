/*
 * Runs a three-hit boss fight. Each TakeDamage call lowers the boss HP, and UpdateState works out
 * the phase from how many hits have landed. Phases two and three start timed coroutines of
 * platform rotations, spike toggles, a gravity reset and ragdoll moves, and the third hit starts
 * the death sequence. All hanging ragdolls are lowered or raised together, and one shared flag
 * decides the direction on each call. A player death rolls the fight back to phase one, or
 * restarts the chase path once the boss is dead; a respawn stops running coroutines, restores
 * platforms and spikes from recorded start lists and replaces the ragdolls with a fresh prefab.
 */
using System.Collections;
using System.Collections.Generic;
using FMODUnity;
using BelveNo.Utils;
using UnityEngine;

namespace Managers
{
    public class BossManager : Singleton<BossManager>
    {
        #region States

        /// <summary>
        /// Values are ordered to match the hit count: the cast in UpdateState maps 0, 1, 2 and 3
        /// hits taken to Phase1, Phase2, Phase3 and Dead, so reordering them changes what each hit
        /// triggers.
        /// </summary>
        private enum BossState
        {
            Phase1,
            Phase2,
            Phase3,
            Dead
        }

        private BossState _CurrentState;
        #endregion

        [SerializeField] private BezierFollow _PathChase;
        [SerializeField] private Animator _Animator;
        [SerializeField] private ActivateGroundParticle _GroundParticleManager;

        [SerializeField] private ActivateGroundParticle _GroundParticlePoofManager;
        [SerializeField] private AnimationCurve _AnimationCurve;
        /// <summary>
        /// IsTakeOneDamage is cleared after each phase's spike attack, IsBossDead switches
        /// PLayerDead from resetting the fight to restarting the chase, and IsSecondChase and
        /// ChaseStart are cleared there.
        /// </summary>
        public bool IsTakeOneDamage, IsBossDead, IsSecondChase, ChaseStart;

        #region Basics Variables

        /// <summary>
        /// Indexed together with _BossPlatformContainerList and the two platform start-pose lists;
        /// the last entry is the pillar raised in phase three and is left out of RotatePlatforms.
        /// </summary>
        public List<Transform> _BossPlatformList = new List<Transform>();
        [SerializeField] public List<Transform> _BossPlatformContainerList = new List<Transform>();
        [HideInInspector] public List<ToggleSpikes> _BossToggleSpikeList = new List<ToggleSpikes>();
        [HideInInspector] public List<Transform> _BossRagdollList = new List<Transform>();
        [HideInInspector] public List<Transform> _BossDeadRagdollList = new List<Transform>();
        [SerializeField] private Transform _RagdollContainer;
        [SerializeField] private Transform _BossRagdollPrefab;

        /// <summary>
        /// Start poses and trigger states are index-aligned with _BossToggleSpikeList and
        /// _BossPlatformList, and are read by the same index on respawn, so each needs at least as
        /// many entries as the list it mirrors.
        /// </summary>
        [HideInInspector] public List<Vector3> _BossToggleSpikeStartPosList = new List<Vector3>();
        [HideInInspector] public List<Quaternion> _BossToggleSpikeStartRotList = new List<Quaternion>();
        [HideInInspector] public List<bool> _BossToggleSpikeStartBoolList = new List<bool>();
        [HideInInspector] public List<Vector3> _BossPlatformStartPosList = new List<Vector3>();
        [HideInInspector] public List<Quaternion> _BossPlatformStartRotList = new List<Quaternion>();
        public bool _FightStarted;
        [Header("Basics Stats")] [SerializeField]
        private float _DurationToRotatePlatform = 0.3f;

        /// <summary>
        /// Shared direction for every ragdoll: true means they are up, so the next MoveRagdolls
        /// call lowers them by _BossRagdollEscapeDistance at _BossRagdollEscapeSpeed, 20 units at
        /// 10 per second, two seconds of scaled time.
        /// </summary>
        private bool _RagdollUp = true;
        private float _BossRagdollEscapeDistance = 20;
        private float _BossRagdollEscapeSpeed = 10;
        /// <summary>
        /// _BossHP counts down from _StartBossHP and their difference is the phase index, so with 3
        /// the boss dies on the third hit.
        /// </summary>
        private int _BossHP = 3;
        private int _StartBossHP = 3;
        /// <summary>
        /// Raised by HandleSpikeShakeAndToggle and lowered when it finishes, when any
        /// RotatePlatform coroutine finishes, and on player death and respawn.
        /// </summary>
        [HideInInspector] public bool _SpikeStuck;
        /// <summary>
        /// Both durations are in real seconds; the phase scripts add them to size their waits, 3 +
        /// 3 = 6 seconds for a full spike attack.
        /// </summary>
        [SerializeField] private int _DurationSpikeShake = 3;
        [SerializeField] private int _DurationAllSpikeUp = 3;

        [Header("Second Phase Stats")] [SerializeField]
        private int _SecondPhaseDurationBetweenRotate = 3;

        [SerializeField] private int _SecondPhasePlatformRotateAngle = 180;

        [Header("Third Phase Stats")] [SerializeField]
        private int _ThirdPhaseDurationBetweenRotate = 2;

        [SerializeField] private int _ThirdPhasePlatformRotateAngle = 90;

        [SerializeField] private int _PillarTravelTime = 1;

        [SerializeField] private GameObject _BossCoin;

        #endregion

        private void Start()
        {
            // Both subscriptions are undone in OnDestroy.
            Player.Instance.OnPlayerDead += PLayerDead;
            EventManager.Instance.AddListener(EventType.OnRespawn, PlayerRespawned);
        }

        public void StartFight()
        {
            _FightStarted = true;
            // As _RagdollUp starts true, the first move lowers the ragdolls and turns their
            // physics on.
            MoveRagdolls();
        }
        private void MoveRagdolls()
        {
            Debug.Log("Move Ragdolls Activated");
            for (int i = 0; i < _BossRagdollList.Count; i++)
            {
                StartCoroutine(MoveRagdoll(_BossRagdollList[i]));
            }
        }

        public void TakeDamage()
        {
            SoundManager.Instance.PlayOneShot(SoundManager.Instance.VoiceBossHurt);
            // HP drops before UpdateState so the phase comes from the new count: the first hit
            // takes 3 to 2 and gives Phase2.
            _BossHP--;
            CameraManager.Instance.LaunchScreenShake(_AnimationCurve, 3, 0.3f);
            BossMovement.Instance._HitFlash.Flash();
            Instantiate(BossMovement.Instance._HitParticle, BossMovement.Instance.transform.position,
                BossMovement.Instance.transform.rotation);
            BossMovement.Instance.StopBossMovementFor(.4f);
            // Each hit sends the ragdolls to the side opposite where they are now.
            MoveRagdolls();
            UpdateState();
        }

        public void HitSFX()
        {
            CameraManager.Instance.LaunchScreenShake(_AnimationCurve, 3, 5.5f);
        }

        private void PLayerDead()
        {
            // Once the boss is dead, a player death only resets the chase path and hides the coin;
            // the fight itself is not rolled back.
            if (IsBossDead)
            {
                IsSecondChase = false;
                _PathChase.Start();
                ChaseStart = false;
                _BossCoin.SetActive(false);
                
            }

            if (IsBossDead) return;
            BossMovement.Instance.ResetBoss();
            IsTakeOneDamage = false;
            _SpikeStuck = true;
            // Ends any phase script, platform rotation or spike attack midway; the platforms and
            // spikes are put back by PlayerRespawned.
            StopAllCoroutines();
            _RagdollUp = true;
            _BossHP = _StartBossHP;
            _SpikeStuck = false;
            _CurrentState = BossState.Phase1;
            // Boss music parameter: 0 here, 1 in phase three, 2 on death.
            RuntimeManager.StudioSystem.setParameterByName(SoundManager.Instance.ParamaterBoss, 0);
        }

        private void PlayerRespawned()
        {
            // Every coroutine, including an earlier spike reset, is stopped before the new reset
            // starts, so two resets never move the spikes at once.
            StopAllCoroutines();
            StartCoroutine(ResetSpikesToInitialPositions());

            // Platforms snap straight back to their recorded pose, while spikes ease back over
            // several frames.
            for (int i = 0; i < _BossPlatformList.Count; i++)
            {
                _BossPlatformList[i].position = _BossPlatformStartPosList[i];
                _BossPlatformList[i].rotation = _BossPlatformStartRotList[i];
            }

            // Backward loops with null checks skip ragdolls already destroyed, and the lists are
            // cleared afterwards so no dead entries remain.
            for (int i = _BossRagdollList.Count - 1; i >= 0; i--)
            {
                if (_BossRagdollList[i] != null && _BossRagdollList[i].gameObject != null)
                {
                    Destroy(_BossRagdollList[i].gameObject);
                }
            }

            _BossRagdollList.Clear();

            for (int i = _BossDeadRagdollList.Count - 1; i >= 0; i--)
            {
                if (_BossDeadRagdollList[i] != null && _BossDeadRagdollList[i].gameObject != null)
                {
                    Destroy(_BossDeadRagdollList[i].gameObject);
                }
            }

            _BossDeadRagdollList.Clear();

            // One fresh prefab is instantiated under the container; this method does not add it to
            // _BossRagdollList.
            Instantiate(_BossRagdollPrefab, _RagdollContainer);

            _SpikeStuck = false;
        }

        private void UpdateState()
        {
            // Example: start 3 and HP 1 give (BossState)2, Phase3. Phase1 is only set again by a
            // reset, so its case does nothing.
            _CurrentState = (BossState)(_StartBossHP - _BossHP);

            switch (_CurrentState)
            {
                case BossState.Phase1:
                    break;

                case BossState.Phase2:
                    StartCoroutine(SecondPhaseBehavior());
                    break;

                case BossState.Phase3:
                    StartCoroutine(ThirdPhaseBehavior());
                    break;

                case BossState.Dead:
                    // Death sets the music parameter to 2, opens the door and puts the boss in its
                    // injured state for 3.5 seconds.
                    RuntimeManager.StudioSystem.setParameterByName(SoundManager.Instance.ParamaterBoss, 2);
                    BossDoor.Instance.DoLerp();
                    IsBossDead = true;
                    BossMovement.Instance.EnterInjuredState(3.5f);
                    break;
            }
        }

        private IEnumerator MoveRagdoll(Transform pRagdoll)
        {
            // The base height is read once, so the target is 20 units from where this move began,
            // not from the ragdoll's first position.
            Vector2 lBasePos = pRagdoll.position;

            List<Rigidbody2D> lRigidbodies = new List<Rigidbody2D>();
            CollectRigidbodies(pRagdoll, lRigidbodies);

            // The flag is read before the first yield, so every ragdoll started in the same
            // MoveRagdolls loop goes the same way; each coroutine flips the flag when it arrives.
            if (!_RagdollUp)
            {
                // Going up, physics is switched off first so the bodies move with the transform
                // instead of falling.
                foreach (var lRb in lRigidbodies)
                {
                    lRb.simulated = false;
                }

                while (pRagdoll.position.y < lBasePos.y + _BossRagdollEscapeDistance)
                {
                    pRagdoll.position += new Vector3(0, _BossRagdollEscapeSpeed, 0) * Time.deltaTime;
                    yield return null;
                }

                _RagdollUp = true;
            }
            else
            {
                while (pRagdoll.position.y > lBasePos.y - _BossRagdollEscapeDistance)
                {
                    pRagdoll.position -= new Vector3(0, _BossRagdollEscapeSpeed, 0) * Time.deltaTime;
                    yield return null;
                }

                // Going down, physics comes on only after arrival, so the bodies then hang and
                // swing in place.
                foreach (var lRb in lRigidbodies)
                {
                    lRb.simulated = true;
                }

                _RagdollUp = false;
            }
        }

        /// <summary>
        /// Works in two stages on unscaled time. First the container wobbles about the platform's
        /// starting rotation by up to 1 degree for pDurationBeforeRotate seconds, its frequency
        /// ramping from 1 to 20. Then the platform turns pAngle degrees about z over
        /// _DurationToRotatePlatform. Example: phase two turns 180 degrees after a 3 second wobble,
        /// phase three 90 after 2.
        /// </summary>
        private IEnumerator RotatePlatform(Transform pPlatform, Transform pContainer, float pAngle,
            float pDurationBeforeRotate)
        {
            float elapsedTime = 0f;
            float oscillationSpeed = 1f;
            float maxOscillationSpeed = 20f;
            float oscillationAngle = 1f;

            Quaternion startRotation = pPlatform.rotation;

            while (elapsedTime < pDurationBeforeRotate)
            {
                elapsedTime += Time.unscaledDeltaTime;

                float currentAngle =
                    Mathf.Sin(elapsedTime * oscillationSpeed) * oscillationAngle;
                pContainer.rotation = startRotation * Quaternion.Euler(0, 0, currentAngle);
                // The speed is updated after use, so each frame's sine uses the previous frame's
                // speed.
                oscillationSpeed = Mathf.Lerp(1f, maxOscillationSpeed, elapsedTime / pDurationBeforeRotate);
                yield return null;
            }

            // Restores the recorded rotation, so the turn starts from exactly where the wobble
            // began.
            pPlatform.rotation = startRotation;

            Quaternion lEndRotation = pPlatform.rotation * Quaternion.AngleAxis(pAngle, Vector3.forward);

            float lElapsedTime = 0f;
            while (lElapsedTime < _DurationToRotatePlatform)
            {
                lElapsedTime += Time.unscaledDeltaTime;

                pPlatform.rotation =
                    Quaternion.Slerp(startRotation, lEndRotation, lElapsedTime / _DurationToRotatePlatform);
                yield return null;
            }

            pPlatform.rotation = lEndRotation;

            _SpikeStuck = false;
        }

        /// <summary>
        /// Depth-first walk that adds the Rigidbody2D of the given transform and of each of its
        /// descendants.
        /// </summary>
        private void CollectRigidbodies(Transform pParents, List<Rigidbody2D> pRigidBodies)
        {
            Rigidbody2D rb = pParents.GetComponent<Rigidbody2D>();
            if (rb != null)
            {
                pRigidBodies.Add(rb);
            }

            for (int i = 0; i < pParents.childCount; i++)
            {
                CollectRigidbodies(pParents.GetChild(i), pRigidBodies);
            }
        }

        /// <summary>
        /// Only spikes that are not triggers when the attack begins are used, each shaken around
        /// the position it had then. They are toggled once after the shake and again after
        /// _DurationAllSpikeUp real seconds, so the same spikes get two toggles.
        /// </summary>
        private IEnumerator HandleSpikeShakeAndToggle()
        {
            _SpikeStuck = true;

            List<ToggleSpikes> lOffSpikesList = new List<ToggleSpikes>();
            List<Vector3> lOffSpikesListPos = new List<Vector3>();
            for (int i = 0; i < _BossToggleSpikeList.Count; i++)
            {
                if (!_BossToggleSpikeList[i]._IsTrigger)
                {
                    lOffSpikesList.Add(_BossToggleSpikeList[i]);
                    lOffSpikesListPos.Add(_BossToggleSpikeList[i].transform.position);
                }
            }

            float lElapsedTime = 0f;

            while (lElapsedTime < _DurationSpikeShake)
            {
                lElapsedTime += Time.unscaledDeltaTime;
                for (int i = 0; i < lOffSpikesList.Count; i++)
                {
                    lOffSpikesList[i].ShakeSpike(lOffSpikesListPos[i]);
                }

                yield return null;
            }

            for (int i = 0; i < lOffSpikesList.Count; i++)
            {
                lOffSpikesList[i].StartToggleCoroutine();
            }

            yield return new WaitForSecondsRealtime(_DurationAllSpikeUp);

            for (int i = 0; i < lOffSpikesList.Count; i++)
            {
                lOffSpikesList[i].StartToggleCoroutine();
            }

            _SpikeStuck = false;
        }

        /// <summary>
        /// Each frame moves every spike a fraction Time.unscaledDeltaTime * 5 of the remaining gap,
        /// about 8% at 60 frames per second. It loops until all spikes are within 0.01 units and
        /// 0.1 degrees; an empty spike list ends after one frame.
        /// </summary>
        private IEnumerator ResetSpikesToInitialPositions()
        {
            bool allSpikesReset = false;

            while (!allSpikesReset)
            {
                allSpikesReset = true;

                for (int i = 0; i < _BossToggleSpikeList.Count; i++)
                {
                    ToggleSpikes spike = _BossToggleSpikeList[i];

                    spike.transform.position = Vector3.Lerp(spike.transform.position, _BossToggleSpikeStartPosList[i],
                        Time.unscaledDeltaTime * 5f);

                    spike.transform.rotation = Quaternion.Lerp(spike.transform.rotation, _BossToggleSpikeStartRotList[i],
                        Time.unscaledDeltaTime * 5f);


                    if (Vector3.Distance(spike.transform.position, _BossToggleSpikeStartPosList[i]) > 0.01f ||
                        Quaternion.Angle(spike.transform.rotation, _BossToggleSpikeStartRotList[i]) > 0.1f)
                    {
                        allSpikesReset = false;
                    }

                    // The trigger state is restored on every pass, not only once the spike has
                    // settled, with the layer that goes with it, as ToggleSpikes sets it.
                    spike._IsTrigger = _BossToggleSpikeStartBoolList[i];
                    spike.gameObject.layer = LayerMask.NameToLayer(spike._IsTrigger ? "Killzone" : "Default");
                }

                yield return null;
            }
        }


        /// <summary>
        /// With default values: platforms wobble 3 s and turn 180, wait 4 s, do the same again,
        /// wait 6 s, then the spike attack with dust puffs. After another 6 s come two 0.3 s ground
        /// particle bursts 0.6 s apart, then gravity goes back to normal and the ragdolls flip.
        /// </summary>
        private IEnumerator SecondPhaseBehavior()
        {
            SoundManager.Instance.PlayOneShot(SoundManager.Instance.VoiceBossPlatformAttack);
            SoundManager.Instance.PlayOneShot(SoundManager.Instance.AttackPlatform);
            RotatePlatforms(_SecondPhasePlatformRotateAngle, _SecondPhaseDurationBetweenRotate);
            // The extra second lets the 0.3 s turn finish before the next wobble starts.
            yield return new WaitForSecondsRealtime(_SecondPhaseDurationBetweenRotate + 1);
            SoundManager.Instance.PlayOneShot(SoundManager.Instance.AttackPlatform);
            SoundManager.Instance.PlayOneShot(SoundManager.Instance.VoiceBossPlatformAttack);
            RotatePlatforms(_SecondPhasePlatformRotateAngle, _SecondPhaseDurationBetweenRotate);
            yield return new WaitForSecondsRealtime(_SecondPhaseDurationBetweenRotate + 3);
            SoundManager.Instance.PlayOneShot(SoundManager.Instance.AttackSpike);
            SoundManager.Instance.PlayOneShot(SoundManager.Instance.VoiceBossSpikeAttack);
            StartCoroutine(SpikeParticle());
            StartCoroutine(HandleSpikeShakeAndToggle());
            IsTakeOneDamage = false;


            // Waits exactly as long as HandleSpikeShakeAndToggle runs, shake plus spikes-up time.
            yield return new WaitForSecondsRealtime(_DurationSpikeShake + _DurationAllSpikeUp);
            SoundManager.Instance.PlayOneShot(SoundManager.Instance.AttackGravity);
            SoundManager.Instance.PlayOneShot(SoundManager.Instance.VoiceBossGravityAttack);
            _GroundParticleManager.PlayAllParticles();
            yield return new WaitForSecondsRealtime(0.3f);
            _GroundParticleManager.StopAllParticles();
            yield return new WaitForSecondsRealtime(0.6f);
            _GroundParticleManager.PlayAllParticles();
            yield return new WaitForSecondsRealtime(0.3f);
            _GroundParticleManager.StopAllParticles();
            yield return new WaitForSecondsRealtime(0.6f);
            ChangeGravity();
            MoveRagdolls();
        }

        /// <summary>
        /// Three puffs 1.5 s apart, 4.5 s in all, before the particles are stopped.
        /// </summary>
        private IEnumerator SpikeParticle()
        {
            _GroundParticlePoofManager.PlayAllParticles();
            yield return new WaitForSecondsRealtime(1.5f);
            _GroundParticlePoofManager.PlayAllParticles();
            yield return new WaitForSecondsRealtime(1.5f);
            _GroundParticlePoofManager.PlayAllParticles();
            yield return new WaitForSecondsRealtime(1.5f);
            _GroundParticlePoofManager.StopAllParticles();
        }

        private void RevertAllSpikes()
        {
            foreach (ToggleSpikes t in _BossToggleSpikeList)
            {
                t.StartToggleCoroutine();
            }
        }

        /// <summary>
        /// Drops an inverted player back to normal gravity with the hard reset, whether or not a
        /// prisoner is in reach; a player who is already normal is left alone.
        /// </summary>
        private void ChangeGravity()
        {
            if (Player.Instance.PlayerGravityModeRef.CurrentGravity == PlayerGravityMode.GravityState.Inverse)
            {
                Player.Instance.PlayerGravityModeRef.SetNormalGravity();
            }
        }

        /// <summary>
        /// Sets the music parameter to 1, then does three 90 degree platform turns with 2 s
        /// wobbles. The first two gaps use _DurationSpikeShake + 1, 4 s by default, and the last
        /// uses _ThirdPhaseDurationBetweenRotate + 3, 5 s. After the spike attack and an 8 s wait,
        /// the last platform rises 4 units over _PillarTravelTime seconds and the ragdolls flip.
        /// </summary>
        private IEnumerator ThirdPhaseBehavior()
        {
            RuntimeManager.StudioSystem.setParameterByName(SoundManager.Instance.ParamaterBoss, 1);
            SoundManager.Instance.PlayOneShot(SoundManager.Instance.VoiceBossPlatformAttack);
            SoundManager.Instance.PlayOneShot(SoundManager.Instance.AttackPlatform2);
            RotatePlatforms(_ThirdPhasePlatformRotateAngle, _ThirdPhaseDurationBetweenRotate);
            yield return new WaitForSecondsRealtime(_DurationSpikeShake + 1);
            SoundManager.Instance.PlayOneShot(SoundManager.Instance.VoiceBossPlatformAttack);
            SoundManager.Instance.PlayOneShot(SoundManager.Instance.AttackPlatform2);
            RotatePlatforms(_ThirdPhasePlatformRotateAngle, _ThirdPhaseDurationBetweenRotate);
            yield return new WaitForSecondsRealtime(_DurationSpikeShake + 1);
            SoundManager.Instance.PlayOneShot(SoundManager.Instance.VoiceBossPlatformAttack);
            SoundManager.Instance.PlayOneShot(SoundManager.Instance.AttackPlatform2);
            RotatePlatforms(_ThirdPhasePlatformRotateAngle, _ThirdPhaseDurationBetweenRotate);
            yield return new WaitForSecondsRealtime(_ThirdPhaseDurationBetweenRotate + 3);
            SoundManager.Instance.PlayOneShot(SoundManager.Instance.AttackSpike);
            SoundManager.Instance.PlayOneShot(SoundManager.Instance.VoiceBossSpikeAttack);
            StartCoroutine(HandleSpikeShakeAndToggle());

            IsTakeOneDamage = false;

            yield return new WaitForSecondsRealtime(_DurationSpikeShake + _DurationAllSpikeUp + 2);

            // The last entry is the pillar that RotatePlatforms never turns; this needs at least
            // one platform.
            Transform lPillar = _BossPlatformList[_BossPlatformList.Count - 1];

            Vector3 lStartPos = lPillar.position;
            Vector3 lEndPos = lPillar.position + new Vector3(0, 4, 0);

            float lElapsedTime = 0;

            while (lElapsedTime < _PillarTravelTime)
            {
                lElapsedTime += Time.unscaledDeltaTime;
                lPillar.position = Vector3.Lerp(lStartPos, lEndPos, lElapsedTime / _PillarTravelTime);
                yield return new WaitForEndOfFrame();
            }

            lPillar.position = lEndPos;
            MoveRagdolls();
        }

        /// <summary>
        /// Stops at Count - 1 so the pillar at the end stays still; each platform wobbles the
        /// container at the same index.
        /// </summary>
        private void RotatePlatforms(float pAngle, float pDurationBeforeRotate)
        {
            for (int i = 0; i < _BossPlatformList.Count - 1; i++)
            {
                StartCoroutine(RotatePlatform(_BossPlatformList[i], _BossPlatformContainerList[i], pAngle,
                    pDurationBeforeRotate));
            }
        }

        public void PlayDeathAnim()
        {
            BossAnimator.instance.PlayDeathAnim();
        }

        /// <summary>
        /// Unsubscribes so a destroyed manager is not called when the player dies or respawns.
        /// </summary>
        protected override void OnDestroy()
        {
            base.OnDestroy();
            if (Player.Instance != null)
            {
                Player.Instance.OnPlayerDead -= PLayerDead;
            }
            if (EventManager.Instance != null)
            {
                EventManager.Instance.RemoveListener(EventType.OnRespawn, PlayerRespawned);
            }
        }
    }
}

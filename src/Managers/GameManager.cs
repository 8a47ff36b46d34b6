/*
 * Tracks whether the player is dead and reacts to win and lose events. A win shows the win screen,
 * closes the screen vignette and loads the next scene, and a loss shows the lose screen. Listeners
 * are added in Start and removed in OnDestroy. DesimulateCloseRagdollsForAMoment is run by callers
 * as a coroutine and pauses physics on hanged ragdolls near the player for a set time.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using FMODUnity;
using BelveNo.Utils;
using UnityEngine;

namespace Managers
{
    public class GameManager : Singleton<GameManager>
    {
        public Action OnSlowMoBoss;
        public GameObject _GameObjectAudio;
        #region Variables

        [SerializeField] private View _WinScreen;
        [SerializeField] private View _LooseScreen;
        [HideInInspector] public bool isInputAllowed = true;
        [HideInInspector] public bool isDead;
        public int deathAllowed = 5;
        [HideInInspector] public List<HangedRagdoll> _HangedRagdollList = new List<HangedRagdoll>();

        #endregion

        [HideInInspector] public int deathCount;

        public bool isLevelOne = true;
        
        /// <summary>
        /// Start applies this as the target frame rate on every platform, with no platform check.
        /// </summary>
        const int ANDROID_FPS = 144;

        #region MonoBehaviour Methods

        protected void Start()
        {
            deathCount = 0;
            Player.Instance.OnPlayerDead += ON_PlayerDead;
            EventManager.Instance.AddListener(EventType.OnRespawn, ON_PlayerRespawn);
            EventManager.Instance.AddListener(EventType.OnWin, ON_Win);
            EventManager.Instance.AddListener(EventType.OnLoose, ON_Loose);
            Application.targetFrameRate = ANDROID_FPS;
            // The vignette starts fully open, and TransitionVignette eases feather from this same
            // 0.7.
            Vignette.Instance.radius = 1;
            Vignette.Instance.feather = .7f;
        }

        #endregion

        #region Listeners

        private void ON_PlayerDead()
        {
            // Repeated death notifications do not replay the sound; isDead is cleared again on
            // respawn.
            if (isDead) return;
            SoundManager.Instance.PlayOneShot(SoundManager.Instance.playerDeath, 5);
            isDead = true;
            isInputAllowed = false;
        }

        private void ON_PlayerRespawn()
        {
            isDead = false;
        }

        private void ON_Win()
        {
            ViewManager.Show(_WinScreen, true);
            // Level one closes from radius 1 and other levels from 0.4, both to 0 over one second
            // with feather going to 0.
            if (isLevelOne)
            {
                StartCoroutine(TransitionVignette(1f, 0f, 1f, 0f));
                return;
            }
            StartCoroutine(TransitionVignette(.4f, 0f, 1f, 0f));
        }

        /// <summary>
        /// Runs on unscaled time, easing radius and feather with a cubic ease-in, then snaps to the
        /// final values. It then stops the current level's music and loads LevelTwo after level
        /// one, or TitleCard otherwise.
        /// </summary>
        private IEnumerator TransitionVignette(float pFrom, float pTo, float pDuration, float pFeather)
        {
            float lElapsedTime = 0;

            while (lElapsedTime < pDuration)
            {
                lElapsedTime += Time.unscaledDeltaTime;
                float lRatio = lElapsedTime / pDuration;
                // Feather always starts from 0.7, whatever its current value.
                Vignette.Instance.feather = Easing.EaseInCubic(.7f, pFeather, lRatio);
                Vignette.Instance.radius = Easing.EaseInCubic(pFrom, pTo, lRatio);
                yield return null;
            }

            Vignette.Instance.radius = pTo;
            Vignette.Instance.feather = pFeather;

            if (isLevelOne)
            {
                SoundManager.Instance.MusicLevelOneInstance.stop(FMOD.Studio.STOP_MODE.IMMEDIATE);
                LevelManager.LoadLevel("LevelTwo");
            }
            else
            {
                SoundManager.Instance.MusicLevelTwoInstance.stop(FMOD.Studio.STOP_MODE.IMMEDIATE);
                LevelManager.LoadLevel("TitleCard");
            }
           
        }

        private void ON_Loose()
        {
            SoundManager.Instance.PlayOneShot(SoundManager.Instance.playerDeath, 5);
            ViewManager.Show(_LooseScreen, true);
        }

        #endregion

        /// <summary>
        /// Uses scaled WaitForSeconds, so slow motion lengthens the pause. Ragdolls destroyed
        /// during the wait are skipped by the null checks, and with none in range it ends at once.
        /// </summary>
        public IEnumerator DesimulateCloseRagdollsForAMoment(float pDuration, float pDistance)
        {
            List<HangedRagdoll> lCloseHangedRagdollList = new List<HangedRagdoll>();

            for (int i = _HangedRagdollList.Count - 1; i >= 0; i--)
            {
                if (_HangedRagdollList[i] == null) continue;
                Vector2 lPos = _HangedRagdollList[i].transform.position;

                if (Vector2.Distance(Player.Instance.transform.position, lPos) < pDistance)
                {
                    lCloseHangedRagdollList.Add(_HangedRagdollList[i]);
                }
            }

            if (lCloseHangedRagdollList.Count == 0) yield break;

            foreach (HangedRagdoll r in lCloseHangedRagdollList)
            {
                if (r != null)
                {
                    r.SimulateRigidBodies(false);
                }
            }

            yield return new WaitForSeconds(pDuration);

            foreach (HangedRagdoll r in lCloseHangedRagdollList)
            {
                if (r != null)
                {
                    r.SimulateRigidBodies(true);
                }
            }
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            // isDead is cleared when this manager is destroyed.
            isDead = false;
            if (Player.Instance != null)
            {
                Player.Instance.OnPlayerDead -= ON_PlayerDead;
            }
            if (PersistentSingleton<EventManager>.Instance != null)
            {
                EventManager.Instance.RemoveListener(EventType.OnRespawn, ON_PlayerRespawn);
                EventManager.Instance.RemoveListener(EventType.OnWin, ON_Win);
                EventManager.Instance.RemoveListener(EventType.OnLoose, ON_Loose);
            }
        }
    }
}

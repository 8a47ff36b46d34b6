/*
 * Handles one pickup of four kinds. On collection it raises the level's coin counter, plays
 * effects and applies the kind's effect on the HUD, the boss or time. Each instance adds itself to
 * a static list in Awake and leaves it in OnDestroy. Start reads saved state by the instance's
 * position in CollectibleContainer's list and hides pickups already taken. Slow-motion pickups
 * stay active until their coroutine ends, while every other kind is hidden at once.
 */
using System.Collections;
using System.Collections.Generic;
using FMODUnity;
using BelveNo.Utils;
using UnityEngine;

public class Collectible : MonoBehaviour
{
    public enum CollectibleType
    {
        Coin,
        SuperCoin,
        BossCoin,
        SlowMo,
    };

    public CollectibleType collectibleType;
    /// <summary>
    /// Holds every live instance of every kind, not only coins.
    /// </summary>
    public static List<Collectible> coinsList = new List<Collectible>();

    [SerializeField] private ParticleSystem _CoinParticle;
    [SerializeField] private ParticleSystem _BossCoinParticle;

    private bool _OnlyOneSlowMo = false;
    public bool _IsBossStartChase;
    public bool _IsLast;
    private bool _PlayMusicOnce;
    public bool _PlaySoundOnce;
    public bool isCollected;
    public bool isCollectedAfterCheckpoint;

    protected bool _OnceDeath;
    


    private void Awake()
    {
        coinsList.Add(this);
    }

    private void OnDestroy()
    {
        coinsList.Remove(this);
    }

    private void Start()
    {
        if (collectibleType == CollectibleType.BossCoin)
            if (Singleton<Managers.BossManager>.Instance.IsBossDead)
                gameObject.SetActive(false);
        _OnlyOneSlowMo = false;
        _PlaySoundOnce = false;
        // IndexOf gives the position among the container's children, which is the same order
        // GetCollectiblesStatus writes, so saved flags line up with pickups by index.
        int thisIndex = Singleton<CollectibleContainer>.Instance.collectibles.IndexOf(this);

        if (UserManager.IsUserConnected() && Managers.LevelManager.collectibles.Count > 0)
        {
            isCollected = Managers.LevelManager.collectibles[thisIndex];
        }

        if (isCollected)
        {
            gameObject.SetActive(false);
        }
    }
    public void CollectibleEarned()
    {
        // A slow-motion pickup stays touchable while its slow motion runs: it counts once.
        if (isCollected) return;

        // Counts every kind, boss coins and slow-motion pickups included, while the HUD is raised
        // only for coins (1) and super coins (10).
        Managers.LevelManager.coinsCollected++;

        isCollected = isCollectedAfterCheckpoint = true;
        
        if (!_PlaySoundOnce)
        {
            _PlaySoundOnce = true;
            Singleton<SoundManager>.Instance.PlayOneShot(Singleton<SoundManager>.Instance.collectibleGrab, transform.position);
        }

        if (collectibleType == CollectibleType.Coin)
        {
            Instantiate(_CoinParticle, transform.position, Quaternion.identity);
            GameHudView.Instance.UpdateText(1);
        }
        else if (collectibleType == CollectibleType.SuperCoin)
        {
            Instantiate(_CoinParticle, transform.position, Quaternion.identity);
            GameHudView.Instance.UpdateText(10);
        }
        else if (collectibleType == CollectibleType.BossCoin)
        {

            Instantiate(_BossCoinParticle, transform.position, Quaternion.identity);
            Singleton<BossMovement>.Instance.SetRoamAroundPlayerMode();
            Singleton<Managers.BossManager>.Instance.StartFight();
            // The music switch has its own flag, which this class never resets, so it happens once
            // per instance.
            if (!_PlayMusicOnce)
            {
                _PlayMusicOnce = true;
                Singleton<SoundManager>.Instance.MusicLevelTwoInstance.stop(FMOD.Studio.STOP_MODE.ALLOWFADEOUT);
                Singleton<SoundManager>.Instance.PlayOneShot(Singleton<SoundManager>.Instance.BossMusique);
            }
        }
        else if (collectibleType == CollectibleType.SlowMo)
        {
            // The pickup marked as chase start puts the boss back to a time scale of 1, turns its
            // animator on and sets the boss music parameter to 3.
            if(_IsBossStartChase)
            {
                Singleton<BossMovement>.Instance._movementTimeScale = 1f;
                Singleton<BossMovement>.Instance.bossAnimator.enabled = true;
                Singleton<Managers.BossManager>.Instance.ChaseStart = true;
                RuntimeManager.StudioSystem.setParameterByName(Singleton<SoundManager>.Instance.ParamaterBoss, 3f);

            }
            // Starts at most one slow-motion coroutine at a time; the flag clears when that
            // coroutine ends.
            if (!_OnlyOneSlowMo)
            {
               _OnlyOneSlowMo = true;
               Singleton<Player>.Instance.OnSlowMotionStart?.Invoke();
                StartCoroutine(SlowMoCouroutine(0.7f));
            }

            if (!_OnceDeath)
            {
                _OnceDeath = true;
                if(_IsLast)
                {
                    Singleton<BossMovement>.Instance.DeathBoss();
                }
            }

            // Returns before the SetActive(false) below, so the pickup stays until
            // SlowMoCouroutine hides it.
            return;
        }

        gameObject.SetActive(false);
    }

    private IEnumerator SlowMoCouroutine(float pTimeStopDuration)
    {
         Time.timeScale = 0.5f;
         // Scales the physics step with time: 0.02 × 0.5 = 0.01 s, so physics still steps as often
         // per scaled second.
         Time.fixedDeltaTime = 0.02f * Time.timeScale;

        // A realtime wait, so the 0.7 s passes in unscaled time even while the game runs at half
        // speed.
        yield return new WaitForSecondsRealtime(pTimeStopDuration);

         // Restores 1x time and the 0.02 s step as fixed values, not whatever was set before,
         // unless a death meanwhile stopped time: its own coroutine gives time back.
         if (!Singleton<Managers.GameManager>.Instance.isDead)
         {
             Time.timeScale = 1f;
             Time.fixedDeltaTime = 0.02f;
         }
         Singleton<Player>.Instance.OnSlowMotionEnd?.Invoke();
         Singleton<Managers.GameManager>.Instance.OnSlowMoBoss?.Invoke();
         _OnlyOneSlowMo = false;
        gameObject.SetActive(false);
    }
}

/*
 * Each checkpoint registers with the CheckpointHandler above it in Awake and removes itself in
 * OnDestroy. For a connected user with saved data, Start restores the visited and last flags from
 * LevelManager. OnVisit marks the checkpoint as visited and as the only last one among its
 * siblings, fires the reached and win events only when it was not already the last, raises an
 * optional boss door once, and sets the level-two music parameter for the boss phases.
 */
using System.Collections;
using FMODUnity;
using BelveNo.Utils;
using Managers;
using UnityEngine;

public class Checkpoint : MonoBehaviour
{
    [SerializeField] private bool _IsWinCheckPoint;
    
    [SerializeField] bool _IsBossDoor;

    [SerializeField] GameObject _BossDoor;
    [SerializeField] GameObject _PointToZoom;
    
    [SerializeField] float heightAdded = 5f;
    [SerializeField] float doorMoveDuration = 2;

    private bool _IsActivatedOnce;
    
    public bool _IsBossPhase1;
    public bool _IsBossPhase2;
    public bool isSound = true;

    private CheckpointHandler _Parent;
    [HideInInspector] public bool VisitedCheckpoint;
    [HideInInspector] public bool LastCheckpoint;
    [SerializeField] Animator _AnimatorCheckpoint;
    
    const string CHECKPOINT_ON = "CheckpointOn";

    /// <summary>
    /// Awake runs before any Start, so every checkpoint is in the handler's list before indexes are
    /// looked up.
    /// </summary>
    private void Awake()
    {
        _Parent = GetComponentInParent<CheckpointHandler>();
        _Parent.AddCheckpoint(this);
    }
    
    Vector3 _OriginBossDoor;

    void Start()
    {
        // The position in the static current handler's list has to match the order of the saved
        // visited flags.
        int index = CheckpointHandler.currentCheckpointHandler.checkpoints.IndexOf(this);
        if (UserManager.IsUserConnected() && LevelManager.checkpoints.Count > 0)
        {
            VisitedCheckpoint = LevelManager.checkpoints[index];
            // The saved checkpoint is the last one, as the last-checkpoint respawn expects.
            LastCheckpoint = transform.position == LevelManager.lastCheckpoint;
        }
        // ReferenceEquals checks only for a C# null, not Unity's destroyed-object null.
        if (_IsBossDoor && !ReferenceEquals(_BossDoor, null))
        {
            _OriginBossDoor = _BossDoor.transform.position;
        }
    }

    public void OnVisit()
    {
        // LastCheckpoint being true means this was already the latest checkpoint, so the reached
        // and win events aren't fired again.
        bool lAlreadyVisited = LastCheckpoint;

        // First-visit feedback plays only while the checkpoint is still unvisited.
        if (!VisitedCheckpoint && isSound)
        {
            SoundManager.Instance.PlayOneShot(SoundManager.Instance.checkpointActivate, 3);
            _AnimatorCheckpoint.Play(CHECKPOINT_ON);

        }
        VisitedCheckpoint = true;
        LastCheckpoint = true;
        
        // Clears the flag on every sibling, so at most one checkpoint under the handler is marked
        // last.
        foreach (Checkpoint checkpoint in _Parent.checkpoints.FindAll(c => c != this && c.LastCheckpoint))
        {
            checkpoint.LastCheckpoint = false;
        }
        
        if(!lAlreadyVisited)
            EventManager.Instance.TriggerEvent(EventType.OnCheckpointReached);
        if (_IsWinCheckPoint && !lAlreadyVisited)
        {
            EventManager.Instance.TriggerEvent(EventType.OnWin);

        }
        
        if (_IsBossDoor && _BossDoor != null)
        {
            // The door opens once per checkpoint instance, even if the checkpoint is visited
            // again.
            if (_IsActivatedOnce == false)
            {
                _IsActivatedOnce = true;
                
                StartCoroutine(MoveBossDoor());
            }
        }

        // Phase one sets the music parameter to 2 and phase two sets it to 3. If both flags are
        // set, phase one wins.
        if (_IsBossPhase1)
        {
            RuntimeManager.StudioSystem.setParameterByName(SoundManager.Instance
                .ParamaterRefLevelTwoMusic, 2f);
        } else if (_IsBossPhase2)
        {
            RuntimeManager.StudioSystem.setParameterByName(SoundManager.Instance
                .ParamaterRefLevelTwoMusic, 3f);
        }
        // Contact goes on for several steps, so only the step that makes it the last one plays.
        if (isSound && !lAlreadyVisited)
            SoundManager.Instance.PlayOneShot(SoundManager.Instance.checkpointActivate, this.transform.position, 1);
    }
        
    /// <summary>
    /// Raises the door by heightAdded over doorMoveDuration in scaled time, starting from the
    /// position stored in Start. With 5 and 2 s, it is 2.5 up at 1 s.
    /// </summary>
    private IEnumerator MoveBossDoor()
    {
        Vector3 targetPosition = _OriginBossDoor + new Vector3(0f, heightAdded, 0f);
        float elapsedTime = 0f;
        
        Singleton<CameraManager>.Instance.LaunchCameraFocus(CameraManager.ELerpType.Expo,2, 0.9f,_PointToZoom.transform.position, 14);


        while (elapsedTime < doorMoveDuration)
        {
            // Lerp runs before the time is added, so the first frame stays at the start position
            // and the final snap covers the rest.
            _BossDoor.transform.position = Vector3.Lerp(_OriginBossDoor, targetPosition, elapsedTime / doorMoveDuration);
            elapsedTime += Time.deltaTime;
            yield return null;
        }

        _BossDoor.transform.position = targetPosition; 
    }
    
    private void OnDestroy()
    {
        // Keeps the handler's list free of destroyed checkpoints.
        _Parent.checkpoints.Remove(this);
    }

}

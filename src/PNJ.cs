/*
 * Starts a one-time NPC dialogue when the grounded player comes within _TriggerDistance of this
 * object, measured in x and y only. Update polls the distance each frame, and LaunchDialogue
 * blocks input, shows the PNJText panel, idles the player and zooms the camera.
 */
using BelveNo.Utils;
using Managers;
using UnityEngine;

public class PNJ : MonoBehaviour
{
    private float _TriggerDistance = 4f;

    private bool _DialogueDone = false;

    private Player _Player;

    public static PNJ instance;

    private void Awake()
    {
        // The static instance points at whichever PNJ ran Awake last.
        instance = this;
    }

    void Start()
    {
        _Player = Singleton<Player>.Instance;
    }

    void Update()
    {
        if (!_DialogueDone && 
            Vector2.Distance(_Player.transform.position, this.transform.position) < _TriggerDistance &&
            _Player._PlayerCollision.IsGrounded)
        {
            _DialogueDone = true;
            LaunchDialogue();
        }
    }

    private void LaunchDialogue()
    {
        Singleton<GameManager>.Instance.isInputAllowed = false;

        PNJText.instance.gameObject.SetActive(true);

        PNJText.instance.LaunchDialogue();

        _Player.SetModeIdle();

        Singleton<CameraManager>.Instance.LaunchZoomLerp(CameraManager.ELerpType.Default, 1f, 10f);
    }
}

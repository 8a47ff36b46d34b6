/*
 * Runs a character's dialogue. LaunchDialogue plays a voice clip, fades the box in and starts a
 * bobbing arrow, and the first line appears when the fade ends. Each child of _TextParent is one
 * line, typed out a character at a time, and Space, Return or a left click advances. After the
 * last line the box fades out, player input is re-enabled, the camera zooms back, and an
 * illustration fades in, stays, then fades out before this object deactivates.
 */
using System.Collections.Generic;
using System.Collections;
using UnityEngine;
using TMPro;
using BelveNo.Utils;
using Managers;

public class PNJText : MonoBehaviour
{
    [SerializeField]
    private GameObject _TextParent = default;
    [SerializeField]
    private GameObject _DialogueBox = default;
    [SerializeField]
    private GameObject _Arrow = default;
    [SerializeField]
    private GameObject _SacrificeIllu = default;

    /// <summary>
    /// The arrow bobs 8 units up and back, each leg taking 0.5 seconds.
    /// </summary>
    private float _ArrowYMove = 8;
    private float _ArrowTime = 0.5f;
    private float _ElapsedTime = 0;
    private float _ArrowSign = 1;
    private Vector2 _BaseArrowPos;
    private Vector2 _FinalArrowPos;
    private Coroutine _CoroutineArrow;
    private List<KeyCode> _NextKeys = new List<KeyCode>() { KeyCode.Space, KeyCode.Return};
    private List<GameObject> _Texts = new List<GameObject>();
    /// <summary>
    /// -1 means no line is shown yet; DialogueFadeCoroutine checks this to show the first line once
    /// the fade-in ends.
    /// </summary>
    private int _Index = -1;
    private float _Delay = 0.05f;
    private string _CurrentText;
    private string _TotalText;
    private Coroutine _CoroutineText;
    private bool _DialogueEnded = false;
    /// <summary>
    /// With 2, a key sound plays on every second typed character.
    /// </summary>
    private int _FrameCount = 2;
    private float _FadeTimeDialogue = 0.3f;
    private Coroutine _CoroutineDialogueFade;
    private float _ElapsedTimeDialogue;
    private float _ElapsedTimeIllu;
    private float _FadeTimeIllu = 0.5f;
    private float _ScreenTimeIllu = 3;
    private bool _IsIlluAppearing = true;
    private Coroutine _IlluCoroutine;

    public static PNJText instance;

    private void Awake()
    {
        instance = this;

        // The arrow's rest and raised positions are fixed from where it sits at Awake.
        _BaseArrowPos = _Arrow.transform.position;
        _FinalArrowPos = _BaseArrowPos + Vector2.up * _ArrowYMove;
        
    }
    private void Start()
    {
        for(int i = 0; i < _TextParent.transform.childCount; i++)
        {
            _Texts.Add(_TextParent.transform.GetChild(i).gameObject);
            _Texts[i].SetActive(false);
        }

        // The object starts hidden, and coroutines cannot start on an inactive object, so it has
        // to be activated before LaunchDialogue.
        gameObject.SetActive(false);
        _SacrificeIllu.SetActive(false);
    }

    private void Update()
    {
        // A press while a line is still typing jumps to the next line instead of completing it,
        // and a press during the fade-in shows the first line early.
        if (CheckInputDown() && !_DialogueEnded)
        {
            NextDialogue();
        }
    }

    public void LaunchDialogue()
    {
        SoundManager.Instance.PlayOneShot(SoundManager.Instance.PNJVoice);
        PlayerAnimator.ChangeAnimationState("PlayerIdleAnimation");
        _CoroutineDialogueFade = StartCoroutine(DialogueFadeCoroutine(true));

        _CoroutineArrow = StartCoroutine(ArrowCoroutine());
    }

    private void NextDialogue()
    {
        _Index++;

        // Past the last line, typing stops and the box fades out, which then calls EndDialogue;
        // with 3 lines, the fourth press makes _Index 3 and ends.
        if(_Index > _Texts.Count - 1)
        {
            _DialogueEnded = true;

            EraseCoroutine(_CoroutineText);
            _CoroutineDialogueFade = StartCoroutine(DialogueFadeCoroutine(false));

            return;
        }
        if (_Index - 1 >= 0)
        {
            _Texts[_Index - 1].SetActive(false);
        }

        _Texts[_Index].SetActive(true);

        StartTextCoroutine();
        // The arrow is hidden while a line types, and TextCoroutine shows it again once the line
        // is complete.
        _Arrow.SetActive(false);
    }

    private void StartTextCoroutine()
    {
        EraseCoroutine(_CoroutineText);

        _CurrentText = "";
        // Each line's full text is read from its component before the typing overwrites that
        // component.
        _TotalText = _Texts[_Index].GetComponent<TMP_Text>().text;
        _CoroutineText = StartCoroutine(TextCoroutine());
    }

    private IEnumerator TextCoroutine()
    {
        // Appends one character per step and waits _Delay (0.05 s) of real time, so typing goes on
        // even when timeScale is 0.
        while(_CurrentText != _TotalText)
        {
            int index = _CurrentText.Length;
            _CurrentText = _CurrentText + _TotalText[index];
            
            _Texts[_Index].GetComponent<TMP_Text>().text = _CurrentText;
            // With _FrameCount 2, the sound plays at lengths 2, 4, 6 and so on.
            if(_CurrentText.Length % _FrameCount == 0)
            {
                SoundManager.Instance.PlayOneShot(SoundManager.Instance.KeyboardSound);
            }
            yield return new WaitForSecondsRealtime(_Delay);
        }
        _Arrow.SetActive(true);
    }

    private void EndDialogue()
    {
        GameManager.Instance.isInputAllowed = true;

        _TextParent.SetActive(false);
        _DialogueBox.SetActive(false);
        // Brings the camera back to CameraManager's StartZoom.
        CameraManager.Instance.LaunchZoomLerp(CameraManager.ELerpType.Default, 0.5f, CameraManager.Instance.StartZoom);
        _SacrificeIllu.SetActive(true);

        StartIlluCoroutine();

    }

    private IEnumerator ArrowCoroutine()
    {
        // Uses scaled deltaTime, so unlike the text the arrow freezes while timeScale is 0.
        while(_ElapsedTime < _ArrowTime)
        {
            _ElapsedTime += Time.deltaTime;
            if(_ArrowSign > 0)
            {
                _Arrow.transform.position = Vector2.Lerp(_BaseArrowPos, _FinalArrowPos, _ElapsedTime/_ArrowTime);
            }
            else
            {
                _Arrow.transform.position = Vector2.Lerp(_FinalArrowPos, _BaseArrowPos, _ElapsedTime / _ArrowTime);
            }
           
            yield return new WaitForEndOfFrame();
        }

        _ElapsedTime = 0;
        // Flips direction and starts a fresh run, so the arrow keeps bobbing until the object is
        // disabled.
        _ArrowSign = -_ArrowSign;

        EraseCoroutine(_CoroutineArrow);
        _CoroutineArrow = StartCoroutine(ArrowCoroutine());
    }

    /// <summary>
    /// Runs twice: first to fade the illustration in with a sound, then, through Invoke after
    /// _ScreenTimeIllu (3 s), to fade it out.
    /// </summary>
    private void StartIlluCoroutine()
    {
        EraseCoroutine(_IlluCoroutine);
        _IlluCoroutine = StartCoroutine(IlluCoroutine());
        if (_IsIlluAppearing)
        {
            SoundManager.Instance.PlayOneShot(SoundManager.Instance.SacrificeIlluSFX);
        }
    }

    private IEnumerator IlluCoroutine()
    {
        while (_ElapsedTimeIllu < _FadeTimeIllu)
        {
            _ElapsedTimeIllu += Time.deltaTime;
            if (_IsIlluAppearing)
            {
                _SacrificeIllu.GetComponent<CanvasGroup>().alpha = Mathf.Lerp(0, 1, _ElapsedTimeIllu / _FadeTimeIllu);

            }
            else
            {
                _SacrificeIllu.GetComponent<CanvasGroup>().alpha = Mathf.Lerp(1, 0, _ElapsedTimeIllu / _FadeTimeIllu);
            }
            yield return new WaitForEndOfFrame();
        }

        _ElapsedTimeIllu = 0;
        // After the fade-in, the flag flips and the fade-out is scheduled; after the fade-out, the
        // whole dialogue object is deactivated.
        if (_IsIlluAppearing)
        {
            _IsIlluAppearing = false;
            Invoke("StartIlluCoroutine", _ScreenTimeIllu);
        }
        else
        {
            gameObject.SetActive(false);
        }

    }

    private IEnumerator DialogueFadeCoroutine(bool pAppear)
    {
        // Alpha on this object's CanvasGroup is lerped over _FadeTimeDialogue (0.3 s), and the
        // shared timer is reset afterwards for the next fade.
        while (_ElapsedTimeDialogue < _FadeTimeDialogue)
        {
            _ElapsedTimeDialogue += Time.deltaTime;
            if (pAppear)
            {
                GetComponent<CanvasGroup>().alpha = Mathf.Lerp(0, 1, _ElapsedTimeDialogue / _FadeTimeDialogue);

            }
            else
            {
                GetComponent<CanvasGroup>().alpha = Mathf.Lerp(1, 0, _ElapsedTimeDialogue / _FadeTimeDialogue);
            }
            yield return new WaitForEndOfFrame();
        }

        _ElapsedTimeDialogue = 0;
        // Fade-out leads to EndDialogue; fade-in shows the first line unless a press has already
        // done so.
        if(!pAppear)
        {
            EndDialogue();
        }
        else if(_Index < 0)
        {
            NextDialogue();
        }

    }

    private bool CheckInputDown()
    {
        for(int i = 0; i < _NextKeys.Count; i++)
        {
            if(Input.GetKeyDown(_NextKeys[i]))
            {
                return true;
            }
        }

        return Input.GetMouseButtonDown(0);
    }

    /// <summary>
    /// Stops the given coroutine if a handle is passed.
    /// </summary>
    private void EraseCoroutine(Coroutine pCouroutine)
    {
        if(pCouroutine != null)
        {
            StopCoroutine(pCouroutine);
            pCouroutine = null;
        }
    }
}

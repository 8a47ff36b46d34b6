/*
 * Fades the alpha of a set of renderers and UI images between _MinFade and _MaxFade over
 * _FadeDuration seconds. Start can fill empty target lists from child components, then starts the
 * Fading coroutine at once or after _FadePreDuration, and CheckForAndStartCoroutine keeps at most
 * one Fading coroutine running. Each frame Fading computes a 0 to 1 ratio and passes it to the
 * ApplyFade overload matching each target, switching mesh renderer materials to a blended
 * transparent mode first. After each pass the direction can flip between In and Out, passes can
 * repeat with a delay, and the targets can be destroyed or deactivated at the end.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Serialization;
using UnityEngine.UI;

namespace BelveNo.Utils
{
    public class FadeTool : MonoBehaviour
    {
        // ================================ FIELDs ================================
        const string FADE_SETTINGS = "Fade Core";
        const string _COLOR = "_Color";                     // use '_TintColor' for some VFX shaders
        const string LOOPING_SETTINGS = "Looping Settings";
        const string HEADER = "Notes";
        const int N_LINES = 2;
        [HeaderAttribute(HEADER)]
        [SerializeField]
        [MultilineAttribute(N_LINES)]
        private string _Notes;

        /// <summary>
        /// Lower alpha bound: In fades from this value up to _MaxFade and Out fades down to it, and
        /// SetAllObjectsTransparent writes it directly.
        /// </summary>
        [SerializeField, Range(0f, 1f)] private float _MinFade;

        /// <summary>
        /// None is 0 and makes CheckForAndStartCoroutine return without fading; In and Out choose
        /// the lerp direction in each ApplyFade.
        /// </summary>
        [FlagsAttribute]
        public enum FadeType
        {
            None,
            In,
            Out
        }

        // Behaviors
        [SerializeField]
        private bool _PlayOnStart           = false;
        [SerializeField]
        private bool _PlayOnStartAfter      = false;
        [SerializeField]
        private bool _DestroyOnFinish       = false;
        [SerializeField]
        private bool _DesactivateOnFinish   = false;

        [HeaderAttribute(LOOPING_SETTINGS)]
        [SerializeField]
        private bool _ReversedFadeAfterPlaying = false;
        [SerializeField]
        private bool _Looping = false;
        private bool _Reversed = false;
        /// <summary>
        /// Handle of the running Fading coroutine, kept so a new start can stop the old one and two
        /// loops don't write alpha in the same frame.
        /// </summary>
        private Coroutine _Coroutine;
        [SerializeField]
        private float _LoopingDelay = 0.01f;
        /// <summary>
        /// Built once in Awake from _LoopingDelay and reused for every loop pause, so changing
        /// _LoopingDelay afterwards does not change the wait.
        /// </summary>
        private WaitForSeconds _LoppingDelayWaitForSec;

        // Object
        [HeaderAttribute(FADE_SETTINGS)]
        [SerializeField]
        private List<Renderer> _ObjToFade = new List<Renderer>();
        [SerializeField]
        private List<Image> _ImagesToFade = new List<Image>();

        [SerializeField, Range(0f, 1f)]
        private float _MaxFade              = 1;
        [SerializeField, Range(0f, 10f)]
        private float _FadeDuration         = 2.5f;
        [SerializeField]
        private float _FadePreDuration      = 1f;
        [SerializeField]
        private FadeType _FadeType          = FadeType.In;
        [SerializeField]
        private bool _AutoSetup             = true;


        // ================================ MONOBEHAVIOUR METHODS ================================
        private void Awake()
        {
            _LoppingDelayWaitForSec = new WaitForSeconds(_LoopingDelay);
        }
        void Start()
        {
            if (_AutoSetup)
            {
                AutoSetup();
            }

            // _PlayOnStart wins when both flags are set; the delayed start waits _FadePreDuration
            // seconds first.
            if (_PlayOnStart)
            {
                CheckForAndStartCoroutine();
            }
            else if (_PlayOnStartAfter)
            {
                StartCoroutine(PlayOnStartAfter());
            }
        }

        // ================================ METHODS ================================
        private void AutoSetup()
        {
            // Only an empty list is filled, so targets assigned in the Inspector are kept; the
            // search covers this object and its active children.
            if (_ObjToFade.Count == 0)
            {
                _ObjToFade.AddRange(GetComponentsInChildren<Renderer>());
            }
            if (_ImagesToFade.Count == 0)
            {
                _ImagesToFade.AddRange(GetComponentsInChildren<Image>());
            }
        }
        void CheckForAndStartCoroutine()
        {
            if (_FadeType == FadeType.None)
            {
                return;
            }

            if (_Coroutine != null)
            {
                StopCoroutine(_Coroutine);
            }

            _Coroutine = StartCoroutine(Fading());
        }


        // ================================ COROUTINES METHODS ================================
        IEnumerator PlayOnStartAfter()
        {
            yield return new WaitForSeconds(_FadePreDuration);
            CheckForAndStartCoroutine();
        }
        IEnumerator Fading()
        {
            do
            {
                if (_ReversedFadeAfterPlaying)
                {
                    _Reversed = !_Reversed;
                }

                float lElapsedTime = 0;
                // With _FadeDuration at 0 the loop body never runs, so no alpha is written in that
                // pass.
                while (lElapsedTime < _FadeDuration)
                {
                    lElapsedTime += Time.deltaTime;
                    // The ratio can pass 1 on the last frame; Mathf.Lerp clamps it, so the end
                    // alpha is exact. Example: with a duration of 2.5 and 0.02 s frames, the ratio
                    // is 0.5 after 1.25 s.
                    float lRatio = lElapsedTime / _FadeDuration;

                    foreach (var item in _ObjToFade)
                    {
                        // SpriteRenderer is tested first because it also matches Renderer; sprites
                        // are tinted through their color rather than their materials.
                        if (item is SpriteRenderer lSpriteRenderer)
                        {
                            ApplyFade(lSpriteRenderer, lRatio);
                        }
                        else if (item is Renderer lGenericRenderer)
                        {
                            ApplyFade(lGenericRenderer, lRatio);
                        }
                    }
                    foreach (var item in _ImagesToFade)
                    {
                        ApplyFade(item, lRatio);
                    }

                    yield return null;
                }

                // The flip also happens when not looping, so the next start plays the opposite
                // direction.
                if (_ReversedFadeAfterPlaying && _FadeType == FadeType.In)
                {
                    _FadeType = FadeType.Out;
                }
                else if (_ReversedFadeAfterPlaying && _FadeType == FadeType.Out)
                {
                    _FadeType = FadeType.In;
                }

                // _Looping is read at the end of each pass, so clearing it lets the current pass
                // finish and then runs the finish actions below.
                if (_Looping)
                {
                    yield return _LoppingDelayWaitForSec;
                }

            } while (_Looping);


            // Destroy wins over deactivate. Each renderer's and image's own object is destroyed.
            if (_DestroyOnFinish)
            {
                for (int i = 0; i < _ObjToFade.Count; i++)
                {
                    Destroy(_ObjToFade[i].gameObject);
                }
                for (int i = 0; i < _ImagesToFade.Count; i++)
                {
                    Destroy(_ImagesToFade[i].gameObject);
                }
            }
            else if (_DesactivateOnFinish)
            {
                for (int i = 0; i < _ObjToFade.Count; i++)
                {
                    _ObjToFade[i].gameObject.SetActive(false);
                }
                for (int i = 0; i < _ImagesToFade.Count; i++)
                {
                    _ImagesToFade[i].gameObject.SetActive(false);
                }
            }
        }

        private void ApplyFade(SpriteRenderer pSpriteRenderer, float pRatio)
        {
            if (pSpriteRenderer == null)
            {
                return;
            }

            // Example: with _MinFade 0.2 and _MaxFade 1, ratio 0.5 gives 0.6 for either direction,
            // while ratio 0.25 gives 0.4 for In and 0.8 for Out.
            float lAlpha = _FadeType == FadeType.Out ? Mathf.Lerp(_MaxFade, _MinFade, pRatio) : Mathf.Lerp(_MinFade, _MaxFade, pRatio);

            Color lColorRef = pSpriteRenderer.color;
            lColorRef.a = lAlpha;
            pSpriteRenderer.color = lColorRef;
        }
        private void ApplyFade(Renderer pRenderer, float pRatio)
        {
            if (pRenderer == null)
            {
                return;
            }

            // Renderer.materials gives instanced copies for this renderer, so edits to them show
            // on this renderer only and other objects sharing the material are not faded.
            var lMaterials = pRenderer.materials;

            foreach (var lMat in lMaterials)
            {
                if (lMat.HasProperty(_COLOR))
                {
                    // Called every frame, but after the first call the raised render queue makes
                    // it do nothing.
                    SetMaterialToFadeMode(lMat);

                    Color lColorRef = lMat.color;

                    float lAlpha = _FadeType == FadeType.Out ? Mathf.Lerp(_MaxFade, _MinFade, pRatio) : Mathf.Lerp(_MinFade, _MaxFade, pRatio);
                    lColorRef.a = lAlpha;
                    lMat.color = lColorRef;
                }
            }
        }
        private void ApplyFade(Image pImage, float pRatio)
        {
            if (pImage == null)
            {
                return;
            }

            float lAlpha = _FadeType == FadeType.Out ? Mathf.Lerp(_MaxFade, _MinFade, pRatio) : Mathf.Lerp(_MinFade, _MaxFade, pRatio);

            Color lColorRef = pImage.color;
            lColorRef.a = lAlpha;
            pImage.color = lColorRef;
        }
        /// <summary>
        /// Sets every target to _MinFade at once, without a coroutine; it does not stop a running
        /// fade, which overwrites alpha on its next frame.
        /// </summary>
        public void SetAllObjectsTransparent()
        {
            foreach (var item in _ObjToFade)
            {
                if (item is SpriteRenderer lSpriteRenderer)
                {
                    SetSpriteRendererTransparent(lSpriteRenderer);
                }
                else if (item is Renderer lGenericRenderer)
                {
                    SetRendererTransparent(lGenericRenderer);
                }
            }
            foreach (var item in _ImagesToFade)
            {
                SetImageTransparent(item);
            }
        }
        private void SetSpriteRendererTransparent(SpriteRenderer pSpriteRenderer)
        {
            if (pSpriteRenderer == null)
            {
                return;
            }

            // Unlike ApplyFade, this path also switches the sprite's material to fade mode; images
            // only get their color changed.
            SetMaterialToFadeMode(pSpriteRenderer.material);

            Color lColorRef = pSpriteRenderer.color;
            lColorRef.a = _MinFade;
            pSpriteRenderer.color = lColorRef;
        }
        private void SetRendererTransparent(Renderer pRenderer)
        {
            if (pRenderer == null)
            {
                return;
            }

            var lMaterials = pRenderer.materials;

            foreach (var lMat in lMaterials)
            {
                if (lMat.HasProperty(_COLOR))
                {
                    SetMaterialToFadeMode(lMat);

                    Color lColorRef = lMat.color;
                    lColorRef.a = _MinFade;
                    lMat.color = lColorRef;
                }
            }
        }
        private void SetImageTransparent(Image pImage)
        {
            if (pImage == null)
            {
                return;
            }

            Color lColorRef = pImage.color;
            lColorRef.a = _MinFade;
            pImage.color = lColorRef;
        }

        /// <summary>
        /// Transform the current material of a renderer to a mode where the transparency actually works
        /// </summary>
        private void SetMaterialToFadeMode(Material pMat)
        {
            // Queue 3000 is Unity's Transparent queue; a material already at or above it is left
            // as it is, so repeated calls change nothing.
            if (pMat.renderQueue < 3000)
            {
                // 2 is the _Mode value the Standard shader uses for Fade. The blend factors below
                // mix by source alpha, and depth writing is turned off so transparent surfaces
                // don't hide what lies behind them.
                pMat.SetFloat("_Mode", 2);
                pMat.renderQueue = 3000;
                pMat.SetInt("_SrcBlend", (int)UnityEngine.Rendering.BlendMode.SrcAlpha);
                pMat.SetInt("_DstBlend", (int)UnityEngine.Rendering.BlendMode.OneMinusSrcAlpha);
                pMat.SetInt("_ZWrite", 0);
                pMat.DisableKeyword("_ALPHATEST_ON");
                pMat.EnableKeyword("_ALPHABLEND_ON");
                pMat.DisableKeyword("_ALPHAPREMULTIPLY_ON");
            }
        }
    }
}

/*
 * Lowers the door nine units with an elastic ease over 2.3 seconds of unscaled time, so it still
 * moves when the game's time scale is zero, while the camera focuses on it. Start must run before
 * DoLerp, because the path is measured from the position it stores.
 */
using System.Collections;
using System.Collections.Generic;
using BelveNo.Utils;
using UnityEngine;

public class BossDoor : Singleton<BossDoor>
{
    Vector3 _StartPos;
    void Start()
    {
        _StartPos = transform.position;
    }

    public void DoLerp()
    {
        StartCoroutine(LerpDoor());
    }

    IEnumerator LerpDoor()
    {
        float lTime = 0;
        float lDuration = 2.3f;
        
        Singleton<CameraManager>.Instance.LaunchCameraFocus(CameraManager.ELerpType.BounceIn, 2.4f, 0.4f,transform.position, 14);

        while (lTime <= lDuration)
        {
            lTime += Time.unscaledDeltaTime;
            transform.position = new Vector3(_StartPos.x,
                Easing.EaseInOutElastic(_StartPos.y, _StartPos.y - 9, lTime / lDuration), _StartPos.z);
            yield return null;
        }
        
        // The last frame can stop short of or past t = 1, so the door is snapped exactly nine
        // units down.
        transform.position = new Vector3(_StartPos.x, _StartPos.y - 9, _StartPos.z);

    }
}

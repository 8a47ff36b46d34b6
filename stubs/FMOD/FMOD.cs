// Stand-in for FMOD Studio and its Unity integration, written for this project from FMOD's documented behaviour; not the real library. No sound is made: starts, stops and parameter changes are logged to standard error.
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

namespace FMOD
{
    #region Core types

    public enum RESULT
    {
        OK = 0,
        ERR_INVALID_HANDLE = 30,
    }

    public struct VECTOR
    {
        public float x;
        public float y;
        public float z;
    }

    /// <summary>3D position and orientation of an event.</summary>
    public struct ATTRIBUTES_3D
    {
        public VECTOR position;
        public VECTOR forward;
        public VECTOR up;
    }

    #endregion
}

namespace FMOD.Studio
{
    #region Studio types

    public enum STOP_MODE
    {
        ALLOWFADEOUT = 0,
        IMMEDIATE = 1,
    }

    /// <summary>
    /// Handle to an event instance. A default or released handle is invalid and its calls return
    /// ERR_INVALID_HANDLE. Path and IsPlaying are for the host to show.
    /// </summary>
    public struct EventInstance
    {
        /// <summary>What the handle points to; shared by copies of the handle.</summary>
        internal sealed class State
        {
            public string Path;
            public float Volume = 1f;
            public Vector3 Position;
            public bool IsPlaying;
            public bool Released;
        }

        private readonly State _State;

        internal EventInstance(State pState) { _State = pState; }

        public string Path => _State?.Path;
        public bool IsPlaying => _State != null && _State.IsPlaying;

        public bool isValid() => _State != null && !_State.Released;

        public RESULT start()
        {
            if (!isValid()) return RESULT.ERR_INVALID_HANDLE;
            _State.IsPlaying = true;
            FMODUnity.RuntimeManager.Log($"start {Describe()}");
            return RESULT.OK;
        }

        public RESULT stop(STOP_MODE pMode)
        {
            if (!isValid()) return RESULT.ERR_INVALID_HANDLE;
            _State.IsPlaying = false;
            FMODUnity.RuntimeManager.Log($"stop ({pMode}) {Describe()}");
            return RESULT.OK;
        }

        public RESULT setVolume(float pVolume)
        {
            if (!isValid()) return RESULT.ERR_INVALID_HANDLE;
            _State.Volume = pVolume;
            return RESULT.OK;
        }

        public RESULT set3DAttributes(ATTRIBUTES_3D pAttributes)
        {
            if (!isValid()) return RESULT.ERR_INVALID_HANDLE;
            _State.Position = new Vector3(pAttributes.position.x, pAttributes.position.y, pAttributes.position.z);
            return RESULT.OK;
        }

        /// <summary>Frees the handle; the stand-in drops it from RuntimeManager.Instances at once.</summary>
        public RESULT release()
        {
            if (!isValid()) return RESULT.ERR_INVALID_HANDLE;
            _State.Released = true;
            FMODUnity.RuntimeManager.Forget(_State);
            return RESULT.OK;
        }

        private string Describe()
        {
            return string.Format(CultureInfo.InvariantCulture, "{0} volume {1:0.##} at {2}", _State.Path, _State.Volume, _State.Position);
        }
    }

    /// <summary>The Studio system: global parameters.</summary>
    public struct System
    {
        public RESULT setParameterByName(string pName, float pValue, bool pIgnoreSeekSpeed = false)
        {
            FMODUnity.RuntimeManager.SetParameter(pName, pValue);
            return RESULT.OK;
        }
    }

    #endregion
}

namespace FMODUnity
{
    #region EventReference

    /// <summary>Names an FMOD event by its path ("event:/...").</summary>
    [global::System.Serializable]
    public struct EventReference
    {
        public string Path;
    }

    #endregion

    #region RuntimeManager

    /// <summary>
    /// Creates event instances and keeps the global parameters. ParameterValues and Instances (the
    /// instances not yet released) are for the host to show; Clear empties both (Engine.Reset).
    /// </summary>
    public static class RuntimeManager
    {
        private static readonly Dictionary<string, float> s_Parameters = new Dictionary<string, float>();
        private static readonly List<FMOD.Studio.EventInstance.State> s_Instances = new List<FMOD.Studio.EventInstance.State>();

        public static FMOD.Studio.System StudioSystem => default;

        public static IReadOnlyDictionary<string, float> ParameterValues => s_Parameters;

        public static IReadOnlyList<FMOD.Studio.EventInstance> Instances
        {
            get
            {
                List<FMOD.Studio.EventInstance> lResult = new List<FMOD.Studio.EventInstance>();
                foreach (FMOD.Studio.EventInstance.State lState in s_Instances)
                {
                    lResult.Add(new FMOD.Studio.EventInstance(lState));
                }
                return lResult;
            }
        }

        public static FMOD.Studio.EventInstance CreateInstance(EventReference pReference) => CreateInstance(pReference.Path);

        public static FMOD.Studio.EventInstance CreateInstance(string pPath)
        {
            FMOD.Studio.EventInstance.State lState = new FMOD.Studio.EventInstance.State { Path = pPath };
            s_Instances.Add(lState);
            return new FMOD.Studio.EventInstance(lState);
        }

        internal static void Clear()
        {
            s_Parameters.Clear();
            s_Instances.Clear();
        }

        internal static void SetParameter(string pName, float pValue)
        {
            s_Parameters[pName] = pValue;
            Log(string.Format(CultureInfo.InvariantCulture, "parameter {0} = {1}", pName, pValue));
        }

        internal static void Forget(FMOD.Studio.EventInstance.State pState) => s_Instances.Remove(pState);

        internal static void Log(string pMessage) => global::System.Console.Error.WriteLine("[FMOD] " + pMessage);
    }

    #endregion

    #region RuntimeUtils

    public static class RuntimeUtils
    {
        public static FMOD.VECTOR ToFMODVector(Vector3 pVector) => new FMOD.VECTOR { x = pVector.x, y = pVector.y, z = pVector.z };

        /// <summary>Position only; facing forward and up.</summary>
        public static FMOD.ATTRIBUTES_3D To3DAttributes(Vector3 pPosition)
        {
            return new FMOD.ATTRIBUTES_3D
            {
                position = ToFMODVector(pPosition),
                forward = ToFMODVector(Vector3.forward),
                up = ToFMODVector(Vector3.up),
            };
        }
    }

    #endregion
}

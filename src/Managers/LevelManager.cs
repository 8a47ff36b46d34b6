using System.Collections.Generic;
using UnityEngine;

/// <summary>
///     This script is used to store everything that is happening in the current level, such as player progression,
///     collectibles...
///     In short, it is an autosave script that communicates to the UserManager from time to time
/// </summary>

namespace Managers
{
    /// <summary>
    /// Static state for the level being played, filled by LoadLevel and written to UserManager on
    /// every checkpoint and on OnWin.
    /// </summary>
    public static class LevelManager
    {
        #region Variables

        public static int coinsCollected = 0; //the coins collected since the beginning of the level
        private static int _LevelIndex = 0; // the index of the level in order, starting from 0
        public static List<bool> collectibles = new List<bool>(); // bool values of each collectibles in the level
        public static List<bool> checkpoints = new List<bool>(); // all the checkpoint bool values in the level.
        public static Vector3 lastCheckpoint = Vector3.zero;

        #endregion

        #region Load Level

        public static void LoadLevel(string pScene)
        {
            UnityEngine.SceneManagement.SceneManager.LoadScene(pScene);
            // Any scene other than SCENE_LEVEL_ONE maps to index 1, so a new level scene needs its
            // own branch here.
            if (pScene == Global.SCENE_LEVEL_ONE)
                _LevelIndex = 0;
            else
                _LevelIndex = 1;
            // Each listener is removed before it is added, so loading levels several times keeps
            // one of each.
            EventManager.Instance.RemoveListener(EventType.OnCheckpointReached, OnCheckpointReached);
            EventManager.Instance.AddListener(EventType.OnCheckpointReached, OnCheckpointReached);
            // OnWin triggers a full record save, the same as a checkpoint, then OnWin clears the
            // saved checkpoint.
            EventManager.Instance.RemoveListener(EventType.OnWin, OnCheckpointReached);
            EventManager.Instance.AddListener(EventType.OnWin, OnCheckpointReached);
            EventManager.Instance.RemoveListener(EventType.OnWin, OnWin);
            EventManager.Instance.AddListener(EventType.OnWin, OnWin);
            // Collectibles and checkpoint come from saved data, so they must be read after
            // _LevelIndex is set above.
            collectibles = UserManager.GetLevelCollectibles(_LevelIndex);
            // A resumed run counts the pickups it already took; a new one starts at 0.
            coinsCollected = collectibles.FindAll(c => c).Count;
            lastCheckpoint = UserManager.GetLastLevelCheckpoint(_LevelIndex);
            // Only a resumed run has visited checkpoints: a finished level, its saved checkpoint
            // cleared by OnWin, starts again with none.
            checkpoints = lastCheckpoint != Vector3.zero ? UserManager.GetLevelCheckpoints(_LevelIndex) : new List<bool>();
        }

        #endregion

        #region Checkpoint

        //called every time a player reaches a checkpoint
        public static void OnCheckpointReached()
        {
            // Time taken so far, e.g. maxTime 300 with 120 left on the timer gives 180.
            float timeToComplete = Timer.Instance.maxTime - Timer.Instance.time;
            int pointsToAdd = ScoreManager.GetScore(timeToComplete, Timer.Instance.maxTime, coinsCollected,
                Collectible.coinsList.Count);
            UserManager.SetLevelRecords(_LevelIndex, timeToComplete, coinsCollected, pointsToAdd,
                CheckpointHandler.currentCheckpointHandler.GetLastCheckpointPos(),
                CollectibleContainer.Instance.GetCollectiblesStatus(),
                CheckpointHandler.currentCheckpointHandler.GetCheckpointsStatus());
        }

        #endregion

        /// <summary>
        ///     Called when player finishes the level to set the last checkpoint and so avoid bugs
        /// </summary>
        public static void OnWin()
        {
            // Vector3.zero is the same value lastCheckpoint starts with, so finishing clears the
            // saved checkpoint.
            UserManager.SetLevelCheckpoint(_LevelIndex, Vector3.zero);
        }
    }
}

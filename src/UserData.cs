using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A stored user. levelStats holds one entry per level, indexed like LevelManager's level index.
/// </summary>
[System.Serializable]
public class UserData
{
    public string username;
    /// <summary>
    /// Sum of the best score of each level.
    /// </summary>
    public int totalScore;
    public List<LevelStats> levelStats = new List<LevelStats>();
}

/// <summary>
/// One user's progress in one level, as saved at the last checkpoint reached.
/// </summary>
[System.Serializable]
public class LevelStats
{
    /// <summary>
    /// Best score reached in the level.
    /// </summary>
    public int score;
    public float time;
    public int coins;
    /// <summary>
    /// Where the player comes back; zero means the level's own spawn.
    /// </summary>
    public Vector3 checkpoint;
    /// <summary>
    /// Collected flag of each collectible, in the container's child order.
    /// </summary>
    public List<bool> collectibles = new List<bool>();
    /// <summary>
    /// Visited flag of each checkpoint, in the CheckpointHandler's order.
    /// </summary>
    public List<bool> checkpoints = new List<bool>();
}

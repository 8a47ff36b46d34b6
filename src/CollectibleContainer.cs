/*
 * Keeps the ordered list of pickups under this object and rolls back pickups taken since the last
 * checkpoint when the player respawns. Reaching a checkpoint clears each pickup's
 * isCollectedAfterCheckpoint flag, which makes everything taken so far permanent. Respawning
 * reactivates every pickup still flagged and undoes its counter and HUD gains.
 */
using System.Collections.Generic;
using BelveNo.Utils;
using UnityEngine;

public class CollectibleContainer : Singleton<CollectibleContainer>
{
    public List<Collectible> collectibles = new List<Collectible>();

    protected override void Awake()
    {
        base.Awake();
        
        // One entry per direct child, in child order; this order is the index Collectible.Start
        // uses to read saved flags.
        for (int i = 0, childCount = transform.childCount; i < childCount; i++)
        {
            collectibles.Add(transform.GetChild(i).GetComponent<Collectible>());
        }
    }

    private void Start()
    {
        PersistentSingleton<EventManager>.Instance.AddListener(EventType.OnCheckpointReached, OnNewCheckpointReached);
        PersistentSingleton<EventManager>.Instance.AddListener(EventType.OnRespawn, OnCheckpointRespawn);
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        if (PersistentSingleton<EventManager>.Instance != null)
        {
            PersistentSingleton<EventManager>.Instance.RemoveListener(EventType.OnCheckpointReached, OnNewCheckpointReached);
            PersistentSingleton<EventManager>.Instance.RemoveListener(EventType.OnRespawn, OnCheckpointRespawn);
        }
    }

    public List<bool> GetCollectiblesStatus()
    {
        List<bool> collectiblesStatus = new List<bool>();

        for (int i = 0, collectiblesCount = collectibles.Count; i < collectiblesCount; i++)
        {
            // Same order as collectibles, so entry i describes the child at index i.
            collectiblesStatus.Add(collectibles[i].isCollected);
        }

        return collectiblesStatus;
    }

    public void OnNewCheckpointReached()
    {
        Collectible collectible;
        for (int i = 0, collectiblesCount = collectibles.Count; i < collectiblesCount; i++)
        {
            collectible = collectibles[i];
            // Whatever its prior state, every flag ends up false, so only pickups taken after this
            // point can be rolled back.
            if (collectible.isCollectedAfterCheckpoint)
            {
                collectible.isCollectedAfterCheckpoint = false;
            }
        }
    }

    public void OnCheckpointRespawn()
    {
        Collectible collectible;
        for (int i = 0, collectiblesCount = collectibles.Count; i < collectiblesCount; i++)
        {
            collectible = collectibles[i];
            if (collectible.isCollectedAfterCheckpoint)
            {
                collectible.gameObject.SetActive(true);
                collectible.isCollected = collectible.isCollectedAfterCheckpoint = false;
                // Decrements for every kind, matching the unconditional increment in
                // CollectibleEarned.
                Managers.LevelManager.coinsCollected--;
                // Takes back what CollectibleEarned added to the HUD: 1 for a coin, 10 for a super coin.
                int lTakenBack = 0;
                if (collectible.collectibleType == Collectible.CollectibleType.Coin)
                    lTakenBack = 1;
                else if (collectible.collectibleType == Collectible.CollectibleType.SuperCoin)
                    lTakenBack = 10;
                GameHudView.Instance.UpdateText(-lTakenBack);
                // Resetting this lets the grab sound play again when the pickup is taken again.
                collectibles[i]._PlaySoundOnce = false;
            }
        }
    }

   
}

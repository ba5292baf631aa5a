/*
 * Coin that a local character picks up by touching it; the pickup is sent as an RPC to all
 * clients, where Collect plays the sound, adds one to the score, records the position and flies
 * the coin.
 */
using UnityEngine;
using Brivetia.Managers;

public class Coins : Photon.MonoBehaviour {

    public AudioClip sfx_CoinCollected;

    [HideInInspector]
    public bool collected;

    [RPC]
    void Collect()
    {  
        // Collected is set only when the RPC runs, so repeated triggers can send extra RPCs; this
        // check makes the extras do nothing.
        if (collected) return;
        AudioManager.Instance.PlayAudioClip(sfx_CoinCollected);

        // Adds score to the level manager game state
        Level_Manager.Instance.AddScore(1);
        LevelState.AddCoinCollected(this.transform.position);

        FlyingCollectiblesCam.Fly(this);
        this.collected = true;
    }

    void OnTriggerEnter(Collider Col)
    {
        if (!this.enabled) return;
        if (collected) return;

        // If a character touches it, give the player the coin!
        if (Col.gameObject.tag == "Character")
        {
            PlayerController Char = Col.gameObject.GetComponent<PlayerController>();
            // Remote players are skipped so only the client whose own character touched the coin
            // broadcasts the pickup.
            if ((Char == null) || (Char.isRemotePlayer)) return;
            photonView.RPC("Collect", PhotonTargets.All);
        }
    }
}

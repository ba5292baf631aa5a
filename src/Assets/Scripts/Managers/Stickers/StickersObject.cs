using System.Collections.Generic;
using UnityEngine;
using Brivetia.Managers;

public class StickersObject : MonoBehaviour {

    public Texture Image;
    public string Name;
    public bool Collected;

    /// <summary>
    /// Play this sound when Collected Colliding with character.
    /// </summary>
    public AudioClip collected;
    
    [Header("Particle Effects")]
    public GameObject particleEffects;
    public Vector3 offsetTransform;
    private GameObject _pfxGameObject;

    private Vector3 _animStartPosition;

    # region private values

    void Start()
    {
        Image = renderer.material.mainTexture;
        Name = gameObject.name;

        if (animation != null)
        {
            // Stores the resting local position, which LateUpdate adds back after the animation
            // writes the position each frame, so the clip plays relative to where the object was
            // placed.
            _animStartPosition = transform.localPosition;
        }

        // Setup Particle Effects game object based on prefab
        if (particleEffects)
        {
            _pfxGameObject = Instantiate(particleEffects) as GameObject;
            if (_pfxGameObject != null)
            {
                _pfxGameObject.transform.parent = transform;
                _pfxGameObject.transform.localPosition = offsetTransform;
                _pfxGameObject.transform.rotation = Quaternion.identity;
                // The effect starts at zero scale.
                _pfxGameObject.transform.localScale = Vector3.zero;
                // Layer 15 is applied to the effect and all of its descendants.
                SetLayerToPlayer(_pfxGameObject, 15);
            }
        }

        // Check if this sticker has been collected in past.
        if (PlayerPrefsX.GetBool(gameObject.name + "Sticker Collected"))
        {
            // A sticker saved as collected is hidden at once, and no popups appear because the
            // saved flag is already true.
            SetAsCollected ();
        }
    }

    /// <summary>
    /// Adjust offset from start position
    /// after animations.
    /// </summary>
    void LateUpdate()
    {
        if (animation != null)
        {
            transform.localPosition += _animStartPosition;
        }
    }

    void OnTriggerEnter(Collider Col)
    {
        if (!this.enabled) return;
        if (Col.gameObject.tag != "Character"
            || !renderer.enabled) return;
        AudioManager.Instance.PlayAudioClip(collected);
        SetAsCollected ();
    }

    # endregion

    # region public methods

    public void SetAsCollected ()
    {
        // check if already unlocked collect popup is already done
        // we don't want to display it twice
        var notAlreadyUnlocked = !PlayerPrefsX.GetBool (Name + "Sticker Collected", false);

        // Sticker Collected Key will be the name of object + "Sticker Collected"
        Collected = true;
        PlayerPrefsX.SetBool (Name + "Sticker Collected", true);
        renderer.enabled = false;
        Destroy(_pfxGameObject);
        LevelState.AddStickerCollected (Name);

        if (notAlreadyUnlocked) {
            // The cast relies on Image being the renderer's main texture taken in Start.
            PopupUnlock.AddToQueue (PopupUnlock.PopupUnlockType.Collectible, (Texture2D)Image);
           
            List<ShopItem> newlyUnlockedItems = ItemManager.instance.GetCollectibleUnlockedItem (Name);
            if (newlyUnlockedItems.Count > 0) {
                foreach (ShopItem sI in newlyUnlockedItems) {
                    PopupUnlock.AddToQueue (PopupUnlock.PopupUnlockType.Item, sI.icon);
                }
            }

        }

    }

    # endregion

    # region private methods
    
    /// <summary>
    /// Sets the layer of the object and all its children.
    /// </summary>
    private static void SetLayerToPlayer(GameObject gobj, int layern)
    {
        gobj.layer = layern;
        foreach (Transform trans in gobj.transform)
        {
            trans.gameObject.layer = layern;
            // The recursive call covers every deeper level of children.
            SetLayerToPlayer(trans.gameObject, layern);
        }
    }
    
    # endregion
}

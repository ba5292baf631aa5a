/*
 * Applies the chosen survival settings to a segment's scene objects in Awake: starting-platform
 * texture, floor material and water tint, skybox with fog and ambient light, and optionally the
 * music playlist. Each value comes from SurvivalSettings and each asset is loaded from Resources
 * by a path built from the enum name, so asset names must match the enum names. Fog, ambient light
 * and the playlist are shared scene state, so every segment that runs Awake applies them again.
 */
using UnityEngine;
using Brivetia.Managers;

public class AreaSettings : MonoBehaviour {
	
	private string floorMaterialPath;
    public e_FloorType floorType;
    public e_BlockMaterial blockType;
    [SerializeField] 
    private Material[] floorMaterialList;

    private string skyMaterialPath;
    public e_SkyType skyType;
    [SerializeField]
    private Material skyMaterial;

    public GameObject floor;
    /// <summary>
    /// Surfaces tinted or hidden according to the floor type.
    /// </summary>
    public Renderer[] newWaterRenderers;

    public Renderer[] startingPlatforms;

    public GameObject sky;

    public AudioManager am;
    public Kill_Platform kp;

    /// <summary>
    /// Set by LevelGenerator after spawning; PlayerTrackerTrigger reads it.
    /// </summary>
    public int segmentIndex;
    /// <summary>
    /// When false, the playlist is left as it is.
    /// </summary>
    public bool applyMusic = true;

    void Awake()
    {
        // Missing references are looked up here so a prefab can leave them empty.
        if (sky == null) {
            sky = GameObject.FindGameObjectWithTag("Skydome");
        }

        if (am == null) {
            am = AudioManager.Instance;
        }

        applySettings();
    }

    public void applySettings()
    {
        // Order: blocks, floor, sky, then music if enabled.
        changeBlocks();
        changeFloor();
        changeSky();
        if(applyMusic) changeMusic();
    }

    public void changeMusic()
    {
        // Each case replaces the whole playlist; a value with no case leaves the current playlist,
        // though LoopAll is still set false.
        e_Music music = (e_Music)SurvivalSettings.GetMusic();
        switch (music)
                {
                    case e_Music.Braying_In_The_Barn:
                        {
                            am.Playlist = new AudioClip[]{Resources.Load<AudioClip>("Audio/BGM/Braying in the Barn")};
                            break;
                        }
                    case e_Music.Chubbs__Theme:
                        {
                            am.Playlist = new AudioClip[]{Resources.Load<AudioClip>("Audio/BGM/Chubbs Theme")};
                            break;
                        }
                    case e_Music.Tempo_s_Theme:
                        {
                            // Two clips, an intro followed by a loop.
                            am.Playlist = new AudioClip[]{Resources.Load<AudioClip>("Audio/BGM/Tempos Intro"), Resources.Load<AudioClip>("Audio/BGM/Tempos Loop")};
                            break;
                        }
                    case e_Music.Donut_s_Theme:
                        {
                            am.Playlist = new AudioClip[]{Resources.Load<AudioClip>("Audio/BGM/Do a Donut Roll!")};
                            break;
                        }
                    case e_Music.Troll_s_Theme:
                        {
                            am.Playlist = new AudioClip[]{Resources.Load<AudioClip>("Audio/BGM/Trolls Tower")};
                            break;
                        }
                    case e_Music.Quick_Step:
                        {
                            am.Playlist = new AudioClip[]{Resources.Load<AudioClip>("Audio/BGM/Quick Step")};
                            break;
                        }
                }
                am.LoopAll = false;
    }

    public void changeBlocks()
    {
        blockType = SurvivalSettings.GetBlockType();
        // The texture file name is the platform base name plus the block type's enum name.
        Texture2D newTexture = Resources.Load<Texture2D>("Art Assets/Environment/StartingPlatform/Starting Platform_" + blockType.ToString());
        for (int i = 0; i < startingPlatforms.Length; i++)
        {
            // Renderer.material gives each platform its own material instance, so the shared asset
            // is untouched.
            startingPlatforms[i].material.mainTexture = newTexture;
        }
    }

    public void changeFloor(){ 
        // floor
        floorType = SurvivalSettings.GetFloorType();
        floorMaterialPath = "Art Assets/Environment/Bottom Floor/Textures/" + floorType.ToString();
        floorMaterialList = new Material[Resources.LoadAll(floorMaterialPath).Length];
        // Only Material assets under the floor type's folder are kept.
        floorMaterialList = Resources.LoadAll<Material>(floorMaterialPath);
        // A random pick per segment, so segments with the same floor type can differ; the folder
        // needs at least one material.
        int index = Random.Range(0, floorMaterialList.Length);
        Renderer floorRenderer = floor.GetComponentInChildren<Renderer>();
        floorRenderer.material = floorMaterialList[index];
        // The kill platform gets the splash effect named after the floor type, and is looked up if
        // not assigned.
        GameObject newWaterSplash = Resources.Load<GameObject>("Prefabs/Effects/Water Splash " + floorType);
        if (kp == null) { kp = FindObjectOfType<Kill_Platform>(); }
        kp.WaterSplash = newWaterSplash;

        // water
        switch (floorType)
        {
            // Water, Lava and Ice enable and tint the water renderers through three shader colour
            // properties; Sand hides them; any other type leaves them unchanged.
            case e_FloorType.Water:
                {
                    for (int i = 0; i < newWaterRenderers.Length; i++)
                    {
                        Renderer water = newWaterRenderers[i];
                        water.enabled = true;
                        water.material.SetColor("_BaseColor", new Color(0f, 0.6117647f, 0.77254903f));
                        water.material.SetColor("_ReflectionColor", new Color(0.5803922f, 0.6862745f, 0.7607843f));
                        water.material.SetColor("_SpecularColor", new Color(0.21176471f, 0.7137255f, 0.7372549f));
                    }
                    break;
                }
            case e_FloorType.Lava:
                {
                    for (int i = 0; i < newWaterRenderers.Length; i++)
                    {
                        Renderer water = newWaterRenderers[i];
                        water.enabled = true;
                        water.material.SetColor("_BaseColor", new Color(0.8235294f, 0.11764706f, 0f));
                        water.material.SetColor("_ReflectionColor", new Color(1f, 0.22745098f, 0f));
                        water.material.SetColor("_SpecularColor", new Color(1f, 0.7254902f, 0f));
                    }
                    break;
                }
            case e_FloorType.Sand:
                {
                    for (int i = 0; i < newWaterRenderers.Length; i++)
                    {
                        Renderer water = newWaterRenderers[i];
                        water.enabled = false;
                    }
                    break;
                }
            case e_FloorType.Ice:
                {
                    for (int i = 0; i < newWaterRenderers.Length; i++)
                    {
                        Renderer water = newWaterRenderers[i];
                        water.enabled = true;
                        water.material.SetColor("_BaseColor", new Color(0.42745098f, 0.88235295f, 1f));
                        water.material.SetColor("_ReflectionColor", new Color(0.5803922f, 0.6862745f, 0.7607843f));
                        water.material.SetColor("_SpecularColor", new Color(0.21176471f, 0.7137255f, 0.7372549f));
                    }
                    break;
                }
        }
    }

    public void changeSky() {
        // sky
        skyType = SurvivalSettings.GetSkyType();
        skyMaterialPath = "Art Assets/Environment/Skyboxes/Materials/" + skyType.ToString();
        skyMaterial = Resources.Load(skyMaterialPath) as Material;
        // The loaded material replaces the sky object's material, so the sky object needs a
        // renderer.
        sky.renderer.material = skyMaterial;
        switch (skyType)
        {
            // RenderSettings is scene-wide; types that set no fog density or ambient light keep
            // whatever an earlier call left.
            case e_SkyType.Cave:
                {
                    RenderSettings.fogColor = new Color(0.1764706f, 0.1764706f, 0.1764706f);
                    // For Cave only, the coin, life and death counters turn white when the in-game
                    // UI exists.
                    if (LevelUI.instance != null) {
                        LevelUI.instance.uiInGame.txtCoins.color = Color.white;
                        LevelUI.instance.uiInGame.txtLifes.color = Color.white;
                        LevelUI.instance.uiInGame.txtDeaths.color = Color.white;
                    }
                    break;
                }
            case e_SkyType.Ice:
                {
                    RenderSettings.fogColor = new Color(0.36078432f, 0.8392157f, 1f);
                    RenderSettings.ambientLight = new Color(0.3647059f, 0.48235294f, 0.52156866f);
                    RenderSettings.fogDensity = 0.006f;
                    break;
                }
            case e_SkyType.Morning:
                {
                    RenderSettings.fogColor = new Color(0.8745098f, 0.9647059f, 1f);
                    RenderSettings.ambientLight = new Color(0.5019608f, 0.5372549f, 0.53333336f);
                    break;
                }
            case e_SkyType.Morning2:
                {
                    RenderSettings.fogColor = new Color(0.16078432f, 0.75686276f, 1f);
                    RenderSettings.ambientLight = new Color(0.5019608f, 0.5372549f, 0.53333336f);
                    break;
                }
            case e_SkyType.Morning3:
                {
                    RenderSettings.fogColor = new Color(0.6627451f, 0.9019608f, 1f);
                    RenderSettings.ambientLight = new Color(0.5019608f, 0.5372549f, 0.53333336f);
                    break;
                }
            case e_SkyType.Evening:
                {
                    RenderSettings.fogColor = new Color(1f, 0.7921569f, 0.6039216f);
                    RenderSettings.ambientLight = new Color(0.53333336f, 0.46666667f, 0.4117647f);
                    RenderSettings.fogDensity = 0.006f;
                    break;
                }
            case e_SkyType.Evening2:
                {
                    RenderSettings.fogColor = new Color(1f, 0.8980392f, 0.80784315f);
                    RenderSettings.ambientLight = new Color(0.53333336f, 0.46666667f, 0.4117647f);
                    RenderSettings.fogDensity = 0.006f;
                    break;
                }
            case e_SkyType.Night:
                {
                    RenderSettings.fogColor = new Color(0.9098039f, 0.91764706f, 0.99215686f);
                    RenderSettings.ambientLight = new Color(0.26666668f, 0.30980393f, 0.38039216f);
                    break;
                }
        }
    }
}

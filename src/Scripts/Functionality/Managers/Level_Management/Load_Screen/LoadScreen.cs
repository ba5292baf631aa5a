/*
 * Runs a persistent loading overlay. LoadLevel starts ShowLoadingScreen, which hides the outgoing
 * scene's flagged objects, strips one culling-mask layer from outside lights and fades the overlay
 * in or to black. It then streams the scene asynchronously while stretching the progress bar,
 * reapplies the light mask, enables the new scene's flagged objects and fades out. _isLoading
 * blocks overlapping loads, and IsBusy covers the whole sequence. A random unlocked character is
 * shown as a display model while the overlay is up.
 */
using Brivetia.Utilities;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class LoadScreen : MonoBehaviour
{
  private static LoadScreen _instance;
  public float FadeSpeed = 3f;
  public string LevelToLoad;
  public Canvas canvas;
  public Graphic background;
  public Graphic progressBar;
  public Graphic loadingText;
  public GameObject chara;
  public bool ManualTextPos;
  private bool _isLoading;
  private bool _canContinueLoading;

  /// <summary>
  /// Loads the overlay prefab from Resources on first access and marks it DontDestroyOnLoad, so one
  /// overlay survives every scene change.
  /// </summary>
  public static LoadScreen Instance
  {
    get
    {
      if (LoadScreen._instance == null)
      {
        LoadScreen resource = Resources.Load<LoadScreen>("Prefabs/Level Management/LoadingScreen");
        LoadScreen._instance = (LoadScreen) Object.Instantiate(resource);
        Object.DontDestroyOnLoad(LoadScreen._instance.gameObject);
      }
      return LoadScreen._instance;
    }
  }

  public static bool IsBusy { get; private set; }

  /// <summary>
  /// Reads the field rather than Instance, so asking never creates the overlay; it is false while
  /// none exists.
  /// </summary>
  public static bool IsLoading
  {
    get
    {
      return LoadScreen._instance && LoadScreen._instance._isLoading;
    }
  }

  /// <summary>
  /// Builds a display copy of a random unlocked character under the overlay and moves it onto the
  /// overlay's layer. Its controller, rigidbody and anti-cheat component are destroyed so it cannot
  /// act as a player. The int Random.Range excludes its upper bound, so the index stays inside the
  /// list, which must not be empty.
  /// </summary>
  private void LoadRandomCharacter()
  {
    List<e_Character> unlockedCharacters = ShopTransactions.GetUnlockedCharacters();
    int index = Random.Range(0, unlockedCharacters.Count);
    this.chara = Object.Instantiate(Resources.Load<GameObject>("Prefabs/Characters/Goats/" + unlockedCharacters[index])) as GameObject;
    this.chara.transform.parent = this.transform;
    this.chara.transform.localPosition = new Vector3(0.0f, 0.25f, 3f);
    this.chara.transform.localScale = new Vector3(0.2f, 0.2f, 0.2f);
    this.chara.transform.localRotation = Quaternion.Euler(new Vector3(0.0f, 220f, 0.0f));
    this.chara.tag = null;
    GeneralUtilities.SetLayerRecursively(this.chara, this.gameObject.layer, true);
    Object.Destroy(this.chara.GetComponent<PlayerController>());
    Object.Destroy(this.chara.rigidbody);
    Object.Destroy(this.chara.GetComponentInChildren<CreateAntiCheats>());
    Renderer[] renderers = this.chara.GetComponentsInChildren<Renderer>();
    Shader shader = Shader.Find("Toon/Lighted Outline No Ambient");
    for (int i = 0; i < renderers.Length; ++i)
      renderers[i].material.shader = shader;
  }

  private void Awake()
  {
    this.transform.localScale = new Vector3(1f, 1f, 1f);
    this.progressBar.gameObject.SetActive(false);
    this.loadingText.gameObject.SetActive(false);
  }

  /// <summary>
  /// Cycles the label through one, two and three dots at 0.8 s each, a 2.4 s loop; it casts
  /// loadingText to Text.
  /// </summary>
  private IEnumerator DotDotDot()
  {
    Text lt = this.loadingText as Text;
    while (true)
    {
      lt.text = "Loading.";
      yield return new WaitForSeconds(0.8f);
      lt.text = "Loading..";
      yield return new WaitForSeconds(0.8f);
      lt.text = "Loading...";
      yield return new WaitForSeconds(0.8f);
    }
  }

  /// <summary>
  /// A call made while a load runs is ignored; the flag is cleared only at the end of
  /// ShowLoadingScreen.
  /// </summary>
  public void LoadLevel(string level, bool fadingBlack = false)
  {
    if (this._isLoading)
      return;
    this._isLoading = true;
    this.LevelToLoad = level;
    this.StartCoroutine(this.ShowLoadingScreen(fadingBlack));
    if (SteamFunctions.Instance == null)
      return;
    SteamFunctions.Instance.StoreStats();
  }

  private IEnumerator ShowLoadingScreen(bool fadingBlack)
  {
    // Run before the load, these act on the outgoing scene's lights and LoadScreenInfo objects.
    this.MaskLights();
    this.DisableObjects();
    LoadScreen.IsBusy = true;
    // Multiplying by (0,1,1) zeroes only the bar's x scale, which later holds load progress from 0
    // to 1.
    this.progressBar.transform.localScale = GeneralUtilities.Multiply(this.progressBar.transform.localScale, new Vector3(0.0f, 1f, 1f));
    if (MenuButtonController.Instance != null)
      MenuButtonController.Instance.enabled = false;
    if (!fadingBlack)
      yield return this.StartCoroutine(this.FadeIn());
    else
      yield return this.StartCoroutine(this.FadeToBlack());
    this.progressBar.transform.localScale = new Vector3(0.0f, this.progressBar.transform.localScale.y, this.progressBar.transform.localScale.z);
    yield return new WaitForSeconds(0.3f);
    // Progress goes into the bar's x scale each frame, so a scene at 0.5 progress shows a
    // half-width bar.
    AsyncOperation async = Application.LoadLevelAsync(this.LevelToLoad);
    while (!async.isDone)
    {
      this.progressBar.transform.localScale = new Vector3(async.progress, this.progressBar.transform.localScale.y, this.progressBar.transform.localScale.z);
      yield return null;
    }
    // Repeated so the new scene's lights also lose the masked layer.
    this.MaskLights();
    this.EnableObjects();
    yield return this.StartCoroutine(this.FadeOut());
    LoadScreen.IsBusy = false;
    this._isLoading = false;
  }

  private void EnableObjects()
  {
    LoadScreenInfo[] infos = Object.FindObjectsOfType<LoadScreenInfo>();
    for (int i = 0; i < infos.Length; ++i)
    {
      if (infos[i].objsToEnable != null)
      {
        for (int j = 0; j < infos[i].objsToEnable.Length; ++j)
          infos[i].objsToEnable[j].gameObject.SetActive(true);
      }
    }
  }

  private void DisableObjects()
  {
    LoadScreenInfo[] infos = Object.FindObjectsOfType<LoadScreenInfo>();
    for (int i = 0; i < infos.Length; ++i)
    {
      for (int j = 0; j < infos[i].objsToDisable.Length; ++j)
        infos[i].objsToDisable[j].gameObject.SetActive(false);
    }
  }

  /// <summary>
  /// Lerps alpha from clear to black. Adding deltaTime/0.5 reaches 1 in about half a second,
  /// roughly 30 frames at 60 fps. Once alpha passes 0.98 it snaps to solid black and ends.
  /// </summary>
  private IEnumerator FadeToBlack()
  {
    float lerpTime = 0.0f;
    this.background.gameObject.SetActive(true);
    while (true)
    {
      this.background.canvasRenderer.SetColor(Color.Lerp(Color.clear, Color.black, lerpTime));
      yield return null;
      if ((double) lerpTime < 1.0)
        lerpTime += Time.deltaTime / 0.5f;
      if ((double) this.background.canvasRenderer.GetColor().a > 0.980000019073486)
      {
        this.background.canvasRenderer.SetColor(Color.black);
        break;
      }
    }
  }

  /// <summary>
  /// Fades the background from transparent white to white over 0.3 s, then shows the bar and text
  /// at full alpha again, because FadeOut left them at zero.
  /// </summary>
  private IEnumerator FadeIn()
  {
    LoadScreen.IsBusy = true;
    this.background.gameObject.SetActive(true);
    float duration = 0.3f;
    this.background.canvasRenderer.SetColor(new Color(1f, 1f, 1f, 0.0f));
    this.background.CrossFadeColor(Color.white, duration, false, true);
    yield return new WaitForSeconds(0.3f);
    this.progressBar.canvasRenderer.SetAlpha(1f);
    this.loadingText.canvasRenderer.SetAlpha(1f);
    this.progressBar.gameObject.SetActive(true);
    this.loadingText.gameObject.SetActive(true);
    this.LoadRandomCharacter();
  }

  /// <summary>
  /// Clears bit 16 (value 65536) from the culling mask of every light not parented directly to the
  /// overlay.
  /// </summary>
  private void MaskLights()
  {
    Light[] lights = Object.FindObjectsOfType<Light>();
    int layerMask = 65536;
    for (int index = 0; index < lights.Length; ++index)
    {
      if (lights[index].transform.parent != this.transform)
        lights[index].cullingMask &= ~layerMask;
    }
  }

  /// <summary>
  /// The alpha fades leave the bar and text active but invisible; only the background is
  /// deactivated.
  /// </summary>
  private IEnumerator FadeOut()
  {
    Object.Destroy(this.chara);
    float duration = 0.3f;
    this.background.canvasRenderer.SetAlpha(1f);
    this.background.CrossFadeAlpha(0.0f, duration, false);
    this.progressBar.CrossFadeAlpha(0.0f, duration, true);
    this.loadingText.CrossFadeAlpha(0.0f, duration, true);
    yield return new WaitForSeconds(0.3f);
    this.background.gameObject.SetActive(false);
    LoadScreen.IsBusy = false;
  }
}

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

  public static LoadScreen Instance
  {
    get
    {
      if ((Object) LoadScreen._instance == (Object) null)
      {
        LoadScreen resource = Resources.Load<LoadScreen>("Prefabs/Level Management/LoadingScreen");
        LoadScreen._instance = (LoadScreen) Object.Instantiate((Object) resource);
        Object.DontDestroyOnLoad((Object) LoadScreen._instance.gameObject);
      }
      return LoadScreen._instance;
    }
  }

  public static bool IsBusy { get; private set; }

  public static bool IsLoading
  {
    get
    {
      return (Object) LoadScreen._instance && LoadScreen._instance._isLoading;
    }
  }

  private void LoadRandomCharacter()
  {
    List<e_Character> unlockedCharacters = ShopTransactions.GetUnlockedCharacters();
    int index = Random.Range(0, unlockedCharacters.Count);
    this.chara = Object.Instantiate((Object) Resources.Load<GameObject>("Prefabs/Characters/Goats/" + (object) unlockedCharacters[index])) as GameObject;
    this.chara.transform.parent = this.transform;
    this.chara.transform.localPosition = new Vector3(0.0f, 0.25f, 3f);
    this.chara.transform.localScale = new Vector3(0.2f, 0.2f, 0.2f);
    this.chara.transform.localRotation = Quaternion.Euler(new Vector3(0.0f, 220f, 0.0f));
    this.chara.tag = (string) null;
    GeneralUtilities.SetLayerRecursively(this.chara, this.gameObject.layer, true);
    Object.Destroy((Object) this.chara.GetComponent<PlayerController>());
    Object.Destroy((Object) this.chara.rigidbody);
    Object.Destroy((Object) this.chara.GetComponentInChildren<CreateAntiCheats>());
    Renderer[] componentsInChildren = this.chara.GetComponentsInChildren<Renderer>();
    Shader shader = Shader.Find("Toon/Lighted Outline No Ambient");
    for (int index1 = 0; index1 < componentsInChildren.Length; ++index1)
      componentsInChildren[index1].material.shader = shader;
  }

  private void Awake()
  {
    this.transform.localScale = new Vector3(1f, 1f, 1f);
    this.progressBar.gameObject.SetActive(false);
    this.loadingText.gameObject.SetActive(false);
  }

  private IEnumerator DotDotDot()
  {
    Text lt = this.loadingText as Text;
    while (true)
    {
      lt.text = "Loading.";
      yield return (object) new WaitForSeconds(0.8f);
      lt.text = "Loading..";
      yield return (object) new WaitForSeconds(0.8f);
      lt.text = "Loading...";
      yield return (object) new WaitForSeconds(0.8f);
    }
  }

  public void LoadLevel(string level, bool fadingBlack = false)
  {
    if (this._isLoading)
      return;
    this._isLoading = true;
    this.LevelToLoad = level;
    this.StartCoroutine(this.ShowLoadingScreen(fadingBlack));
    if (!((Object) SteamFunctions.Instance != (Object) null))
      return;
    SteamFunctions.Instance.StoreStats();
  }

  private IEnumerator ShowLoadingScreen(bool fadingBlack)
  {
    LoadScreen loadScreen = this;
    loadScreen.MaskLights();
    loadScreen.DisableObjects();
    LoadScreen.IsBusy = true;
    loadScreen.progressBar.transform.localScale = GeneralUtilities.Multiply(loadScreen.progressBar.transform.localScale, new Vector3(0.0f, 1f, 1f));
    if ((Object) MenuButtonController.Instance != (Object) null)
      ((Behaviour) MenuButtonController.Instance).enabled = false;
    if (!fadingBlack)
      yield return (object) loadScreen.StartCoroutine(loadScreen.FadeIn());
    else
      yield return (object) loadScreen.StartCoroutine(loadScreen.FadeToBlack());
    loadScreen.progressBar.transform.localScale = new Vector3(0.0f, loadScreen.progressBar.transform.localScale.y, loadScreen.progressBar.transform.localScale.z);
    yield return (object) new WaitForSeconds(0.3f);
    AsyncOperation async = Application.LoadLevelAsync(loadScreen.LevelToLoad);
    while (!async.isDone)
    {
      loadScreen.progressBar.transform.localScale = new Vector3(async.progress, loadScreen.progressBar.transform.localScale.y, loadScreen.progressBar.transform.localScale.z);
      yield return (object) null;
    }
    loadScreen.MaskLights();
    loadScreen.EnableObjects();
    yield return (object) loadScreen.StartCoroutine(loadScreen.FadeOut());
    LoadScreen.IsBusy = false;
    loadScreen._isLoading = false;
  }

  private void EnableObjects()
  {
    LoadScreenInfo[] objectsOfType = Object.FindObjectsOfType<LoadScreenInfo>();
    for (int index1 = 0; index1 < objectsOfType.Length; ++index1)
    {
      if (objectsOfType[index1].objsToEnable != null)
      {
        for (int index2 = 0; index2 < objectsOfType[index1].objsToEnable.Length; ++index2)
          objectsOfType[index1].objsToEnable[index2].gameObject.SetActive(true);
      }
    }
  }

  private void DisableObjects()
  {
    LoadScreenInfo[] objectsOfType = Object.FindObjectsOfType<LoadScreenInfo>();
    for (int index1 = 0; index1 < objectsOfType.Length; ++index1)
    {
      for (int index2 = 0; index2 < objectsOfType[index1].objsToDisable.Length; ++index2)
        objectsOfType[index1].objsToDisable[index2].gameObject.SetActive(false);
    }
  }

  private IEnumerator FadeToBlack()
  {
    LoadScreen loadScreen = this;
    float lerpTime = 0.0f;
    ((Component) loadScreen.background).gameObject.SetActive(true);
    while (true)
    {
      loadScreen.background.canvasRenderer.SetColor(Color.Lerp(Color.clear, Color.black, lerpTime));
      yield return (object) null;
      if ((double) lerpTime < 1.0)
        lerpTime += Time.deltaTime / 0.5f;
      if ((double) loadScreen.background.canvasRenderer.GetColor().a > 0.980000019073486)
      {
        loadScreen.background.canvasRenderer.SetColor(Color.black);
        break;
      }
    }
  }

  private IEnumerator FadeIn()
  {
    LoadScreen loadScreen = this;
    LoadScreen.IsBusy = true;
    ((Component) loadScreen.background).gameObject.SetActive(true);
    float duration = 0.3f;
    loadScreen.background.canvasRenderer.SetColor(new Color(1f, 1f, 1f, 0.0f));
    loadScreen.background.CrossFadeColor(Color.white, duration, false, true);
    yield return (object) new WaitForSeconds(0.3f);
    loadScreen.progressBar.canvasRenderer.SetAlpha(1f);
    loadScreen.loadingText.canvasRenderer.SetAlpha(1f);
    loadScreen.progressBar.gameObject.SetActive(true);
    loadScreen.loadingText.gameObject.SetActive(true);
    loadScreen.LoadRandomCharacter();
  }

  private void MaskLights()
  {
    Light[] objectsOfType = Object.FindObjectsOfType<Light>();
    int num = 65536;
    for (int index = 0; index < objectsOfType.Length; ++index)
    {
      if ((Object) objectsOfType[index].transform.parent != (Object) this.transform)
        objectsOfType[index].cullingMask &= ~num;
    }
  }

  private IEnumerator FadeOut()
  {
    Object.Destroy((Object) this.chara);
    float duration = 0.3f;
    this.background.canvasRenderer.SetAlpha(1f);
    this.background.CrossFadeAlpha(0.0f, duration, false);
    this.progressBar.CrossFadeAlpha(0.0f, duration, true);
    this.loadingText.CrossFadeAlpha(0.0f, duration, true);
    yield return (object) new WaitForSeconds(0.3f);
    ((Component) this.background).gameObject.SetActive(false);
    LoadScreen.IsBusy = false;
  }
}

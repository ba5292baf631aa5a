/*
 * Fills and animates the level-complete panel and handles its buttons. SetInfomation shows the
 * formatted time and coin count, saves the time, and shows up to two collected stickers. It also
 * picks a star image and a random comment texture from the level's time thresholds. NextStage,
 * Replay and BackToMap reset per-level state and counters before loading a scene offline; online,
 * the first two hand the choice to Level_Manager. Appear fades in the child graphics and swings
 * the board into place.
 */
using UnityEngine;
using UnityEngine.UI;

using System;
using System.Globalization;
using System.Text;

using Brivetia.Animation;

public class UI_LevelCompleted : MonoBehaviour {
    public RawImage image;
    public RawImage imageBoard;
    public RawImage imageComment;
    public RawImage[] imageStickers = new RawImage[2];
    public Text txtTimeTaken;
    public Text txtGoldCollected;
    public Text txtMultiplay;

    public Texture2D texLastLevelBoard;
    public Texture2D texMultiplayBoard;

    public Texture2D[] textureStars;

    public TextureArray[] CommentTextureList;

    float _totalTime = 0.0f;

    private void Awake() {
        // Level 10 swaps in its own board texture.
        if (LevelSettingsBehaviour.instance.level == 10) {
            imageBoard.texture = texLastLevelBoard;
        }
    }

    public void NextStage() {
        if (PhotonNetwork.offlineMode) {
            int lv = LevelSettingsBehaviour.instance.level;
            LevelDifficulty difficulty = LevelSettingsBehaviour.instance.difficulty;

            LevelState.Reset();
            Statistics.ResetLevelDeathCounter();
            Statistics.ResetLevelRestartCounter();

            // Below level 10 the next numbered scene loads, with " Easy" appended on easy
            // difficulty, so level 3 on easy loads "Level 4 Easy". Level 10 and above goes to
            // "Epilogue".
            if (lv < 10) {
                LoadScreen.Instance.LoadLevel("Level " + (lv + 1) + (difficulty == LevelDifficulty.Easy ? " Easy" : string.Empty), false);
            } else {
                // Extra Solo Level
                LoadScreen.Instance.LoadLevel("Epilogue", false);
            }
        } else {
            Level_Manager.Instance.SetLevelCompleteChoice(true, (int)LevelCompleteChoice.NextLevel);
        }
    }

    public void Replay() {
        if (PhotonNetwork.offlineMode) {
            int lv = LevelSettingsBehaviour.instance.level;
            LevelDifficulty difficulty = LevelSettingsBehaviour.instance.difficulty;

            LevelState.Reset();
            Statistics.ResetLevelDeathCounter();
            Statistics.ResetLevelRestartCounter();
            LoadScreen.Instance.LoadLevel("Level " + lv +
                (difficulty == LevelDifficulty.Easy ? " Easy" : string.Empty), false);
        } else {
            Level_Manager.Instance.SetLevelCompleteChoice(true, (int)LevelCompleteChoice.Retry);
        }
    }

    /// <summary>
    /// Unlike the two handlers above, this does not check offline mode.
    /// </summary>
    public void BackToMap() {
        LevelState.Reset();
        Statistics.ResetLevelDeathCounter();
        Statistics.ResetLevelRestartCounter();
        LoadScreen.Instance.LoadLevel("Level Select", false);
    }

    public void SetInfomation(float timeTaken, int coinCollected) {
        _totalTime = timeTaken;

        string formattedTime = FormatElapsedTime(_totalTime);
        txtTimeTaken.text = formattedTime;

        Statistics.SaveTimeForLevel(timeTaken);
        txtGoldCollected.text = coinCollected.ToString(CultureInfo.InvariantCulture);

        // Sticker textures are taken from Sticker-tagged objects in the scene, matched by name. A
        // collected name with no matching object still activates its slot, with a null texture.
        GameObject[] gos = GameObject.FindGameObjectsWithTag("Sticker");
        StickersObject[] tmp = new StickersObject[gos.Length];
        for (int i = 0; i < gos.Length; i++)
            tmp[i] = gos[i].GetComponent<StickersObject>();

        var stickers = LevelState.GetStickersCollected();
        int stickersCount = (stickers == null ? 0 : stickers.Count);
        // At most two slots are filled, matching imageStickers' default length.
        for (int i = 0; i < 2 && i < stickersCount; ++i) {
            Texture texture = null;
            for (int j = 0; j < tmp.Length; j++) {
                if (stickers == null || tmp[j].Name != stickers[i])
                    continue;

                texture = tmp[j].renderer.material.mainTexture;
                break;
            }

            imageStickers[i].gameObject.SetActive(true);
            imageStickers[i].texture = texture;
        }

        LevelSettings lvData = LevelSettingsBehaviour.instance.settings;
        // Lower times earn more stars, and 3 stars also needs LifeSaverEnabled off. With timings
        // 60, 45, 30, a time of 25 gives 3 stars, or 2 with the life saver on; 50 gives 1; 70
        // gives 0.
        if (_totalTime < lvData.timings[2] && !PlayerPrefsX.GetBool("LifeSaverEnabled", false)) {
            image.texture = textureStars[3];
            SetGradeComments(3);
        } else if (_totalTime < lvData.timings[1]) {
            image.texture = textureStars[2];
            SetGradeComments(2);
        } else if (_totalTime < lvData.timings[0]) {
            image.texture = textureStars[1];
            SetGradeComments(1);
        } else {
            image.texture = textureStars[0];
            SetGradeComments(0);
        }
    }

    private void SetGradeComments(int index) {
        // With no comment lists this returns; otherwise the list at index must exist and be
        // non-empty.
        if (CommentTextureList.Length == 0) {
            return;
        }

        int arrayIndex = UnityEngine.Random.Range(0, CommentTextureList[index].texture2D.Length);
        imageComment.texture = CommentTextureList[index].texture2D[arrayIndex];

        // The width stays fixed and the height follows the texture's aspect ratio: width 400 with
        // a 200x100 texture gives height 200.
        float height = imageComment.rectTransform.sizeDelta.x / imageComment.texture.width * imageComment.texture.height;
        imageComment.rectTransform.sizeDelta = new Vector2(imageComment.rectTransform.sizeDelta.x, height);
    }

    private static string FormatElapsedTime(float seconds) {
        // Minutes wrap at 60 and tenths are floored. 125.37 s gives 2 minutes, 5 seconds and 3
        // tenths, shown as "2m 5.3s". Under a minute the minutes part is left out, so 9.95 shows
        // as "9.9s".
        int seconds_rounded = Mathf.FloorToInt(seconds % 60);
        int minutes_rounded = Mathf.FloorToInt(seconds / 60) % 60;
        int decimal_rounded = Mathf.FloorToInt(seconds % 1f * 10);

        StringBuilder sb = new StringBuilder(8);
        if (minutes_rounded > 0) {
            sb.Append(minutes_rounded.ToString(CultureInfo.InvariantCulture));
            sb.Append("m ");
        }
        sb.Append(seconds_rounded.ToString(CultureInfo.InvariantCulture));
        sb.Append('.');
        sb.Append(decimal_rounded.ToString(CultureInfo.InvariantCulture));
        sb.Append('s');
        return sb.ToString();
    }

    public void Appear() {
        StartCoroutine(DoAppear());
    }

    System.Collections.IEnumerator DoAppear() {
        // Each graphic starts transparent and fades to opaque over one second, ignoring time
        // scale.
        Graphic[] g = image.GetComponentsInChildren<Graphic>();
        for (int i = 0; i < g.Length; ++i) {
            g[i].canvasRenderer.SetAlpha(0.0f);
            g[i].CrossFadeAlpha(1.0f, 1.0f, true);
        }

        float duration = 1.5f;
        float startTime = Time.time;
        float elapsed = 0.0f;

        Vector3 rotStart = new Vector3(150, 0, 0);
        Vector3 rotDiff = new Vector3(-150, 0, 0);

        // The board rotates about x from 150 to 0 degrees with ease-out-quart over 1.5 s of scaled
        // time. Each yield waits one frame.
        while ((elapsed = Time.time - startTime) < duration) {
            if (elapsed > duration) elapsed = duration;
            imageBoard.transform.rotation = Quaternion.Euler(Easing.VectorEase(Easing.easeOutQuart, rotStart, rotDiff, elapsed, duration));

            yield return 0;
        }
    }
}

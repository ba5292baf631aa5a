using System.Collections.Generic;
using System.Linq;
using Brivetia.Managers;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static Fixture;

// Issue 5: the game's sound and music through Brivetia.Managers.AudioManager.
public class AudioTests : EngineTest
{
	// The manager's channel playing now (the only one, or the one with that clip).
	static AudioSource Playing(AudioClip clip = null)
	{
		// SingleOrDefault gives null when nothing matches and throws when two channels match, so
		// Playing() without a clip also asserts that only one channel plays.
		return AudioManager.Instance.GetComponentsInChildren<AudioSource>().SingleOrDefault(s => s.isPlaying && (clip == null || s.clip == clip));
	}

	/// <summary>
	/// The clip is named after its path and registered in Resources under that path, so code that
	/// loads music by path finds this very object.
	/// </summary>
	static AudioClip Register(string path, float length)
	{
		AudioClip clip = new AudioClip(path, length);
		Resources.Register(path, clip);
		return clip;
	}

	[Fact]	// (the left arrow's wrap: SurvivalTests)
	public void MusicMenuArrow_WrapsAndSavesChoice_ClickPlaysOnChannelFreedAtItsEnd()
	{
		// Index 2 is the last of the three songs in musicList, so one step right has to wrap round
		// to index 0.
		SurvivalSettings.SetMusic(2);
		AudioClip click = new AudioClip("Click", 0.2f);
		SwitchMusic menu = new GameObject("Music").AddComponent<SwitchMusic>();
		menu.musicList = new[] { e_Music.Braying_In_The_Barn, e_Music.Chubbs__Theme, e_Music.Tempo_s_Theme };
		menu.sfx_Clicked = click;
		// The click at x 720 is 500 + 200 + 20, the rect's right edge plus buttonPadX, which is
		// where the right arrow's click lands.
		menu.startPosition = new Rect(500, 100, 200, 50);
		menu.buttonPadX = 20;
		menu.buttonWidth = 40;
		// One frame lets the menu run before the click is queued.
		Host.Frames(1);

		Event.Enqueue(new Event { type = EventType.MouseDown, mousePosition = new Vector2(720, 110) });	// right of the last wraps round to the first
		Host.Frames(1);
		Assert.Equal(0, SurvivalSettings.GetMusic());
		// The click sound is the only thing playing, so it holds exactly one channel.
		Assert.Equal(1, AudioManager.Instance.inUseCount);
		Assert.NotNull(Playing(click));

		// 15 frames are 0.25 s, past the 0.2 s click, so its channel is free again.
		Host.Frames(15);
		Assert.Equal(0, AudioManager.Instance.inUseCount);
	}

	[Fact]
	public void SoundEffect_WithAllChannelsBusy_IsNotPlayedUntilOneIsStopped()
	{
		AudioManager am = AudioManager.Instance;
		AudioClip hum = new AudioClip("Hum", 1), bleat = new AudioClip("Bleat", 1);
		long first = am.PlayAudioClip(hum, 1, true);
		// Together with the first, these fill all CHANNEL_COUNT channels with the same looping
		// hum.
		for (int i = 1; i < AudioManager.CHANNEL_COUNT; i++) am.PlayAudioClip(hum, 1, true);

		Assert.Equal(-1, am.PlayAudioClip(bleat));
		// Only the first id is kept, so freeing that one channel is enough for the bleat to get a
		// place.
		am.StopAudio(first);
		Assert.NotEqual(-1, am.PlayAudioClip(bleat));
		Assert.NotNull(Playing(bleat));
	}

	[Fact]
	public void AreaMusic_PlaysIntroThenRepeatsLoop_AndGoesOnWhenSetAgain()
	{
		AudioClip intro = Register("Audio/BGM/Tempos Intro", 1), loop = Register("Audio/BGM/Tempos Loop", 2);
		SurvivalSettings.SetMusic((int)e_Music.Tempo_s_Theme);
		GameObject go = new GameObject("Area");
		go.SetActive(false);	// only its music part: the rest needs the whole level
		AreaSettings area = go.AddComponent<AreaSettings>();
		// The object is inactive, so the manager is handed over by hand.
		area.am = AudioManager.Instance;

		area.changeMusic();
		// Stepping 30, then 90, then 210 frames gives 0.5 s, 1.5 s and 3.5 s. That falls
		// mid-intro, 0.5 s into the two-second loop, and 0.5 s into the loop's second round.
		Host.Frames(30);
		Assert.Same(intro, Playing().clip);
		Host.Frames(60);
		Assert.Same(loop, Playing().clip);
		Host.Frames(120);
		Assert.Same(loop, Playing().clip);
		float at = Playing().time;

		area.changeMusic();
		// The same music set again keeps its one channel and its playing time instead of starting
		// over.
		Assert.Equal((1, at), (AudioManager.Instance.inUseCount, Playing().time));
	}

	[Fact]
	public void Playlist_LoopAll_StartsOverAtFirstClip_AndGoesThroughAllAgain()
	{
		AudioManager am = AudioManager.Instance;
		am.Playlist = new[] { new AudioClip("A", 1), new AudioClip("B", 1), new AudioClip("C", 1) };
		am.LoopAll = true;
		List<string> heard = new List<string>();
		Host.Frames(30);
		// Sampling starts 30 frames in and then repeats every 60, so each sample falls mid-clip:
		// A, B, C, then A again once LoopAll wraps, for seven samples.
		for (int i = 0; i < 7; i++, Host.Frames(60)) heard.Add(Playing().clip.name);

		Assert.Equal("ABCABCA", string.Concat(heard));
	}

	[Fact]
	public void OptionsToggles_AndSliders_ChangeWhatPlaysAndWhatPlaysNext()
	{
		AudioManager am = AudioManager.Instance;
		GameObject page = new GameObject("Audio Page");
		page.SetActive(false);	// the options screen, closed: its controls call it as the scene wires them
		GlobalOptions options = page.AddComponent<GlobalOptions>();
		Toggle bgm = options.BgmToggle = page.AddComponent<Toggle>(), sfx = options.SfxToggle = page.AddComponent<Toggle>();
		Slider bgmVol = options.BgmSlider = page.AddComponent<Slider>(), sfxVol = options.SfxSlider = page.AddComponent<Slider>();
		// Both toggles are set before any listener is added, so these changes call nothing.
		bgm.isOn = sfx.isOn = true;
		bgm.onValueChanged.AddListener(options.SetBGMEnabled);
		sfx.onValueChanged.AddListener(options.SetSFXEnabled);
		// The slider's value is dropped, because SetBGMVolume and SetSFXVolume take no argument.
		bgmVol.onValueChanged.AddListener(v => options.SetBGMVolume());
		sfxVol.onValueChanged.AddListener(v => options.SetSFXVolume());

		am.Playlist = new[] { new AudioClip("Song", 100) };
		AudioSource song = Playing();
		AudioSource steps = new GameObject("Goat").AddComponent<AudioSource>();
		steps.clip = new AudioClip("Steps", 1);
		am.PlayAudioSource(steps, 0.8f, true);

		bgmVol.value = 0.5f;
		sfxVol.value = 0.5f;
		// Music at slider 0.5 gives 0.5, while steps played at 0.8 give 0.8 × 0.5 = 0.4.
		Assert.Equal((0.5f, 0.4f), (song.volume, steps.volume));

		bgm.isOn = sfx.isOn = false;
		bgmVol.value = 0.3f;
		// While the sound is off, both sources read 0, a new effect is refused with -1, and the
		// 0.3 set meanwhile does not show.
		Assert.Equal((0f, 0f, -1L), (song.volume, steps.volume, am.PlayAudioClip(new AudioClip("Click", 1))));

		bgm.isOn = sfx.isOn = true;
		AudioClip click = new AudioClip("Click", 1);
		am.PlayAudioClip(click, 0.5f);
		// Turned on again, the music takes up the 0.3 set while it was off, steps go back to 0.4,
		// and a click at 0.5 plays at 0.5 × 0.5 = 0.25.
		Assert.Equal((0.3f, 0.4f, 0.25f), (song.volume, steps.volume, Playing(click).volume));
	}

	[Fact]
	public void Music_StopsByItsOwnNumberOnly_PathMusicGivesWayToPlaylist()
	{
		AudioManager am = AudioManager.Instance;
		long bleat = am.PlayAudioClip(new AudioClip("Bleat", 0.1f));
		Host.Frames(10);	// the effect is over: its channel is free for the music
		Register("Audio/BGM/Quick Step", 100);
		long music = am.PlayMusic(new MusicDescriptor { findByPath = true, clipsPath = new[] { "Audio/BGM/Quick Step" } });
		// The bleat's old id no longer stops anything, even though its channel now plays the
		// music.
		am.StopAudio(bleat);
		Assert.NotNull(Playing());
		am.StopAudio(music);
		Assert.Null(Playing());

		am.PlayMusic(new MusicDescriptor { findByPath = true, clipsPath = new[] { "Audio/BGM/Quick Step" } });
		AudioClip song = new AudioClip("Song", 100);
		// A playlist set over the path music replaces it as the one thing playing.
		am.Playlist = new[] { song };
		Assert.Same(song, Playing().clip);
	}

	[Theory]
	[InlineData("Menu", true)]	// the same scene again: the music goes on
	[InlineData("Level", false)]
	public void SceneChange_StopsEffects_AndMusicOnlyForAnotherScene(string next, bool musicGoesOn)
	{
		RegisterSceneManager();
		Application.LoadLevel("Menu");
		Host.Frames(1);
		AudioManager am = AudioManager.Instance;
		AudioClip song = new AudioClip("Song", 100);
		am.Playlist = new[] { song };
		// The bleat lasts 10 s, so it is still playing when the scene changes.
		am.PlayAudioClip(new AudioClip("Bleat", 10));

		SceneManager.LoadScene(next);
		Host.Frames(1);

		// The effect is stopped either way, so a single channel remains in use only when the music
		// goes on.
		Assert.Equal(musicGoesOn ? 1 : 0, am.inUseCount);
		Assert.Equal(musicGoesOn, Playing(song) != null);
	}
}

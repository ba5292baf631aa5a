using UnityEngine;
using System.Collections;

namespace Brivetia.Managers
{
	/// <summary>
	/// Scene Manager.
	/// </summary>
	public class SceneManager : MonoBehaviour
	{
		//
		// VARIABLES
		//
		
		/// <summary>
		/// The instance.
		/// </summary>
		private static SceneManager _instance;
		
		/// <summary>
		/// The scene transition prefab.
		/// </summary>
		[SerializeField]
		private SceneTransition sceneTransitionPfb;
		
		/// <summary>
		/// The current scene transition instance.
		/// </summary>
		private SceneTransition _sceneTransition;
		
		/// <summary>
		/// Flag to indicate that current loading is in progress.
		/// </summary>
		private bool _changingScene;
		
		//
		// PROPERTIES
		//
		
		/// <summary>
		/// Is currently loading scene.
		/// </summary>
		/// <value><c>true</c> if changing scene; otherwise, <c>false</c>.</value>
		public bool changingScene {
			get{
				return _changingScene;
			}
		}
		
		//
		// EVENTS
		//
		
		/// <summary>
		/// Scene Change Delegate.
		/// </summary>
		public delegate void SceneChangeByNameDelegate(string fromName, string toName);
		
		/// <summary>
		/// Occurs on before screen change.
		/// </summary>
		public static event SceneChangeByNameDelegate OnBeforeScreenChangeByName;
		
		/// <summary>
		/// Occurs on after screen change.
		/// </summary>
		public static event SceneChangeByNameDelegate OnAfterScreenChangeByName;
		
		/// <summary>
		/// Scene Change Delegate.
		/// </summary>
		public delegate void SceneChangeByIndexDelegate(int fromIndex, int toIndex);
		
		/// <summary>
		/// Occurs on before screen change.
		/// </summary>
		public static event SceneChangeByIndexDelegate OnBeforeScreenChangeByIndex;
		
		/// <summary>
		/// Occurs on after screen change.
		/// </summary>
		public static event SceneChangeByIndexDelegate OnAfterScreenChangeByIndex;
		
		//
		// PROPERTIES
		//
		
		/// <summary>
		/// Singleton accessor
		/// </summary>
		/// <value>The instance.</value>
		public static SceneManager instance {
			get{
				if(_instance == null) {
					// The manager is created from the prefab at "Prefabs/SceneManager" on first
					// access. DontDestroyOnLoad keeps it, and the coroutines it runs, alive
					// through the scene loads it starts.
					_instance = Instantiate(Resources.Load<SceneManager>("Prefabs/SceneManager")) as SceneManager;
					DontDestroyOnLoad(_instance);
				}
				
				return _instance;
			}
		}
		
		/// <summary>
		/// The scene transition.
		/// </summary>
		public static SceneTransition sceneTransition {
			get{
				// This reads _instance directly, so the manager must already exist. The transition
				// is built once from the prefab and kept across loads. With no prefab assigned it
				// returns null, and the load coroutines then skip animation.
				if(_instance._sceneTransition == null && _instance.sceneTransitionPfb != null) 
				{
					_instance._sceneTransition = Instantiate(_instance.sceneTransitionPfb) as SceneTransition;
					DontDestroyOnLoad(_instance._sceneTransition);
				}
				
				return _instance._sceneTransition;
			}
		}
		
		//
		// PUBLIC FUNCTIONS
		//
		
		/// <summary>
		/// Loads a scene, specified by name, with the ability to transition.
		/// </summary>
		/// <returns><c>true</c>, if scene was loaded, <c>false</c> otherwise.</returns>
		/// <param name="sceneName">Scene name.</param>
		/// <param name="animate">If set to <c>true</c> animate.</param>
		public static bool LoadScene(string sceneName, bool animate = false)
		{
			// A second request while a load is running is refused with false. Nothing is queued.
			if(instance._changingScene) return false;
			
			instance.StartCoroutine(instance._LoadScene(sceneName, animate));
			return true;
		}
		
		/// <summary>
		/// Loads a scene, specified by id, with the ability to transition.
		/// </summary>
		/// <returns><c>true</c>, if scene was loaded, <c>false</c> otherwise.</returns>
		/// <param name="sceneId">Scene identifier.</param>
		/// <param name="animate">If set to <c>true</c> animate.</param>
		public static bool LoadScene(int sceneId, bool animate = false)
		{			
			if (instance._changingScene) return false;
				
			instance.StartCoroutine(instance._LoadScene(sceneId, animate));
			return true;
		}
		
		/// <summary>
		/// Loads a scene by name, intended for internal use. Invoked by static methods.
		/// </summary>
		/// <returns>The scene.</returns>
		/// <param name="sceneName">Scene name.</param>
		/// <param name="animate">If set to <c>true</c> animate.</param>
		protected IEnumerator _LoadScene(string sceneName, bool animate = false)
		{
			// The coroutine checks the flag too, in case it is started without going through
			// LoadScene.
			if(_changingScene) yield break;
			
			//animate scene transition for out
			//fire off before scene switch callback
			_changingScene = true;
			// This is captured before loading so both callbacks report the scene being left rather
			// than the new one.
			string currentSceneName = Application.loadedLevelName;
			// This fires before the old scene goes away. Pooled objects listen here to return
			// themselves to the pool.
			if(OnBeforeScreenChangeByName != null) OnBeforeScreenChangeByName(currentSceneName, sceneName);
			if(animate && sceneTransition != null) 
			{
				sceneTransition.Init();
				// The load waits for the out animation to finish, so the screen is covered before
				// the scene swaps.
				yield return StartCoroutine(sceneTransition.Animate(true));
			}
			
			//switch scene
			if(animate && Application.HasProLicense()) {
				//load async w/ pro
				AsyncOperation async = Application.LoadLevelAsync(sceneName);
				// The async path is taken only when animating with a Pro license. Each frame
				// passes the operation's progress to the transition.
				while(!async.isDone) {
					if(sceneTransition != null) sceneTransition.UpdateLoadProgress(async.progress);
					yield return null;
				}
			} else {
				// Without animation or without a Pro license, the load is synchronous and the
				// transition gets no progress updates.
				Application.LoadLevel(sceneName);
			}
			
			//animate scene transition back in
			//fire off after scene switch callback
			if(animate && sceneTransition != null) 
			{
				yield return StartCoroutine(sceneTransition.Animate(false));
			}
			if(OnAfterScreenChangeByName != null) OnAfterScreenChangeByName(currentSceneName, sceneName);
			// The flag is cleared only after the in animation and the after callback, so LoadScene
			// keeps returning false for the whole transition.
			_changingScene = false;
		}
		
		/// <summary>
		/// Loads a scene by index, intended for internal use. Invoked by static methods.
		/// </summary>
		/// <returns>The scene.</returns>
		/// <param name="index">Scene index.</param>
		/// <param name="animate">If set to <c>true</c> animate.</param>
		protected IEnumerator _LoadScene(int index, bool animate = false)
		{
			if(_changingScene) yield break;
			
			//animate scene transition for out
			//fire off before scene switch callback
			_changingScene = true;
			// As in the name overload, this is captured first so the callbacks get the index being
			// left.
			int currentSceneIndex = Application.loadedLevel;
			if(OnBeforeScreenChangeByIndex != null) OnBeforeScreenChangeByIndex(currentSceneIndex, index);
			if(animate && sceneTransition != null) 
			{
				sceneTransition.Init();
				yield return StartCoroutine(sceneTransition.Animate(true));
			}
			
			//switch scene
			if(animate && Application.HasProLicense()) {
				//load async w/ pro
				AsyncOperation async = Application.LoadLevelAsync(index);
				while(!async.isDone) {
					if(sceneTransition != null) sceneTransition.UpdateLoadProgress(async.progress);
					yield return null;
				}
			} else {
				//classic load
				Application.LoadLevel(index);
			}
			
			//animate scene transition back in
			//fire off after scene switch callback
			if(animate && sceneTransition != null) 
			{
				yield return StartCoroutine(sceneTransition.Animate(false));
			}
			if(OnAfterScreenChangeByIndex != null) OnAfterScreenChangeByIndex(currentSceneIndex, index);
			_changingScene = false;
		}
	}//class
}//namespace

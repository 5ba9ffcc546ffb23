/*
 * Drives every scene change through one singleton: a switch locks further switches and fades a
 * full-screen CanvasGroup to opaque. While the screen is covered, it releases audio streams, may
 * open the rate-me dialogue, and shows an interstitial or skips it for that scene. The target
 * scene then loads, and a coroutine waits for it to be active and for the interstitial to close
 * before fading out and clearing the lock. Banner placement comes from the static
 * SceneLoaderSettings tables, and at startup the splash scenes play in order first.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using AdsInterop;
using RateMePlugin;

namespace FenveFen
{
    /// <summary>
    /// Per-scene ad and rate-me rules read on each transition; the override dictionaries and
    /// native_allowed start empty, so defaults apply and native banners stay hidden until scenes
    /// are added.
    /// </summary>
    public static class SceneLoaderSettings
    {
        /// <summary>
        /// When true, a loaded scene is revealed only after InterstitialClosed has run; when false,
        /// the fade-out starts on the wait coroutine's first check.
        /// </summary>
        public static bool transition_after_ad=true;
        public static AdPosition small_banner_default_pos = AdPosition.Bottom_Centered;
        public static AdPosition native_default_pos=AdPosition.Bottom_Centered;
        public static AdSize small_banner_default_size= AdSize.Standard_banner_320x50;
        public static AdSize native_default_size=new AdSize (320, 80);
        public static Dictionary<Scenes, AdPosition> small_banner_position_override= new Dictionary<Scenes, AdPosition>();
        public static Dictionary<Scenes, AdPosition> native_position_override = new Dictionary<Scenes, AdPosition>();
        public static Dictionary<Scenes, AdSize> small_banner_size_override = new Dictionary<Scenes, AdSize>();
        public static Dictionary<Scenes, AdSize> native_size_override = new Dictionary<Scenes, AdSize>();
        /// <summary>
        /// A target scene listed here gets HideSmallBanner instead of a refreshed banner.
        /// </summary>
        public static List<Scenes> not_allowed_small_banner =new List<Scenes>(){
            Scenes.OBTAVEL_Splash,
            Scenes.Push,
            Scenes.MainMenu
        };
        /// <summary>
        /// Checked against the scene being left: listed scenes skip the interstitial and call
        /// InterstitialClosed directly, so their transitions never wait on an ad.
        /// </summary>
        public static List<Scenes> not_allowed_interstitial = new List<Scenes>(){
            Scenes.InitScene,
            Scenes.OBTAVEL_Splash,
            Scenes.Push,
            Scenes.RateMeScene,
            Scenes.Cabinet
        };
        public static List<Scenes> native_allowed=new List<Scenes>();
        public static List<Scenes> rate_me_after_end=new List<Scenes>{  
            Scenes.NewAdsDemo,
            Scenes.DentistsCabinetPatients
        };
        /// <summary>
        /// Leaving these scenes passes use_home to the interstitial once at least home_interval
        /// interstitials have been shown.
        /// </summary>
        public static List<Scenes> home_ads_after_end = new List<Scenes>{
            Scenes.NewAdsDemo
        };

    }
    public class SceneLoader : MonoBehaviour
    {

        public static SceneLoader Instance;
        private Scenes _target_scene;
        public enum TransitionMethod
        {
            Default=0,
            Tween=1,
            None=2
        }
        /// <summary>
        /// Reset at the start of each switch and set by InterstitialClosed; CanContinueTransition
        /// waits for it.
        /// </summary>
        private bool interstitial_closed;
        /// <summary>
        /// Set by SwitchToScene and cleared only by CompleteTransition; while set, SwitchToScene
        /// calls are ignored.
        /// </summary>
        private bool in_transition;
        public bool splash_transition=true;
        public List<Scenes> splash_scenes = new List<Scenes>();
        public Scenes first_scene = Scenes.MainMenu;
        public Scenes push_scene = Scenes.Push;
        public float splash_duration = 2.0f;
        public float transition_duration = 1.0f;

        public GameObject fadeScreen;
        private CanvasGroup fade_group;
        public TransitionMethod transition_method = TransitionMethod.Tween;

        private int home_interval = 2;
        private bool use_home;
        /// <summary>
        /// Counts interstitials since the last use_home show: after two shows the count is 2, which
        /// meets home_interval, so leaving NewAdsDemo sets use_home, and that third show resets the
        /// count to 0.
        /// </summary>
        private int interstitial_count;

        /// <summary>
        /// Persisting the object keeps coroutines and the fade screen alive across loads; a
        /// CanvasGroup is added because DOFade animates its alpha, and Default becomes Tween so
        /// resolving Default later yields Tween.
        /// </summary>
        private void Awake()
        {
            if (!Instance)
            {
                Instance = this;
                DontDestroyOnLoad(this.gameObject);
                fade_group = fadeScreen.GetComponent<CanvasGroup>();
                if (fade_group == null) fade_group = fadeScreen.AddComponent<CanvasGroup>();
                fadeScreen.SetActive(false);
                if (transition_method == TransitionMethod.Default) transition_method = TransitionMethod.Tween; 
            }

        }

        /// <summary>
        /// Paired with OnDisable so a disabled loader gets no ad callbacks and re-enabling does not
        /// subscribe twice.
        /// </summary>
        void OnEnable()
        {
            Subscribe();
        }
        void OnDisable()
        {
            Unsubscribe();
        }
        /// <summary>
        /// Runs after every Awake; splash_transition is set true first, so the splash sequence
        /// always starts.
        /// </summary>
        void Start()
        {
            splash_transition = true;

            if (splash_transition) StartCoroutine(SplashSequence());
         
            AnalyticsManager.LogEvent(AnalyticsEvents.StartApplication, string.Empty);
        }
        #region Callbacks

        /// <summary>
        /// Runs before the new scene loads, so the active scene is the one being left; each scene
        /// name must match a Scenes member for ToEnum and for LoadScene's ToString.
        /// </summary>
        private void OnScreenObscured()
        {
            Scenes current_scene = Utils.ToEnum<Scenes>(SceneManager.GetActiveScene().name);
            AudioController.ReleaseStreams();
            ShowRateUs(current_scene);
            ShowBigBanner(current_scene);
        }

        /// <summary>
        /// The count is reset only after a show that used use_home.
        /// </summary>
        private void InterstitialShown()
        {
            interstitial_count++;
            if (use_home)
            {
                use_home = false;
                interstitial_count = 0; 
            }
        }
        /// <summary>
        /// Also called directly by ShowBigBanner when no interstitial is allowed; banners are set
        /// for the target scene, not the one being left.
        /// </summary>
        private void InterstitialClosed()
        {
            interstitial_closed = true;
            Scenes target_scene = GetTargetScene();
            RefreshBanner(target_scene);
            RefreshNative(target_scene);
        }

        private void CompleteTransition()
        {
            in_transition = false;
        }

        private void OnApplicationQuit()
        {
            PlayerPrefs.Save();
            AnalyticsManager.LogEvent(AnalyticsEvents.CloseApplication, string.Empty);
        }

        #endregion

        #region Waiters/Windows

        #endregion

        #region Processing

        #region Getters

        public string GetStringCurrentScene()
        {
            return SceneManager.GetActiveScene().name;
        }

        public Scenes GetCurrentScene()
        {
            return Utils.ToEnum<Scenes>(GetStringCurrentScene());

        }
        public Scenes GetTargetScene()
        {
            return _target_scene;
        }

        public void SetTargetScene(Scenes scene)
        {
            _target_scene = scene;
           
        }

        #endregion
        /// <summary>
        /// True only when leaving a home_ads_after_end scene with interstitial_count at least
        /// home_interval (2).
        /// </summary>
        private bool CanUseHome(Scenes current_scene)
        {
            return  (SceneLoaderSettings.home_ads_after_end.Contains(current_scene)
                && interstitial_count>=home_interval
                );
        }

        private void Subscribe()
        {
            ManagerGoogle.OnInterstitialClosed += InterstitialClosed;
            ManagerGoogle.OnInterstitialShown += InterstitialShown;
        }
        private void Unsubscribe()
        {
            ManagerGoogle.OnInterstitialClosed -= InterstitialClosed;
            ManagerGoogle.OnInterstitialShown -= InterstitialShown;
        }
        private void ShowRateUs(Scenes current_scene)
        {
            if (CanShowRateUs(current_scene)&&ExtraRateMeConditions())
            {  
                if (RateMeModule.Instance.ShowDialogue(true)){}
                    
            }
        }

        /// <summary>
        /// Requires the buffered Cabitet value, cast to string, to equal "Final"; any other value,
        /// including null, gives false.
        /// </summary>
        private bool ExtraRateMeConditions()
        {
            if ((string)BufferManager.GetVar(BufferManager.Vars.Cabitet) == "Final")
            return true;
            return false;

        }
        /// <summary>
        /// True when leaving RateMeScene for a different scene, or when leaving any scene in
        /// rate_me_after_end.
        /// </summary>
        private bool CanShowRateUs(Scenes current_scene)
        {
            return ((current_scene == Scenes.RateMeScene && GetTargetScene() != current_scene)
                || SceneLoaderSettings.rate_me_after_end.Contains(current_scene));
            
        }

        /// <summary>
        /// Polled each frame; with transition_after_ad on, the interstitial must have closed and
        /// the requested scene must be active, since LoadScene switches scenes only on a later
        /// frame.
        /// </summary>
        private bool CanContinueTransition(string level)
        {
            return (!SceneLoaderSettings.transition_after_ad) 
                ||(interstitial_closed && GetStringCurrentScene ()== level);
               
        }

        public bool IsLoadingLevel()
        {
            return in_transition;
        }

        /// <summary>
        /// Dropped if a transition is running. A negative override_duration means
        /// transition_duration: -1 gives 1.0 by default, 0.5 gives 0.5, and 0 gives an instant
        /// fade.
        /// </summary>
        public void SwitchToScene(Scenes target_scene, TransitionMethod method=TransitionMethod.Default, float override_duration =-1f)
        {
            if (!IsLoadingLevel())
            {
                SetTargetScene(target_scene);

                in_transition = true; // блокируем другие загрузки
                // Cleared here so a close left over from an earlier interstitial cannot release
                // this transition early.
                interstitial_closed = false;
                if (method == TransitionMethod.Default) method = transition_method;
                float shutter_duration = (override_duration < 0) ? transition_duration : override_duration;

                AnalyticsManager.LogEvent(AnalyticsEvents.LogScreen,target_scene.ToString());
                switch (method)
                {
                    case TransitionMethod.Tween: TweenLoadScene(fade_group, shutter_duration); break;
                    // None skips the fade screen but still shows ads and waits on the same
                    // conditions before clearing the lock.
                    case TransitionMethod.None: LoadScene(); break; 
                    default: break;
                }
            }
        }

        /// <summary>
        /// Switches are called splash_duration apart, and each waits until the previous transition
        /// has ended, since a call made while it still runs would be dropped.
        /// </summary>
        IEnumerator SplashSequence()
        {
            for(int i=0;i<splash_scenes.Count;i++)
            {
                SwitchToScene(splash_scenes[i],TransitionMethod.Default);
                yield return new WaitForSeconds(splash_duration);
                while (IsLoadingLevel()) yield return null;
            }
            // Desktop builds always go to first_scene; on mobile, push_scene is chosen when
            // ObtavelPushService reports news.
            if (!Utils.IsMobilePlatform()) SwitchToScene(first_scene, TransitionMethod.Default);
            else SwitchToScene(ObtavelPushService.Instance.AreNewsAvailable()?push_scene:first_scene, TransitionMethod.Default);
            yield return null;
        }

        /// <summary>
        /// The interstitial check uses the active scene, which equals current_scene here;
        /// disallowed scenes go straight to InterstitialClosed so the transition can continue.
        /// </summary>
        private void ShowBigBanner(Scenes current_scene)
        {
            if (!SceneLoaderSettings.not_allowed_interstitial.Contains(GetCurrentScene ())){
                use_home = CanUseHome(current_scene);
                ManagerGoogle.Instance.ShowFullscreenBanner(use_home, false);
            }
            else InterstitialClosed();
        }

        /// <summary>
        /// Returns whether target_scene may show a small banner; off mobile it returns false and
        /// leaves the banner untouched. Position and size start from defaults and are replaced by
        /// any per-scene override.
        /// </summary>
        private bool RefreshBanner(Scenes target_scene)
        {
            bool banner_allowed = false;
            if (Utils.IsMobilePlatform())
            {
                banner_allowed = (!SceneLoaderSettings.not_allowed_small_banner.Contains(target_scene));
                if (banner_allowed)
                {
                    AdPosition pos = SceneLoaderSettings.small_banner_default_pos;
                    AdSize size = SceneLoaderSettings.small_banner_default_size;
                    if(SceneLoaderSettings.small_banner_position_override.ContainsKey(target_scene)){
                        pos=SceneLoaderSettings.small_banner_position_override[target_scene];
                    }
                    if(SceneLoaderSettings.small_banner_size_override.ContainsKey(target_scene)){
                        size=SceneLoaderSettings.small_banner_size_override[target_scene];
                    }
                    ManagerGoogle.Instance.RefreshSmallBanner(pos,size);
                    ManagerGoogle.Instance.ShowSmallBanner(false);
                }
                else
                {
                    ManagerGoogle.Instance.HideSmallBanner(true);
                }
            }
            return banner_allowed;
        }

        /// <summary>
        /// Works like RefreshBanner, except a scene must be listed in native_allowed to get a
        /// native banner.
        /// </summary>
        private bool RefreshNative(Scenes target_scene)
        {
            bool native_allowed = false;
            if (Utils.IsMobilePlatform())
            {
                native_allowed = SceneLoaderSettings.native_allowed.Contains(target_scene);
                if (native_allowed)
                {
                    AdPosition pos = SceneLoaderSettings.native_default_pos;
                    AdSize size = SceneLoaderSettings.native_default_size;
                    if (SceneLoaderSettings.native_position_override.ContainsKey(target_scene))
                    {
                        pos = SceneLoaderSettings.native_position_override[target_scene];
                    }
                    if (SceneLoaderSettings.native_size_override.ContainsKey(target_scene))
                    {
                        size = SceneLoaderSettings.native_size_override[target_scene];
                    }
                    ManagerGoogle.Instance.RefreshNativeBanner(pos, size);
                    ManagerGoogle.Instance.ShowNativeBanner(false);
                }
                else
                {
                    ManagerGoogle.Instance.HideNativeBanner(true);
                }
            }
            return native_allowed;
        }

        /// <summary>
        /// The load starts only from the fade-in tween's completion callback, so the scene swap
        /// happens behind an opaque screen.
        /// </summary>
        private void TweenLoadScene(CanvasGroup fade_image, float duration)
        {
            TweenCallback callback = delegate()
            {
                TweenCompleteTransition(fade_image,duration);
            };
            SceneTransition(false, callback, fade_image, duration);
        }
        private void TweenCompleteTransition(CanvasGroup fade_image, float duration)
        {          
            // делаем кадр затемненным - скрываем промежуточные загрузки сцен

            OnScreenObscured();

            // загружаем сцену в инициализации
            string level = GetTargetScene ().ToString();
            SceneManager.LoadScene(level);
            // The coroutine runs on this persistent object, so it survives the load; fading back
            // out starts only once CanContinueTransition passes, and CompleteTransition clears the
            // lock when that fade ends.
            StartCoroutine(WaitForTransitionComplete(level, delegate()
            {
                 SceneTransition(true, CompleteTransition, fade_image, duration );  
            }));
        }

        /// <summary>
        /// Closing activates the screen and fades alpha to 1; opening fades to 0, deactivates the
        /// screen, then runs callback. SetUpdate(true) runs both tweens on unscaled time, so a time
        /// scale of 0 does not stall a transition.
        /// </summary>
        public static void SceneTransition(bool open, TweenCallback callback, CanvasGroup fade_image, float fadeTime)
        {
            if (open)
            {
                TweenCallback void_callback = delegate()
                {
                    fade_image.gameObject.SetActive(false);
                    if (callback != null) callback();
                };

                fade_image.DOFade(0.0f, fadeTime).OnComplete(void_callback).SetUpdate(true); // делаем кадр прямо сейчас абсолютно прозрачным, т.е. сцена после инициализации видна
            }
            else
            {
                fade_image.gameObject.SetActive(true);
                fade_image.DOFade(1.0f, fadeTime).OnComplete(callback).SetUpdate(true);
            }
        }

        private void LoadScene()
        {
            OnScreenObscured();
            string level = GetTargetScene ().ToString();         
            SceneManager.LoadScene(level);
            StartCoroutine(WaitForTransitionComplete(level, CompleteTransition));
        }   

        IEnumerator WaitForTransitionComplete(string level,TweenCallback callback)
        {
            while(!CanContinueTransition(level))
            {
                yield return null;
            }
            if (callback != null) callback();
        }

        #endregion
    }
}

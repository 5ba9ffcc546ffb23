using FenveFen;
using PromoPlugin;
using RateMePlugin;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The menu scenes: InitScene (the services that live across loads), MainMenu and RateMeScene.
/// </summary>
public static class MenuScenes
{
    /// <summary>
    /// The first scene: the scene loader with its fade screen, the key, swipe and screenshot
    /// listeners, and the rate and promo modules. Each keeps its own root across loads, so every
    /// object it needs later is a child of that root. The ads manager is static and made on first
    /// use, so it needs no object.
    /// </summary>
    public static void Init()
    {
        Make.MainCamera();

        // The fade screen is deactivated by SceneLoader.Awake and shown only during a fade, which
        // leaves it transparent; so it starts transparent here too.
        var loaderObject = Make.Obj("SceneLoader");
        var fadeScreen = Make.Ui("FadeScreen", loaderObject.transform);
        fadeScreen.Add<CanvasGroup>().alpha = 0f;
        var loader = loaderObject.Add<SceneLoader>();
        loader.fadeScreen = fadeScreen;
        loader.splash_scenes.Add(Scenes.OBTAVEL_Splash);
        loader.first_scene = Scenes.MainMenu;

        Make.Obj("KeyListener").Add<KeyListener>();
        Make.Obj("InputController").Add<InputController>();
        Make.Obj("ScreenShotTaker").Add<ScreenShotTaker>();

        // The dialogue panel is a hidden child of the module, so it survives loads with it.
        var rateObject = Make.Obj("RateMeModule");
        var dialogue = Make.Ui("DialoguePanel", rateObject.transform);
        dialogue.SetActive(false);
        rateObject.Add<RateMeModule>().dialoguePanel = dialogue;

        // The market bridge sits on the promo module's root so it is kept across loads too.
        var promoObject = Make.Obj("PromoModule");
        promoObject.Add<PromoModule>().publisher = "example-publisher";
        promoObject.Add<MarketBridge>();
    }

    /// <summary>
    /// The main menu: title with its stars, play and publisher buttons, the two age buttons, the
    /// rank window and the sliding language panel.
    /// </summary>
    public static void MainMenu()
    {
        Make.MainCamera();
        var canvas = Make.Ui("Canvas").transform;

        Label("GameLabel", canvas, LanguageText.AliasNames.game_label, 0, 250);

        // The looped stars over the title start a frame after the menu opens and stop once their
        // effect duration is over.
        var stars = Make.Obj("TitleStars", null, 0, 3.5f);
        stars.Add<ParticleSystem>();
        stars.Add<CFX_ShurikenThreadFix>();
        stars.Add<CFX_AutoStopLoopedEffect>();

        var play = Make.Ui("PlayButton", canvas, 0, 0);
        play.Add<SceneSkipManager>().SceneName = Scenes.Cabinet.ToString();
        Label("Label", play.transform, LanguageText.AliasNames.play_btn);

        // The age buttons call SetLevelDifficultClick with 2 and 5.
        Make.Ui("Age2", canvas, -150, -150).Add<SetLevelDifficult>();
        Make.Ui("Age5", canvas, 150, -150).Add<SetLevelDifficult>();

        var publisher = Make.Ui("PublisherButton", canvas, 0, -280);
        publisher.Add<OpenPublishserAccount>();
        Label("Label", publisher.transform, LanguageText.AliasNames.more_games_btn);

        RankWindow(canvas);
        LanguagePanel(canvas);
    }

    /// <summary>
    /// The rate scene: the script that shows the rate dialogue, and the back key to the menu.
    /// </summary>
    public static void RateMe()
    {
        Make.MainCamera();
        Make.Obj("RateScene").Add<RateScene>();
        Make.Obj("Back").Add<SwitchBackToScene>().target_scene = Scenes.MainMenu;
    }

    /// <summary>
    /// A localized text: a Text and the LanguageText that fills it on enable.
    /// </summary>
    static void Label(string name, Transform parent, LanguageText.AliasNames alias, float x = 0, float y = 0)
    {
        var go = Make.Ui(name, parent, x, y);
        go.Add<Text>();
        go.Add<LanguageText>().alias = alias;
    }

    /// <summary>
    /// Canvas/RangWindow with RangChange, its bar fill and its rank badge, and the eight rank
    /// sprites.
    /// </summary>
    static void RankWindow(Transform canvas)
    {
        var window = Make.Ui("RangWindow", canvas, 0, 120);
        var bar = Make.Ui("BarFilling", window.transform, 0, -40).Add<Image>();
        var badge = Make.Ui("RangMain", window.transform, 0, 20).Add<Image>();
        var rang = window.Add<RangChange>();
        rang.rangWindow = (RectTransform)window.transform;
        rang.rangBarFilling = bar;
        rang.rangMain = badge;
        rang.rang1 = Rank(1);
        rang.rang2 = Rank(2);
        rang.rang3 = Rank(3);
        rang.rang4 = Rank(4);
        rang.rang5 = Rank(5);
        rang.rang6 = Rank(6);
        rang.rang7 = Rank(7);
        rang.rang8 = Rank(8);
    }

    static Sprite Rank(int n)
    {
        return new Sprite("rang" + n, new Vector2(1, 1));
    }

    /// <summary>
    /// Canvas/LangPanel: a SlidingPanel that drops down by its height, with its arrow (the
    /// Rotator) and a scroll view whose content holds one LangToggle per language.
    /// </summary>
    static void LanguagePanel(Transform canvas)
    {
        var panel = Make.Ui("LangPanel", canvas);
        ((RectTransform)panel.transform).sizeDelta = new Vector2(300, 400);
        var arrow = Make.Ui("Arrow", panel.transform, 0, -220);

        var scroll = Make.Ui("Scroll", panel.transform);
        var content = Make.Ui("Content", scroll.transform);
        scroll.Add<ScrollRect>().content = (RectTransform)content.transform;
        float y = 0;
        foreach (Languages.Language lang in System.Enum.GetValues(typeof(Languages.Language)))
        {
            Make.Ui(lang.ToString(), content.transform, 0, y).Add<LangToggle>().lang = lang;
            y -= 80;
        }

        var sliding = panel.Add<SlidingPanel>();
        sliding.Rotator = (RectTransform)arrow.transform;
        sliding.slide_direction = new Vector2(0, -1);
    }
}

// The editor's two scenes, built as the player loads them: every field that a script reads is
// set and every button, toggle and text event is wired to its handler. Art is blank placeholders.
using System;
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Purchasing;
using UnityEngine.UI;
using UnityEngine.Video;

/// <summary>
/// Builds each scene's objects in code, with the names that the paths given to Host.Find walk
/// through, so commands like "tap Canvas/Login/Content/Main/BuyButton" reach them.
/// </summary>
public static class Scenes
{
    /// <summary>
    /// The Buy button's CustomIAPButton gets this id in Login.
    /// </summary>
    public const string ProductId = "premium_subscription";

    /// <summary>
    /// Host.Start hands this to SceneManager, so index 0 builds the menu and every other index the
    /// video player.
    /// </summary>
    public static void Build(int index)
    {
        if (index == 0) Menu();
        else Player();
    }

    // ---------------------------------------------------------------- helpers

    static GameObject Make(string name, GameObject parent = null, bool active = true)
    {
        var go = new GameObject(name);
        if (parent != null) go.transform.SetParent(parent.transform);
        // Objects made with active false (Splash, the loading Canvas, BlackScreen) start hidden,
        // and Host.Shown and Host.Show skip them and all that lies under them.
        go.SetActive(active);
        return go;
    }

    static T Add<T>(GameObject go) where T : Component { return go.AddComponent<T>(); }

    /// <summary>
    /// Sprites carry only a name, which Host.Show prints in angle brackets, such as &lt;button&gt;.
    /// </summary>
    static Sprite Art(string name) { return new Sprite { name = name }; }

    static TextMeshProUGUI Label(GameObject parent, string name, string text)
    {
        var t = Add<TextMeshProUGUI>(Make(name, parent));
        t.text = text;
        return t;
    }

    /// <summary>
    /// Each button is an object with an Image whose sprite is named button, a Button, an optional
    /// click listener and an optional child named Label holding the text; Host.Tap on that Label
    /// climbs to this Button.
    /// </summary>
    static Button Button(GameObject parent, string name, UnityEngine.Events.UnityAction onClick, string label = null)
    {
        var go = Make(name, parent);
        Add<Image>(go).sprite = Art("button");
        var b = Add<Button>(go);
        if (onClick != null) b.onClick.AddListener(onClick);
        if (label != null) Label(go, "Label", label);
        return b;
    }

    static TMP_InputField Field(GameObject parent, string name)
    {
        return Add<TMP_InputField>(Make(name, parent));
    }

    /// <summary>A section's animator: "show" enters Show or Hide, leaving a state is reported.</summary>
    static RuntimeAnimatorController SectionController()
    {
        // The bool parameter show moves between the two states: true enters Show, false enters
        // Hide, and Hide is also where every section starts, which Host.Shown counts as off the
        // screen.
        var c = new RuntimeAnimatorController { defaultState = "Hide" }.When("show", true, "Show").When("show", false, "Hide");
        c.behaviours.Add(new AnimatedWindowAnimState());
        return c;
    }

    static GameObject Section<T>(string name, GameObject parent, out T section) where T : Section
    {
        var go = Make(name, parent);
        Add<Animator>(go).runtimeAnimatorController = SectionController();
        section = Add<T>(go);
        // Empty arrays rather than null for the scroll lists; Related replaces them with its
        // header and list.
        section.scrolls = new HeaderScrollHandler[0];
        section.scrolls2 = new ScrollRect[0];
        return go;
    }

    static SectionWithTitle TitledSection(string name, GameObject parent, string title)
    {
        SectionWithTitle s;
        var go = Section(name, parent, out s);
        // The title is a legacy UI Text, not a TMP label; Host.Show lists both kinds.
        s.title = Add<Text>(Make("Title", go));
        s.title.text = title;
        // The back button calls this section's own _Back.
        s.backButton = Button(go, "BackButton", s._Back).gameObject;
        return s;
    }

    /// <summary>
    /// The out parameter hands back the new object so callers can add components to it, as Terms
    /// does with TermsManager; the list starts with one titled section named Section, at index 0.
    /// </summary>
    static SubActivity SubActivity(string name, GameObject parent, string title, out GameObject go)
    {
        SubActivity sub;
        go = Section(name, parent, out sub);
        sub.sectionList = new List<Section> { TitledSection("Section", go, title) };
        return sub;
    }

    static GameObject Rect(GameObject go, float x, float y, float w, float h)
    {
        // Setting the rect gives the object a size and place; Host.Tap and Host.Swipe start from
        // its centre, and link taps spread across its width.
        go.GetComponent<RectTransform>().rect = new Rect(x, y, w, h);
        return go;
    }

    // ---------------------------------------------------------------- scene 0: the menu

    static void Menu()
    {
        Add<PlayerData>(Make("PlayerData"));
        var sound = Make("SoundManager");
        var soundManager = Add<SoundManager>(sound);
        soundManager.menuMusic = Add<AudioSource>(sound);
        // The effect clips carry only names, in this order.
        soundManager.fxClips = new[] { "boton_largo", "boton", "icono", "rayo", "whoosh", "monedas" }.ToClips();
        Add<EventSystem>(Make("EventSystem"));
        // The MainCamera tag is what Camera.main looks up.
        Make("Main Camera").AddComponent<Camera>().tag = "MainCamera";

        var images = Make("ImageManager");
        var imageManager = Add<ImageManager>(images);
        imageManager.sprites = new Sprite[0];
        imageManager.iconLoader = Add<SpriteLoader>(Make("IconLoader", images));
        imageManager.imageLoader = Add<SpriteLoader>(Make("ImageLoader", images));

        var canvas = Make("Canvas");
        Add<Canvas>(canvas);
        var ui = Add<UIManager>(canvas);

        // The navigation activity: main view (bar and sub activities), drawer, closer.
        NavigationActivity nav;
        var navGo = Section("NavigationActivity", canvas, out nav);
        nav.navEnabled = true;
        ui.activity = nav;
        var mainView = Make("MainView", navGo);

        var barGo = Make("ActionBar", mainView);
        var bar = Add<ActionBar>(barGo);
        var drawerButtonGo = Make("DrawerButton", barGo);
        Add<Animator>(drawerButtonGo);
        var drawerButton = Add<NavigationDrawerActionBarButton>(drawerButtonGo);
        drawerButton.image = Add<Image>(drawerButtonGo);
        // The drawer button's two sprites are menu then back, and it starts on menu.
        drawerButton.sprites = new[] { Art("menu"), Art("back") };
        drawerButton.image.sprite = drawerButton.sprites[0];
        Add<Button>(drawerButtonGo).onClick.AddListener(drawerButton._OnButtonPressed);
        bar.drawerButton = drawerButton;
        Button(barGo, "ShopButton", bar._OPENSHOP, "Suscripción");
        // The Cast button calls the static CasterManager.Cast, and a CasterManager sits on the
        // same object.
        var cast = Button(barGo, "CastButton", CasterManager.Cast, "Cast");
        Add<CasterManager>(cast.gameObject);
        nav.bar = bar;

        // The order of nav.sectionList gives the indices: MainMenu 0, Settings 1, Terms 2, Contact
        // 3, Related 4, then Help, Shop, ShopDetail, Notifications and About at 5 to 9.
        var menu = MainMenu(mainView, nav);
        var subs = new List<Section> { menu };
        GameObject go;
        var settings = SubActivity("Settings", mainView, "Ajustes", out go);
        // The two mode toggles share one ToggleGroup, and the same objects go to ChoosePanel below
        // as toggle1 and toggle2.
        var vrToggles = Make("Mode", settings.sectionList[0].gameObject);
        var group = Add<ToggleGroup>(vrToggles);
        var vrToggle = ModeToggle(vrToggles, "VRToggle", true, group);
        var flatToggle = ModeToggle(vrToggles, "FlatToggle", false, group);
        subs.Add(settings);

        var terms = SubActivity("Terms", mainView, "Condiciones", out go);
        var termsManager = Add<TermsManager>(go);
        // TitledSection returns a SectionWithTitle but sectionList holds Sections, so the first
        // entry is cast back.
        var termsSection = (SectionWithTitle)terms.sectionList[0];
        Button(termsSection.gameObject, "TermsButton", termsManager._ShowTerms, "Condiciones");
        Button(termsSection.gameObject, "MoreInfoButton", termsManager.MoreInfo, "Más información");
        Button(termsSection.gameObject, "CancelButton", termsManager._ShowCancelation, "Darse de baja");
        // Privacy must be added second, since PrivacyButton pushes index 1 of the Terms list.
        terms.sectionList.Add(TitledSection("Privacy", go, "Privacidad"));
        Button(termsSection.gameObject, "PrivacyButton", () => termsSection._PushSection(1), "Privacidad");
        subs.Add(terms);

        ContactManager contact;
        var contactGo = Section("Contact", mainView, out contact);
        contact.version = Label(contactGo, "Version", "");
        contact.sectionList = new List<Section> { TitledSection("Section", contactGo, "Contacto") };
        Button(contact.sectionList[0].gameObject, "TermsButton", contact._GoTerms, "Condiciones");
        Button(contact.sectionList[0].gameObject, "RateButton", contact._RateApp, "Valora la app");
        Button(contact.sectionList[0].gameObject, "ContactButton", contact._Contact, "Contacto");
        subs.Add(contact);

        subs.Add(Related(mainView));
        // These five get only a titled section named after themselves.
        foreach (var name in new[] { "Help", "Shop", "ShopDetail", "Notifications", "About" })
            subs.Add(SubActivity(name, mainView, name, out go));
        nav.sectionList = subs;

        // The drawer: a strip at the left edge of the screen while closed.
        var drawerGo = Rect(Make("Drawer", navGo), 0, 0, 60, Screen.height);
        var drawerAnim = Add<Animator>(drawerGo);
        // The drawer's own animator follows the bool navigation: true enters Show, false Hide,
        // starting in Hide so the drawer counts as off the screen until opened.
        drawerAnim.runtimeAnimatorController = new RuntimeAnimatorController { defaultState = "Hide" }.When("navigation", true, "Show").When("navigation", false, "Hide");
        nav.drawerAnim = drawerAnim;
        var drawer = Add<NavigationDrawer>(drawerGo);
        nav.drawer = drawer;
        string[] items = { "Inicio", "Ajustes", "Condiciones", "Contacto", "Relacionados", "Suscripción", "Detalle", "Avisos", "Acerca de" };
        var itemsGo = Make("Items", drawerGo);
        for (int i = 0; i < items.Length; i++)
        {
            // Both action and item are declared inside the loop, so each click listener keeps its
            // own: Item3 calls _ButtonPressed("3") on its own DrawerItem.
            string action = i.ToString();
            // The button is made with no listener, since the DrawerItem the listener needs is
            // added after it.
            var item = Add<DrawerItem>(Button(itemsGo, "Item" + i, null, items[i]).gameObject);
            item.GetComponent<Button>().onClick.AddListener(() => item._ButtonPressed(action));
        }
        drawer.carrierHiddenButtons = new GameObject[0];
        var rubricsGo = Make("Rubrics", drawerGo);
        drawer.scrollRect = Add<CustomScrollRect>(rubricsGo);
        drawer.scrollRect.horizontal = false;
        Add<ToggleGroup>(Make("Content", rubricsGo));
        // GetChild(0) is the Content object made just above, so it must stay the first child of
        // Rubrics.
        menu.rSelector.containerDrawer = rubricsGo.transform.GetChild(0);
        var closer = Add<NavigationDrawerCloser>(Make("Closer", navGo));
        Button(closer.gameObject, "Button", closer.CloseDrawer);

        var cover = Make("Cover", canvas);
        Add<Image>(cover).sprite = Art("cover");
        var bbdd = Make("BBDD");
        Add<SQLManager>(bbdd);
        var db = Add<BBDD>(bbdd);
        // The cover image is handed to BBDD as tapadillo, and the main menu's ScrollerController
        // as its main scroller controller.
        db.tapadillo = cover;
        db.mainScrollerController = menu.GetComponent<ScrollerController>();

        // Login is built after Cover, so it comes later among Canvas's children and in Host.Show's
        // listing.
        Login(canvas);

        var feedback = Make("Feedback", canvas);
        var feedbackManager = Add<FeedbackManager>(feedback);
        feedbackManager.myAnim = Add<Animator>(feedback);
        feedbackManager.goodLabel = Label(feedback, "Good", "");
        feedbackManager.badLabel = Label(feedback, "Bad", "");

        var loadingGo = Make("Loading", canvas);
        var loading = Add<LoadingIndicator>(loadingGo);
        // The loading canvas starts inactive, so nothing under it is listed or tappable at the
        // start.
        loading.canvas = Make("Canvas", loadingGo, false);
        loading.animator = Add<Animator>(loading.canvas);
        loading.glassesText = Label(loading.canvas, "Glasses", "Coloca el móvil en las gafas");

        var chooseGo = Make("ChoosePanel", canvas);
        var choose = Add<ChoosePanel>(chooseGo);
        choose.toggle1 = vrToggle;
        choose.toggle2 = flatToggle;
        // The buttons pass 0 for glasses and 1 for the flat screen, as their labels say.
        Button(chooseGo, "VRButton", () => choose.ChooseMode(0), "Con gafas");
        Button(chooseGo, "FlatButton", () => choose.ChooseMode(1), "Sin gafas");

        var black = Make("BlackScreen", canvas, false);
        Add<Image>(black).sprite = Art("black");
        ui.blackScreen = black;
    }

    static AudioClip[] ToClips(this string[] names)
    {
        // Each name becomes an AudioClip carrying only that name, in the same order.
        return Array.ConvertAll(names, n => new AudioClip { name = n });
    }

    static GameObject ModeToggle(GameObject parent, string name, bool isVR, ToggleGroup group)
    {
        var go = Make(name, parent);
        var toggle = Add<Toggle>(go);
        toggle.group = group;
        var vr = Add<ToggleVR>(go);
        vr.isVR = isVR;
        // Every value change of the toggle goes to this toggle's ToggleVR, whose isVR tells the
        // two apart.
        toggle.onValueChanged.AddListener(vr.OnChange);
        Label(go, "Label", isVR ? "Gafas VR" : "Pantalla");
        return go;
    }

    static MainMenuManager MainMenu(GameObject mainView, NavigationActivity nav)
    {
        MainMenuManager menu;
        var go = Section("MainMenu", mainView, out menu);
        menu.nav = nav;
        // The menu's canvas field points at its own section object.
        menu.canvas = go;
        var scrollerController = Add<ScrollerController>(go);

        var tabs = Make("Tabs", go);
        var selector = Add<RubricSelector>(tabs);
        // The tab strip scrolls sideways only.
        selector.scroll = Add<ScrollRect>(tabs);
        selector.scroll.vertical = false;
        var tabsContent = Make("Content", tabs);
        Add<ToggleGroup>(tabsContent);
        tabsContent.GetComponent<RectTransform>().sizeDelta = new Vector2(1080, 100);
        selector.container = tabsContent.transform;
        // Two prefabs from the same builder: one for the tab strip, one for rubric buttons in the
        // drawer.
        selector.rbPrefab = RubricButtonPrefab("RubricButton");
        selector.rbDrawerPrefab = RubricButtonPrefab("DrawerRubricButton");
        menu.rSelector = selector;

        Section gallery;
        var galleryGo = Section("Gallery", go, out gallery);
        menu.sectionList = new List<Section> { gallery };
        Button(galleryGo, "ViewButton", scrollerController._CHANGEVIEW, "Lista / Galería");

        var photoGo = Make("PhotoView", galleryGo);
        var photos = Add<PhotoViewManager>(photoGo);
        photos.rotationsName = new[] { "Rotation1", "Rotation2", "Rotation3" };
        // Six cards; only Card0 is interactable and blocks raycasts, so the rest sit behind it
        // without taking input.
        photos.animators = new Animator[6];
        for (int i = 0; i < 6; i++)
        {
            var card = Make("Card" + i, photoGo);
            photos.animators[i] = Add<Animator>(card);
            var group = Add<CanvasGroup>(card);
            group.interactable = group.blocksRaycasts = i == 0;
            Add<VideoCell>(card).imagen = Thumbnail(card);
        }

        // The list is the full screen width and 800 high, with a child named Container beside the
        // scroller on the same object.
        var listGo = Rect(Make("List", galleryGo), 0, 0, Screen.width, 800);
        Make("Container", listGo);
        var scroller = Add<EnhancedUI.EnhancedScroller.EnhancedScroller>(listGo);

        // The cell is built once here and handed to the ScrollerController as videoCellPrefab; it
        // is not placed under any parent.
        var cellPrefab = new GameObject("VideoCell", true);
        var cell = Add<VideoCell>(cellPrefab);
        cell.imagen = Thumbnail(cellPrefab);
        Add<Button>(cellPrefab).onClick.AddListener(cell._ONCLICK);

        scrollerController.scroller = scroller;
        scrollerController.photoScroller = photos;
        scrollerController.rubricsS = selector;
        scrollerController.videoCellPrefab = cell;
        // The two icons for the list view, list then gallery, in that order.
        scrollerController.listImageIcon = new[] { Art("list"), Art("gallery") };
        return menu;
    }

    static ImageURL Thumbnail(GameObject parent)
    {
        // The Image and the ImageURL share one child named Image, which is what VideoCell and
        // VideoCellRelated get as imagen.
        var go = Make("Image", parent);
        Add<Image>(go);
        return Add<ImageURL>(go);
    }

    static RubricButton RubricButtonPrefab(string name)
    {
        var go = new GameObject(name, true);
        var toggle = Add<Toggle>(go);
        var rb = Add<RubricButton>(go);
        rb.text = Label(go, "Label", "");
        // Toggle changes of the rubric button go to its own _OnPressed.
        toggle.onValueChanged.AddListener(rb._OnPressed);
        return rb;
    }

    static SubActivity Related(GameObject mainView)
    {
        GameObject go;
        var sub = SubActivity("Related", mainView, "Relacionados", out go);
        var section = sub.sectionList[0];
        // The header sits at y 1400, full width and 200 high.
        var header = Rect(Make("Header", section.gameObject), 0, 1400, Screen.width, 200);
        var handler = Add<HeaderScrollHandler>(header);
        handler.imageAnim = Add<Animator>(Make("Photo", header));
        var listGo = Make("List", section.gameObject);
        var list = Add<HeaderScrollableScrollRect>(listGo);
        list.horizontal = false;
        // These replace the empty arrays that Section set, so this section is the only one built
        // here with scroll parts.
        section.scrolls = new[] { handler };
        section.scrolls2 = new ScrollRect[] { list };

        var videosGo = Rect(Make("Videos", listGo), 0, 0, Screen.width, 800);
        Make("Container", videosGo);
        var related = Add<RelatedESDelegate>(videosGo);
        related.scroller = Add<EnhancedUI.EnhancedScroller.EnhancedScroller>(videosGo);
        // As in the main list, the related cell is built once and handed to RelatedESDelegate as
        // its prefab.
        var cellPrefab = new GameObject("RelatedCell", true);
        var cell = Add<VideoCellRelated>(cellPrefab);
        cell.imagen = Thumbnail(cellPrefab);
        Add<Button>(cellPrefab).onClick.AddListener(cell._ONCLICK);
        related.videoCellRelatedPrefab = cell;
        return sub;
    }

    static void Login(GameObject canvas)
    {
        var loginGo = Make("Login", canvas);
        var login = Add<LoginManager>(loginGo);
        // Content holds every part of the login screen; the splash image beside it starts
        // inactive.
        var content = Make("Content", loginGo);
        login.content = content;
        login.splashScreen = Make("Splash", loginGo, false);
        Add<Image>(login.splashScreen).sprite = Art("splash");

        var back = Button(content, "BackButton", login._BACKPRESSED);
        login.imageBack = back.GetComponent<Image>();
        // The back button's two sprites are close then back.
        login.spritesBack = new[] { Art("close"), Art("back") };

        var main = Make("Main", content);
        login.moreInfo = Label(main, "MoreInfo", "");
        // The buy button has no click listener of its own; its CustomIAPButton carries the product
        // and reports a completed purchase to LoginManager.OnSubscriptionCompleted.
        var buy = Button(main, "BuyButton", null, "Suscríbete");
        var iap = Add<CustomIAPButton>(buy.gameObject);
        iap.productId = ProductId;
        iap.priceText = Label(buy.gameObject, "Price", "");
        iap.onPurchaseComplete = new CustomIAPButton.OnPurchaseCompletedEvent();
        iap.onPurchaseComplete.AddListener(login.OnSubscriptionCompleted);
        Button(main, "CheckButton", login._CHECKSUBSCRIPTION, "Ya estoy suscrito");
        Button(main, "AlreadyRegisteredButton", login._ALREADYREGISTERED, "Acceder con mi número");
        login.phoneIF = Field(main, "PhoneField");
        Button(main, "CheckPhoneButton", login._CHECKPHONENUMBER, "Comprobar número");
        // Each text holds one link, info and ios; Host.Tap with that id as LINK aims at it, as in:
        // tap Canvas/Login/Content/Main/LegalText info.
        Links(main, "LegalText", "Consulta <link=\"info\">más información</link> sobre el servicio.", login._MOREINFO);
        Links(main, "StoreText", "Gestiona tu suscripción en <link=\"ios\">iTunes</link>.", login._IOSMANUAL);
        // The terms button has no click listener here; it is only stored on LoginManager.
        login.termsButton = Button(main, "TermsButton", null, "Condiciones").gameObject;

        var loginSection = Make("LoginSection", content);
        login.loginIF = Field(loginSection, "UserField");
        login.passwordIF = Field(loginSection, "PasswordField");
        login.loginBut = Button(loginSection, "LoginButton", login._LOGIN, "Entrar");
        login.forgotBut = Button(loginSection, "ForgotButton", login._FORGOTPWPREVIEW, "He olvidado mi contraseña").gameObject;
        var info = Make("InfoSection", content);
        Label(info, "Text", "Con la suscripción accedes a todos los vídeos 360 del catálogo.");
        var forgot = Make("ForgotSection", content);
        login.rememberIF = Field(forgot, "PhoneField");
        login.rememberPwBut = Button(forgot, "SendButton", login._FORGOTPW, "Enviar");
        // The three sections get section animators, so each starts in Hide; LoginManager.sections
        // holds them in the order login, info, forgot.
        login.sections = new[] { loginSection, info, forgot }.Select(s =>
        {
            var anim = Add<Animator>(s);
            anim.runtimeAnimatorController = SectionController();
            return anim;
        }).ToArray();
    }

    static void Links(GameObject parent, string name, string text, UnityEngine.Events.UnityAction<string> handler)
    {
        var label = Label(parent, name, text);
        // The rect gives the text a width, which Host.Tap needs to place a tap on a link.
        Rect(label.gameObject, 0, 100, Screen.width, 60);
        var links = Add<TMP_LinkPressed>(label.gameObject);
        links.onLinkPressed = new TMP_LinkPressed.OnLinkPressedEvent();
        links.onLinkPressed.AddListener(handler);
    }

    // ---------------------------------------------------------------- scene 1: the player

    static void Player()
    {
        var cameraGo = Make("Main Camera");
        Add<Camera>(cameraGo).tag = "MainCamera";
        var gyro = Add<GyroCamera>(cameraGo);
        gyro.enabled = false;
        Add<EventSystem>(Make("EventSystem"));

        var playerGo = Make("Player");
        var player = Add<VideoPlayer360>(playerGo);
        // One state per VideoState value, entered when the int parameter state equals that value
        // and named after it; the player starts in Loading.
        var states = new RuntimeAnimatorController { defaultState = "Loading" };
        foreach (VideoPlayer360.VideoState s in Enum.GetValues(typeof(VideoPlayer360.VideoState)))
            states.When("state", (int)s, s.ToString());
        playerGo.GetComponent<Animator>().runtimeAnimatorController = states;
        // The skybox material carries only a name.
        player.skyboxMaterial = new Material { name = "Skybox360" };
        player.gyroCamera = gyro;
        player.reticle = Make("Reticle", playerGo);
        var exit = Button(playerGo, "ExitButton", player._GOBACK, "Salir");
        Add<ExitButton>(exit.gameObject);
        player.exitButton = exit.gameObject;
        var controls = Make("Controls", playerGo);
        Button(controls, "PauseButton", player.Pause, "Pausa");
        Button(controls, "PlayButton", player.Play, "Reproducir");
        Button(controls, "ReplayButton", player.Replay, "Repetir");
        Button(controls, "RetryButton", player.Retry, "Reintentar");

        var canvas = Make("Canvas");
        Add<Canvas>(canvas);
        Add<UICircle>(Make("UICircle", canvas));
        var barGo = Make("TimeBar", canvas);
        var bar = Add<TimeBar>(barGo);
        bar.m_srcSlider = Add<Slider>(Make("Slider", barGo));
        bar.currentSongTime = Label(barGo, "Current", "00:00");
        bar.songTime = Label(barGo, "Length", "0");
    }
}

/*
 * Drives the login screen. On startup it logs in again with stored credentials, re-checks a store
 * subscription, or shows the login panel, and it also handles the login, password-reminder and
 * phone-check buttons. Requests go through a DVLogin client created in InitializeLogin. Its static
 * events are routed by OnLogin, OnRemember and OnCheckSubscription to whichever callback the last
 * button stored in OnLoginAction, OnRememberAction or OnCheckSubscriptionAction. Store checks use
 * CustomIAPButtonStoreManager events, and each handler unsubscribes itself when it runs. Results
 * are written to PlayerData flags, which CanLoginSilently reads on the next start.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.VR;
using UnityEngine.UI;
using UnityEngine.Events;
using TMPro;
using UnityEngine.EventSystems;
using UnityEngine.Purchasing;

public class LoginManager : MonoBehaviour
{

    /// <summary>
    /// When set, Awake hides the login content and skips Initialize, and OnLoginSilently leaves out
    /// its welcome message.
    /// </summary>
    public static bool comeFromVideo = false;

    /// <summary>
    /// Passed as the first argument of every DVLogin request made here.
    /// </summary>
    const string SERVICEID = "135";

    /// <summary>
    /// Both prefixes are passed together to DVLogin.PrependPrefix whenever a phone number is sent
    /// or stored.
    /// </summary>
    public const string PREFIXPLUS = "+34";
    public const string PREFIXZEROS = "0034";

    public TMP_Text moreInfo;

    public TMP_InputField loginIF, passwordIF, phoneIF, rememberIF;
    public Button loginBut, rememberPwBut;

    public GameObject content, splashScreen, forgotBut, termsButton;
    public Animator[] sections;
    /// <summary>
    /// Index into sections of the open panel, or -1 when none is open; ShowSection updates it, and
    /// _BACKPRESSED and ChangeBackButton read it.
    /// </summary>
    int currentSection = -1;
    /// <summary>
    /// Index 0 is shown when no section is open and index 1 otherwise.
    /// </summary>
    public Sprite[] spritesBack;
    public Image imageBack;

    /// <summary>
    /// Captured in Initialize and disabled while a button request is pending so no other UI input
    /// can start a second one; each button callback enables it again.
    /// </summary>
    private EventSystem evSystem;

    private static LoginManager _instance;

    /// <summary>
    /// Finds the scene instance on first access if Awake has not already assigned it.
    /// </summary>
    public static LoginManager Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = FindObjectOfType<LoginManager>();
            }

            return _instance;
        }
    }

    /// <summary>
    /// Runs as a coroutine. On the first launch it loads the cardboard VR device and disables VR
    /// behind the black screen, then forces portrait and windowed mode, waiting a frame or a second
    /// between steps so each change applies before the next. vrLoaded is static, so later loads of
    /// this scene only reapply orientation and fullscreen.
    /// </summary>
    IEnumerator Start()
    {
        moreInfo.text = "Si no dispones de una suscripción y deseas darte de alta, elige qué modalidad de pago deseas realizar.";
        if (!vrLoaded)
        {
            UIManager.Instance.blackScreen.SetActive(true);
            yield return null;
            VRSettings.LoadDeviceByName("cardboard");
            yield return null;
            VRSettings.enabled = false;
            yield return new WaitForSeconds(1f);
            Screen.orientation = ScreenOrientation.Portrait;
                       yield return null;
            Screen.fullScreen = false;
            yield return new WaitForSeconds(1f);
            UIManager.Instance.blackScreen.SetActive(false);
            vrLoaded = true;
        }
        else
        {
            yield return null;
            Screen.orientation = ScreenOrientation.Portrait;
            yield return null;
            Screen.fullScreen = false;
        }
        
    }

    /// <summary>
    /// Hooks the DVLogin events, creates the client, then picks the startup path. Stored
    /// credentials log in silently behind the splash. A store subscriber gets a store check behind
    /// the splash, with the store initialized first if needed. Otherwise the login content is
    /// hidden for users who never logged in and shown for returning ones.
    /// </summary>
    public void Initialize()
    {
        evSystem = EventSystem.current;

        // Keeps this instance from subscribing twice if Initialize runs again; OnDestroy reads the
        // same flag to unsubscribe.
        if (!loginHooked)
        {
            DVLogin.OnLogin += OnLogin;
            DVLogin.OnRememberPw += OnRemember;
            DVLogin.OnCheckSubscription += OnCheckSubscription;
            loginHooked = true;
        }

        InitializeLogin();

        //hay datos guardados
        if (CanLoginSilently())
        {
            ShowSplash(true);
            Show(true);
            LoginSilently();
        }
        else
        {
            if (PlayerData.SubscribedThroughStore)
            {
                ShowSplash(true);
                Show(true);
                if (CustomIAPButtonStoreManager.Instance.Initialized)
                {
                    // Subscribes before starting the check so the result cannot be missed; the
                    // handler removes itself when called.
                    CustomIAPButtonStoreManager.OnCheckSubscription += OnCheckSubscriptionSilently;
                    CustomIAPButtonStoreManager.Instance.CheckSubscription();
                }
                else
                {
                    CustomIAPButtonStoreManager.OnInit += OnStoreInitSilently;
                    // If an init is already running, only the OnInit subscription is added and the
                    // pending init will call it.
                    if (!CustomIAPButtonStoreManager.Instance.Initializing)
                        CustomIAPButtonStoreManager.Instance.Init();
                }
            }
            else
            {
                if (!PlayerData.LoggedInOnce)
                {
                    ShowSplash(false);
                    Show(false);
                }
                else
                {
                    ShowSplash(false);
                    Show(true);
                }
            }

        }
    }

    /// <summary>
    /// On init failure no check is made and the Error status is fed through the same handler;
    /// subscribing first keeps the pairing balanced, since the handler unsubscribes itself.
    /// </summary>
    void OnStoreInitSilently(bool b)
    {
        CustomIAPButtonStoreManager.OnInit -= OnStoreInitSilently;
        if (b)
        {
            CustomIAPButtonStoreManager.OnCheckSubscription += OnCheckSubscriptionSilently;
            CustomIAPButtonStoreManager.Instance.CheckSubscription();
        }
        else
        {
            CustomIAPButtonStoreManager.OnCheckSubscription += OnCheckSubscriptionSilently;
            OnCheckSubscriptionSilently(CustomIAPButtonStoreManager.SubscriptionStatus.Error);
        }
    }

    /// <summary>
    /// Removes the static handlers so the DVLogin events stop calling this instance once it is
    /// destroyed.
    /// </summary>
    void OnDestroy()
    {
        if (loginHooked)
        {
            DVLogin.OnLogin -= OnLogin;
            DVLogin.OnRememberPw -= OnRemember;
            DVLogin.OnCheckSubscription -= OnCheckSubscription;
        }
    }

    /// <summary>
    /// Outcome of the startup store check. Subscribed sets the three PlayerData flags and hides
    /// both the splash and the login content. NotSubscribed clears LoggedInBefore and shows the
    /// login content. Error only gives feedback and leaves the splash as it is.
    /// </summary>
    void OnCheckSubscriptionSilently(CustomIAPButtonStoreManager.SubscriptionStatus status)
    {
        CustomIAPButtonStoreManager.OnCheckSubscription -= OnCheckSubscriptionSilently;
        switch (status)
        {
            case CustomIAPButtonStoreManager.SubscriptionStatus.Subscribed:
                PlayerData.LoggedInBefore = true;
                PlayerData.LoggedInOnce = true;
                PlayerData.SubscribedThroughStore = true;
                ShowSplash(false);
                Show(false);
                break;
            case CustomIAPButtonStoreManager.SubscriptionStatus.NotSubscribed:
                PlayerData.LoggedInBefore = false;
                FeedbackManager.instance.FeedBack("No suscrito");
                ShowSplash(false);
                Show(true);
                break;
            case CustomIAPButtonStoreManager.SubscriptionStatus.Error:
                FeedbackManager.instance.FeedBack("Error");
                break;
        }
    }

    /// <summary>
    /// Button version of the startup store check; its result goes to OnCheckSubscription, which
    /// gives feedback but does not touch the splash.
    /// </summary>
    public void _CHECKSUBSCRIPTION()
    {
        SoundManager.instance.PlaySound(0);
        if (CustomIAPButtonStoreManager.Instance.Initialized)
        {
            CustomIAPButtonStoreManager.OnCheckSubscription += OnCheckSubscription;
            CustomIAPButtonStoreManager.Instance.CheckSubscription();
        }
        else
        {
            CustomIAPButtonStoreManager.OnInit += OnStoreInit;
            //asegurarse de que no se meten en esta comprobación dos veces, para eso esta el initializing
            if (!CustomIAPButtonStoreManager.Instance.Initializing)
                CustomIAPButtonStoreManager.Instance.Init();
        }
    }



    void OnStoreInit(bool b)
    {
        CustomIAPButtonStoreManager.OnInit -= OnStoreInit;
        if (b)
        {
            CustomIAPButtonStoreManager.OnCheckSubscription += OnCheckSubscription;
            CustomIAPButtonStoreManager.Instance.CheckSubscription();
        }
        else
        {
            CustomIAPButtonStoreManager.OnCheckSubscription += OnCheckSubscription;
            OnCheckSubscription(CustomIAPButtonStoreManager.SubscriptionStatus.Error);
        }
    }

    /// <summary>
    /// Store-status overload; the DVLogin overload further down takes a LoginResponse, so each +=
    /// resolves by delegate type. Only Subscribed changes state: it sets the three PlayerData flags
    /// and hides the login content.
    /// </summary>
    void OnCheckSubscription(CustomIAPButtonStoreManager.SubscriptionStatus status)
    {
        CustomIAPButtonStoreManager.OnCheckSubscription -= OnCheckSubscription;
        switch (status)
        {
            case CustomIAPButtonStoreManager.SubscriptionStatus.Subscribed:
                PlayerData.LoggedInBefore = true;
                PlayerData.LoggedInOnce = true;
                PlayerData.SubscribedThroughStore = true;
                Show(false);
                break;
            case CustomIAPButtonStoreManager.SubscriptionStatus.NotSubscribed:
                FeedbackManager.instance.FeedBack("No estás suscrito");
                break;
            case CustomIAPButtonStoreManager.SubscriptionStatus.Error:
                FeedbackManager.instance.FeedBack("Error");
                break;
        }
    }

    /// <summary>
    /// Parameters match CustomIAPButton.OnPurchaseCompletedEvent. A purchase sets the same flags as
    /// a subscribed check; a user cancellation is ignored without feedback; any other failure
    /// reason is shown by its enum name.
    /// </summary>
    public void OnSubscriptionCompleted(bool purchased, PurchaseEventArgs e, Product product, PurchaseFailureReason reason)
    {
        if (purchased)
        {
            PlayerData.LoggedInBefore = true;
            PlayerData.LoggedInOnce = true;
            PlayerData.SubscribedThroughStore = true;
            Show(false);
        }
        else
        {
            if (reason == PurchaseFailureReason.UserCancelled)
            {

            }
            else
            {
                //mostrar texto de que no se pudo comprar
                ShowMessage(reason.ToString());
            }
        }
    }

    /// <summary>
    /// True only when LoggedInBefore is set and both the stored user and the stored country are
    /// non-empty; a failed silent login clears the flag, so the next start shows the form instead
    /// of retrying.
    /// </summary>
    public static bool CanLoginSilently()
    {
        return PlayerData.LoggedInBefore && !string.IsNullOrEmpty(PlayerData.LoginUser) && !string.IsNullOrEmpty(PlayerData.LoginCountry);
    }

    //Acciones Botones-------------------------------------------------------

    public void _LOGIN()
    {
        //posible mensaje de error
        if (CheckLoginFields(true))
        {
            // Input and the login controls stay disabled until OnLoginButton runs, which
            // re-enables both.
            evSystem.enabled = false;
            FieldsInteractable(false);
            // Chooses which callback OnLogin forwards the next DVLogin.OnLogin event to.
            OnLoginAction = OnLoginButton;
            // The same prefixing is applied when OnLoginButton stores the user, so the stored and
            // the sent user match.
            login.Login(SERVICEID, DVLogin.PrependPrefix(loginIF.text, PREFIXPLUS, PREFIXZEROS), passwordIF.text);
        }
    }

    public void _CREATEACC()
    {
    }

    public void _FORGOTPWPREVIEW()
    {
        // Opening any section other than 1 makes back return straight to no section, as
        // ShowSection shows.
        ShowSection(2, true);
    }
    public void _FORGOTPW()
    {
        if (CheckRememberPwFields())
        {
            // Only the event system is disabled here; OnRememberButton re-enables it.
            evSystem.enabled = false;
            OnRememberAction = OnRememberButton;
            login.RememberPw(SERVICEID, DVLogin.PrependPrefix(rememberIF.text, PREFIXPLUS, PREFIXZEROS));
        }
    }

    public void _MOREINFO(string id)
    {
        // Only the link ID info reacts; any other ID does nothing.
        if (id == "info")
        {
            SoundManager.instance.PlaySound(0);
            ShowSection(1, true);
        }
    }

    public void _IOSMANUAL(string id)
    {
        SoundManager.instance.PlaySound(0);
        // Opens the store's subscription management page outside the app.
        Application.OpenURL("https://buy.itunes.apple.com/WebObjects/MZFinance.woa/wa/manageSubscriptions");
    }

    public void _ALREADYREGISTERED()
    {
        ShowSection(0, true);
    }

    /// <summary>
    /// Closes the open section if there is one, otherwise hides the whole login content.
    /// </summary>
    public void _BACKPRESSED()
    {
        if (currentSection >= 0)
            ShowSection(currentSection, false);
        else
            Show(false);
    }

    //----------------------------------------------------------

    void ShowSection(int section, bool show, bool instant = false)
    {
        // Hiding goes back one level: closing from section 1 returns to 0, and any other close
        // returns to none. Example: open 0, then 1; back hides 1 and sets current to 0; back again
        // hides 0 and sets -1.
        if (show)
            currentSection = section;
        else
            currentSection = currentSection == 1 ? 0 : -1;
        ChangeBackButton();
        sections[section].SetBool("show", show);
        // With instant, the animator jumps straight to the Show or Hide state at normalized time 0
        // instead of waiting for a transition on the show bool.
        if (instant)
        {
            if (show)
                sections[section].Play("Show", 0, 0);
            else
                sections[section].Play("Hide", 0, 0);
        }
    }

    void ChangeBackButton()
    {
        imageBack.sprite = spritesBack[currentSection < 0 ? 0 : 1];
    }

    /// <summary>
    /// Only checks that both fields are non-empty; the credentials themselves are judged by the
    /// server response.
    /// </summary>
    bool CheckLoginFields(bool showMessage)
    {
        if (string.IsNullOrEmpty(loginIF.text) || string.IsNullOrEmpty(passwordIF.text))
        {
            if (showMessage)
                FeedbackManager.instance.FeedBack("Usuario o contraseña incorrectos");
            return false;
        }
        return true;
    }

    bool CheckRememberPwFields()
    {
        if (string.IsNullOrEmpty(rememberIF.text))
        {
            FeedbackManager.instance.FeedBack("Rellena el campo con su número de teléfono");
            return false;
        }
        return true;
    }

    /// <summary>
    /// Result of _CHECKPHONENUMBER; on a valid subscription the checked phone number is copied into
    /// the login field so the user can log in with it.
    /// </summary>
    void OnCheckSubscriptionButton(DVLogin.LoginResponse response)
    {
        evSystem.enabled = true;
        switch (response)
        {
            case DVLogin.LoginResponse.LoggedIn:
                FeedbackManager.instance.FeedBack("Dispone de un usuario valido", true);
                loginIF.text = phoneIF.text;
                break;
            case DVLogin.LoginResponse.NotSubscribed:
                FeedbackManager.instance.FeedBack("Usuario no registrado, vuelva a intentarlo");
                break;
            case DVLogin.LoginResponse.ConnectionError:
                FeedbackManager.instance.FeedBack("Comprueba tu conexión");
                break;
 
        }
    }

    void OnLoginButton(DVLogin.LoginResponse response)
    {
        evSystem.enabled = true;
        switch (response)
        {
            case DVLogin.LoginResponse.LoggedIn:
                // The user is stored with the prefix applied and the country set, which satisfies
                // CanLoginSilently on the next start.
                PlayerData.LoginUser = DVLogin.PrependPrefix(loginIF.text, PREFIXPLUS, PREFIXZEROS);
                PlayerData.LoginPassword = passwordIF.text;
                PlayerData.LoggedInBefore = true;
                PlayerData.LoggedInOnce = true;
                PlayerData.LoginCountry = "ES";
                FeedbackManager.instance.FeedBack("Bienvenido", true);

                Show(false);
                break;
            case DVLogin.LoginResponse.NotSubscribed:
                FeedbackManager.instance.FeedBack("Usuario no registrado");
                break;
            case DVLogin.LoginResponse.IncorrectCredentials:
                FeedbackManager.instance.FeedBack("Credenciales incorrectas");
                break;
            case DVLogin.LoginResponse.ConnectionError:
                FeedbackManager.instance.FeedBack("Comprueba tu conexión y vuelve a intentarlo");
                break;
 
        }
        // Runs for every response so a failed attempt can be retried.
        FieldsInteractable(true);
    }

    void OnRememberButton(DVLogin.RememberResponse response)
    {
        evSystem.enabled = true;
        switch (response)
        {
            case DVLogin.RememberResponse.Remembered:
                FeedbackManager.instance.FeedBack("Te hemos enviado la contraseña por SMS", true);
                break;
            case DVLogin.RememberResponse.IncorrectCredentials:
                FeedbackManager.instance.FeedBack("Credenciales incorrectas");
                break;
            case DVLogin.RememberResponse.ConnectionError:
                FeedbackManager.instance.FeedBack("No tienes conexión");
                break;
        }
        FieldsInteractable(true);
    }


    

    /// <summary>
    /// Replays the stored credentials through the same DVLogin call, with the outcome going to
    /// OnLoginSilently instead of OnLoginButton; the stored user, saved after PrependPrefix, is
    /// passed through it again.
    /// </summary>
    void LoginSilently()
    {
        FieldsInteractable(false);
        OnLoginAction = OnLoginSilently;
        login.Login(SERVICEID, DVLogin.PrependPrefix((PlayerData.LoginUser), PREFIXPLUS, PREFIXZEROS), PlayerData.LoginPassword);
       
    }

    /// <summary>
    /// Swaps the splash for the login content, then hides that again on success. Any failure clears
    /// LoggedInBefore so the next start will not retry silently, refills the form with the stored
    /// credentials and opens section 0 at once.
    /// </summary>
    void OnLoginSilently(DVLogin.LoginResponse response)
    {
        Show(true);
        ShowSplash(false);
        switch (response)
        {
            case DVLogin.LoginResponse.LoggedIn:
                Show(false);
                if(!comeFromVideo)
                    FeedbackManager.instance.FeedBack("Bienvenido", true);
                break;
            case DVLogin.LoginResponse.IncorrectCredentials:
            case DVLogin.LoginResponse.NotSubscribed:
            case DVLogin.LoginResponse.ConnectionError:
                PlayerData.LoggedInBefore = false;
                loginIF.text = PlayerData.LoginUser;
                passwordIF.text = PlayerData.LoginPassword;
                ShowSection(0, true, true);
                break;
        }
        FieldsInteractable(true);
    }

    public void Show(bool b)
    {
        content.gameObject.SetActive(b);
    }

    void ShowSplash(bool b)
    {
        splashScreen.SetActive(b);
    }

    void ShowMessage(string text)
    {
        FeedbackManager.instance.FeedBack(text);
    }

    //----------------------------------DVLOGINV2

    //variables
    DVLogin login;
    /// <summary>
    /// Each button sets its action just before its request so one shared DVLogin event reaches the
    /// right handler; it is not cleared afterwards, so a later event goes to the last handler set.
    /// </summary>
    System.Action<DVLogin.LoginResponse> OnLoginAction;
    System.Action<DVLogin.RememberResponse> OnRememberAction;
    System.Action<DVLogin.LoginResponse> OnCheckSubscriptionAction;
    bool loginHooked = false;

    //funciones 

    void InitializeLogin()
    {
        // Creates the client used by every request; Initialize calls this before the silent login
        // can use it.
        login = new DVLoginMcm();
    }

    void OnLogin(DVLogin.LoginResponse response)
    {
        if (OnLoginAction != null)
            OnLoginAction(response);
    }

    void OnRemember(DVLogin.RememberResponse response)
    {
        if (OnRememberAction != null)
            OnRememberAction(response);
    }

    void OnCheckSubscription(DVLogin.LoginResponse response)
    {
        if (OnCheckSubscriptionAction != null)
            OnCheckSubscriptionAction(response);
    }

    public void _CHECKPHONENUMBER()
    {
        // Only an empty field is rejected; the number is sent with the same prefix handling as
        // login.
        if (phoneIF.text != string.Empty)
        {
            evSystem.enabled = false;
            OnCheckSubscriptionAction = OnCheckSubscriptionButton;
            login.CheckSubscription(SERVICEID, DVLogin.PrependPrefix(phoneIF.text, PREFIXPLUS, PREFIXZEROS));
        }
        else
        {
            FeedbackManager.instance.FeedBack("Por favor introduzca su número de teléfono registrado");
        }
    }
    void FieldsInteractable(bool b)
    {
        // The chained assignment sets all four controls to b.
        rememberPwBut.interactable = passwordIF.interactable = loginIF.interactable = loginBut.interactable = b;
    }

    /// <summary>
    /// Static so it survives scene reloads; Start loads the VR device only while it is false.
    /// </summary>
    public static bool vrLoaded = false;

    // Use this for initialization
    void Awake()
    {
        // Runs unless this object is already the stored instance; it claims the singleton and
        // either hides the login content, when returning from video, or runs the full startup in
        // Initialize.
        if (_instance == null || _instance != this)
        {
            _instance = this;

            if (comeFromVideo)
            {
                Show(false);
            }
            else
            {
                Initialize();
            }
    }
}
}

/*
 * Walks the login form through the Steps helpers against the device's server. The tests cover a
 * phone sign-in that stores its credentials and signs in silently on restart, each refusal
 * message, the locked input while the server hangs, the forgotten-password and phone checks, a
 * silent sign-in that fails, and the back button across login sections. Messages are compared as
 * the user sees them, through Steps.Good and Steps.Bad.
 */
using UnityEngine;
using Xunit;

public class SignInTests
{
    const string L = Steps.Login;

    [Fact]
    public void AnActiveAccountSignsInByPhoneAndAgainSilentlyAtTheNextStart()
    {
        using (var device = new Device())
        {
            // The account must be active on the server, otherwise the form answers that the user
            // is not registered.
            device.SetAccount(Steps.User, "active");
            Host.Start();

            Steps.SignIn();

            Assert.Equal("Bienvenido", Steps.Good);
            Assert.False(Steps.LoginShown);
            Assert.Equal(Steps.User, PlayerData.LoginUser);
            Assert.Equal(Steps.Password, PlayerData.LoginPassword);
            Assert.Equal("ES", PlayerData.LoginCountry);

            // The second Host.Start signs in silently from the stored credentials and shows no
            // form.
            Host.Start();
            Assert.False(Steps.LoginShown);
            Assert.Equal("Bienvenido", Steps.Good);
        }
    }

    [Fact]
    public void TheLoginFormAnswersEachKindOfRefusal()
    {
        using (new Device())
        {
            Host.Start();
            // Each input gets its own message: empty fields, wrong credentials, and a valid number
            // with no account.
            Steps.SignIn("", "");
            Assert.Equal("Usuario o contraseña incorrectos", Steps.Bad);

            Steps.SignIn("0034600999999", "1");
            Assert.Equal("Credenciales incorrectas", Steps.Bad);

            Steps.SignIn();
            Assert.Equal("Usuario no registrado", Steps.Bad);
            Assert.True(Steps.LoginShown);
            // A refused sign-in leaves LoggedInBefore false.
            Assert.False(PlayerData.LoggedInBefore);
        }
    }

    [Fact]
    public void TheFieldsAreLockedWhileTheServerIsSilentThenTheConnectionMessageShows()
    {
        using (var device = new Device())
        {
            Host.Start();
            // HangServer leaves requests unanswered, and awaitReply false returns before any
            // reply.
            device.HangServer();
            Steps.SignIn(awaitReply: false);

            // While the request waits, the user field and the whole EventSystem are disabled.
            Assert.False(Host.Find(L + "/LoginSection/UserField").GetComponent<TMPro.TMP_InputField>().interactable);
            Assert.False(UnityEngine.EventSystems.EventSystem.current.enabled);

            // After 8.5 s the request has given up, the connection message shows and input is
            // enabled again.
            StandInPlayer.Run(8.5f);
            Assert.Equal("Comprueba tu conexión y vuelve a intentarlo", Steps.Bad);
            Assert.True(UnityEngine.EventSystems.EventSystem.current.enabled);
        }
    }

    [Fact]
    public void TheForgottenPasswordAndPhoneChecksAnswerAsTheServerSays()
    {
        using (var device = new Device())
        {
            Host.Start();
            Host.Tap(Steps.Gallery);
            // Checking with an empty phone field gives a prompt to enter the registered number.
            Host.Tap(L + "/Main/CheckPhoneButton");
            Assert.Equal("Por favor introduzca su número de teléfono registrado", Steps.Bad);
            Host.Type(L + "/Main/PhoneField", "600333444");
            Host.Tap(L + "/Main/CheckPhoneButton");
            Steps.AwaitReply();
            Assert.Equal("Usuario no registrado, vuelva a intentarlo", Steps.Bad);

            Host.Tap(L + "/Main/AlreadyRegisteredButton");
            Host.Tap(L + "/LoginSection/ForgotButton");
            Host.Tap(L + "/ForgotSection/SendButton");
            Assert.Equal("Rellena el campo con su número de teléfono", Steps.Bad);
            Host.Type(L + "/ForgotSection/PhoneField", "600111222");
            Host.Tap(L + "/ForgotSection/SendButton");
            Steps.AwaitReply();
            Assert.Equal("Te hemos enviado la contraseña por SMS", Steps.Good);
            Host.Type(L + "/ForgotSection/PhoneField", "600999999");
            Host.Tap(L + "/ForgotSection/SendButton");
            Steps.AwaitReply();
            Assert.Equal("Credenciales incorrectas", Steps.Bad);

            // With the server stopped, the reply is the no-connection message and input is enabled
            // again.
            device.StopServer();
            Host.Tap(L + "/ForgotSection/SendButton");
            Steps.AwaitReply();
            Assert.Equal("No tienes conexión", Steps.Bad);
            Assert.True(UnityEngine.EventSystems.EventSystem.current.enabled);
        }
    }

    [Fact]
    public void ASilentSignInThatFailsShowsTheFilledForm()
    {
        using (var device = new Device())
        {
            device.SetAccount(Steps.User, "active");
            Host.Start();
            Steps.SignIn();
            // The account turns inactive between starts, so the silent sign-in at the next start
            // is refused.
            device.SetAccount(Steps.User, "inactive");

            Host.Start();

            Assert.True(Steps.LoginShown);
            Assert.True(Host.Shown(Host.Find(L + "/LoginSection")));
            // The form opens on the login section with the stored user filled in, and
            // LoggedInBefore is cleared.
            Assert.Equal(Steps.User, Host.Find(L + "/LoginSection/UserField").GetComponent<TMPro.TMP_InputField>().text);
            Assert.False(PlayerData.LoggedInBefore);
        }
    }

    [Fact]
    public void TheLoginSectionsOpenAndTheBackButtonWalksBack()
    {
        using (new Device())
        {
            Host.Start();
            Host.Tap(Steps.Gallery);
            Host.Tap(L + "/Main/LegalText", "info");
            Assert.True(Host.Shown(Host.Find(L + "/InfoSection")));

            // BackButton steps back one section at a time, and from Main it closes the login.
            Host.Tap(L + "/BackButton");
            Assert.False(Host.Shown(Host.Find(L + "/InfoSection")));
            Host.Tap(L + "/Main/AlreadyRegisteredButton");
            Assert.True(Host.Shown(Host.Find(L + "/LoginSection")));
            // Inside a sub-section the back button shows the back sprite.
            Assert.Equal("back", Host.Find(L + "/BackButton").GetComponent<UnityEngine.UI.Image>().sprite.name);

            Host.Tap(L + "/BackButton");
            Assert.False(Host.Shown(Host.Find(L + "/LoginSection")));
            Host.Tap(L + "/BackButton");
            Assert.False(Steps.LoginShown);
        }
    }
}

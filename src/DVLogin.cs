/*
 * Base class for login providers that report outcomes through static callbacks rather than return
 * values. Subclasses implement Login and may override RememberPw and CheckSubscription. LoginDev
 * handles a built-in test account without any network call. PrependPrefix normalises a string so
 * it starts with a given prefix.
 */
using System;
using UnityEngine;

public abstract class DVLogin {

    /// <summary>
    /// Callbacks default to empty lambdas, so invoking them with no subscriber never throws a null
    /// reference.
    /// </summary>
    public static Action<LoginResponse> OnLogin = (response) => { };
    public static Action<RememberResponse> OnRememberPw = (response) => { };
    public static Action<LoginResponse> OnCheckSubscription = (response) => { };

    protected static readonly string TESTUSER = "dvtest";
    protected static readonly string TESTPASSWORD = "<TEST_PASSWORD>";

    protected BestHTTP.HTTPRequest loginRequest;
    protected BestHTTP.HTTPRequest passwordRequest;
    protected BestHTTP.HTTPRequest checkRequest;

    public enum LoginResponse {
        LoggedIn,
        IncorrectCredentials,
        NotSubscribed,
        ConnectionError
    }

    public enum RememberResponse {
        Remembered,
        IncorrectCredentials,
        ConnectionError
    }

    public abstract void Login(string serviceId, string user, string pw);

    /// <summary>
    /// Default does nothing, so providers that don't override it never raise OnRememberPw.
    /// </summary>
    public virtual void RememberPw(string serviceId, string user) {

    }

    public virtual void CheckSubscription(string serviceId, string user) {

    }

    /// <summary>
    /// Only the exact TESTUSER and TESTPASSWORD pair hides the terms button and reports LoggedIn;
    /// every other combination reports IncorrectCredentials.
    /// </summary>
    protected void LoginDev(string user, string pw) {
        if (user == TESTUSER) {
            if (pw == TESTPASSWORD) {
                var lm = LoginManager.Instance;
                lm.termsButton.SetActive(false);
                OnLogin(LoginResponse.LoggedIn);
            } else {
                OnLogin(LoginResponse.IncorrectCredentials);
            }
        } else {
            OnLogin(LoginResponse.IncorrectCredentials);
        }
    }

    /// <summary>
    /// Example: with prefixes "+34" and "0034", "0034612" becomes "+34612", "612" becomes "+34612",
    /// and "+34612" is returned unchanged. An empty prefixplus always matches, so s comes back as
    /// is.
    /// </summary>
    public static string PrependPrefix(string s, string prefixplus, string prefixZeros) {
        if (s.StartsWith(prefixplus)) {
            return s;
        }
        if (s.StartsWith(prefixZeros)) {
            return prefixplus + s.Substring(prefixZeros.Length);
        }
        return prefixplus + s;
    }    
}

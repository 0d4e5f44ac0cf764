/*
 * Talks to a remote account service over HTTP to log a phone-number user in, check that user's
 * subscription, and request a password reminder. Each public call fills the placeholders of a GET
 * URL template, attaches fixed basic-auth credentials and an eight-second timeout, and sends the
 * request. Its callback turns the status code and JSON body into a LoginResponse or
 * RememberResponse and raises the matching base-class event. Each kind of call keeps its own
 * request field, so a repeat call of the same kind is dropped while the earlier one is still
 * processing.
 */
using UnityEngine;
using System;
using BestHTTP;
using BestHTTP.Authentication;

public class DVLoginMcm : DVLogin
{
    /// <summary>
    /// The bracketed tokens in these templates are filled in with Replace; only the login template
    /// carries the password.
    /// </summary>
    private readonly string LOGINURL = "https://accounts.billing-service.example/public/mcm/api/account/[SERVICEID]?msisdn=[MSISDN]&password=[PASSWORD]";
    private readonly string CHECKURL = "https://accounts.billing-service.example/public/mcm/api/account/[SERVICEID]?msisdn=[MSISDN]";
    private readonly string REMEMBERPWURL = "https://accounts.billing-service.example/public/mcm/api/account-remind/[SERVICEID]?msisdn=[MSISDN]";

    public DVLoginMcm() { }

    /// <summary>
    /// True when the stored user, after its first three characters are dropped, equals TESTUSER; a
    /// name of three characters or fewer returns false before Substring is reached.
    /// </summary>
    public static bool IsTestUser()
    {
        return PlayerData.LoginUser != null && PlayerData.LoginUser.Length > 3 && PlayerData.LoginUser.Substring(3) == TESTUSER;
    }

    public override void Login(string serviceId, string user, string pw)
    {
        // The test account skips the network and goes through LoginDev with the first three
        // characters removed, which matches the comparison in IsTestUser.
        if (user.Substring(3) == TESTUSER)
        {
            LoginDev(user.Substring(3), pw);
            return;
        }

        // A login already in flight takes priority; the new call returns without raising OnLogin,
        // so callers get one answer, for the pending request.
        if (loginRequest != null && loginRequest.State == HTTPRequestStates.Processing)
        {
            return;
        }

        // The number and password are URL-escaped so characters such as & or + cannot break the
        // query string; a null password is sent as an empty value.
        string url = LOGINURL.Replace("[SERVICEID]", serviceId).Replace("[MSISDN]", WWW.EscapeURL(user)).Replace("[PASSWORD]", WWW.EscapeURL(pw ?? string.Empty));
        loginRequest = new HTTPRequest(new Uri(url), HTTPMethods.Get, (req, res) =>
        {
            // Only a finished request with status 200 is parsed; a timeout, an abort or any other
            // status is reported as ConnectionError.
            if (res != null && req.State == HTTPRequestStates.Finished && res.StatusCode == 200)
            {
                DVMcmLoginServerResponse[] response = JsonHelper.GetJsonArray<DVMcmLoginServerResponse>(res.DataAsText);
                OnLogin.Invoke(IsLoggedIn(response));
            }
            else
            {
                Debug.Log(req.State);
                OnLogin.Invoke(LoginResponse.ConnectionError);
            }
        });

        loginRequest.ConnectTimeout = TimeSpan.FromSeconds(8);
        loginRequest.Timeout = TimeSpan.FromSeconds(8);
        loginRequest.Credentials = new Credentials(AuthenticationTypes.Basic, "API_USER_PLACEHOLDER", "API_PASSWORD_PLACEHOLDER");

        loginRequest.DisableRetry = false;
        // Caching is off, so every attempt reaches the server and reflects the account's current
        // state.
        loginRequest.DisableCache = true;
        loginRequest.Send();
    }

    public override void RememberPw(string serviceId, string user)
    {
        if (passwordRequest != null && passwordRequest.State == HTTPRequestStates.Processing)
        {
            return;
        }

        string url = REMEMBERPWURL.Replace("[SERVICEID]", serviceId).Replace("[MSISDN]", WWW.EscapeURL(user));
        passwordRequest = new HTTPRequest(new Uri(url), HTTPMethods.Get, (req, res) =>
        {
            if (res != null && req.State == HTTPRequestStates.Finished)
            {
                // A 204 with no body means the reminder was sent; any other finished reply is read
                // as a JSON error object.
                if (res.StatusCode == 204)
                {
                    OnRememberPw.Invoke(RememberResponse.Remembered);
                }
                else
                {
                    DVMcmRememberServerResponse response = JsonUtility.FromJson<DVMcmRememberServerResponse>(res.DataAsText);
                    OnRememberPw.Invoke(Remembered(response));
                }
            }
            else
            {
                Debug.Log(req.State);
                OnRememberPw.Invoke(RememberResponse.ConnectionError);
            }

        });

        passwordRequest.ConnectTimeout = TimeSpan.FromSeconds(8);
        passwordRequest.Timeout = TimeSpan.FromSeconds(8);
        passwordRequest.Credentials = new Credentials(AuthenticationTypes.Basic, "API_USER_PLACEHOLDER", "API_PASSWORD_PLACEHOLDER");

        passwordRequest.DisableRetry = false;
        passwordRequest.DisableCache = true;
        passwordRequest.Send();
    }

    public override void CheckSubscription(string serviceId, string user)
    {
        if (checkRequest != null && checkRequest.State == HTTPRequestStates.Processing)
        {
            return;
        }

        string url = CHECKURL.Replace("[SERVICEID]", serviceId).Replace("[MSISDN]", WWW.EscapeURL(user));
        checkRequest = new HTTPRequest(new Uri(url), HTTPMethods.Get, (req, res) =>
        {
            if (res != null && req.State == HTTPRequestStates.Finished && res.StatusCode == 200)
            {
                DVMcmLoginServerResponse[] response = JsonHelper.GetJsonArray<DVMcmLoginServerResponse>(res.DataAsText);
                OnCheckSubscription.Invoke(IsSubscribed(response));
            }
            else
            {
                Debug.Log(req.State);
                OnCheckSubscription.Invoke(LoginResponse.ConnectionError);
            }

        });

        checkRequest.ConnectTimeout = TimeSpan.FromSeconds(8);
        checkRequest.Timeout = TimeSpan.FromSeconds(8);
        checkRequest.Credentials = new Credentials(AuthenticationTypes.Basic, "API_USER_PLACEHOLDER", "API_PASSWORD_PLACEHOLDER");

        checkRequest.DisableRetry = false;
        checkRequest.DisableCache = true;
        checkRequest.Send();
    }


    [Serializable]
    class DVMcmLoginServerResponse
    {
        public string id;
        public string password;
        public string msisdn;
        public string register_date;
        public object termination_date;
        public int credits;
        public string status;
        public string login;
        public int product_id;
    }

    [Serializable]
    class DVMcmRememberServerResponse
    {
        public string result_code;
        public string message;
    }

    /// <summary>
    /// Only the first array entry is read. A null or empty array means no account matched the
    /// number and password, so it maps to IncorrectCredentials; a match whose status is anything
    /// other than "active" maps to NotSubscribed.
    /// </summary>
    private LoginResponse IsLoggedIn(DVMcmLoginServerResponse[] res)
    {
        if (res == null || res.Length == 0)
        {
            return LoginResponse.IncorrectCredentials;
        }

        if (res[0].status == "active")
        {
            return LoginResponse.LoggedIn;
        }
        else
        {
            return LoginResponse.NotSubscribed;
        }
    }

    /// <summary>
    /// Uses the same mapping as IsLoggedIn, except that no match means NotSubscribed, because this
    /// check sends no password.
    /// </summary>
    private LoginResponse IsSubscribed(DVMcmLoginServerResponse[] res)
    {
        if (res == null || res.Length == 0)
        {
            return LoginResponse.NotSubscribed;
        }

        if (res[0].status == "active")
        {
            return LoginResponse.LoggedIn;
        }
        else
        {
            return LoginResponse.NotSubscribed;
        }
    }

    /// <summary>
    /// Only the exact pair of result_code "error" and message "User not found" means an unknown
    /// number; every other body, including null, is reported as ConnectionError.
    /// </summary>
    private RememberResponse Remembered(DVMcmRememberServerResponse res)
    {
        if (res == null)
        {
            return RememberResponse.ConnectionError;
        }
        else if (res.result_code == "error" && res.message == "User not found")
        {
            return RememberResponse.IncorrectCredentials;
        }
        else
        {
            return RememberResponse.ConnectionError;
        }
    }
}

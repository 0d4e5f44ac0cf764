/*
 * Logs a user in using a single identifier and no password. The user string is posted as the
 * msisdn field, together with the service id, to a BestHTTP endpoint. The JSON reply is mapped to
 * a LoginResponse and delivered through OnLogin. The test user is accepted directly, without
 * LoginDev's password check.
 */
using System;
using System.Security.Cryptography;
using UnityEngine;
using BestHTTP;
using BestHTTP.Authentication;


public class DVLoginDveNoPw : DVLogin {

    private readonly string LOGINURL = "https://user.auth-portal.example/login/msisdn";

    [Serializable]
    private class DVDveNoPwServerResponse {
        public int code;
        public int error;
        public Data data;
    }

    [Serializable]
    private class Data {
        public int user_id;
        public string userdve_ticket;
    }

    private bool IsLoggedIn(DVDveNoPwServerResponse res) {
        return res.code == 200 && res.data != null && res.data.user_id > 0;
    }

    /// <summary>
    /// The pw argument is never read.
    /// </summary>
    public override void Login(string serviceId, string user, string pw) {

        // Any password works for the test user here, and it hides the forgot button rather than
        // the terms button.
        if (user == TESTUSER) {
            var lm = LoginManager.Instance;
            lm.forgotBut.SetActive(false);
            OnLogin(LoginResponse.LoggedIn);
        } else {

            // A call made while a request is still processing is dropped silently, and no callback
            // fires.
            if (loginRequest != null && loginRequest.State == HTTPRequestStates.Processing) {
                return;
            }

            loginRequest = new HTTPRequest(new Uri(LOGINURL), HTTPMethods.Post, (req, res) => {
                // Unlike the password variant, failures here are not logged before ConnectionError
                // is reported.
                if (res != null && req.State == HTTPRequestStates.Finished && res.StatusCode == 200) {

                    var server = JsonUtility.FromJson<DVDveNoPwServerResponse>(res.DataAsText);
                    if (IsLoggedIn(server)) {
                        OnLogin(LoginResponse.LoggedIn);
                    } else {
                        OnLogin(LoginResponse.IncorrectCredentials);
                    }

                } else {
                    OnLogin(LoginResponse.ConnectionError);
                }
            });
            // Both the connect timeout and the overall request timeout are 8 seconds.
            loginRequest.ConnectTimeout = TimeSpan.FromMilliseconds(8000);
            loginRequest.Timeout = TimeSpan.FromMilliseconds(8000);
            loginRequest.Credentials = new Credentials("<SERVICE_USER>", "<SERVICE_PASSWORD>");

            loginRequest.AddField("msisdn", user);
            loginRequest.AddField("service_id", serviceId);

            loginRequest.DisableCache = true;
            loginRequest.DisableRetry = false;
            loginRequest.Send();
        }
    }

}

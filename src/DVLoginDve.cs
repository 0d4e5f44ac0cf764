/*
 * Logs a user in by posting the login name, a derived password hash and the service id to a
 * password endpoint through BestHTTP. The reply is parsed with JsonUtility and mapped to a
 * LoginResponse that is delivered via OnLogin. The test user skips the network and goes through
 * LoginDev. A call made while a previous request is still processing is ignored.
 */
using System;
using System.Security.Cryptography;
using System.Text;
using UnityEngine;
using BestHTTP;
using BestHTTP.Authentication;


public class DVLoginDve : DVLogin {

    private readonly string LOGINURL = "https://user.auth-portal.example/login/password";

    /// <summary>
    /// Mirrors the reply's JSON shape; field names must match the JSON keys for JsonUtility to fill
    /// them.
    /// </summary>
    [Serializable]
    private class DVDveServerResponse {
        public int code;
        public int error;
        public Data data;
    }

    [Serializable]
    private class Data {
        public int user_id;
        public string userdve_ticket;
    }

    private string Md5(string strToEncrypt) {
        return Encrypt(strToEncrypt, new MD5CryptoServiceProvider());
    }

    private string Sha1(string strToEncrypt) {
        return Encrypt(strToEncrypt, new SHA1CryptoServiceProvider());
    }

    /// <summary>
    /// Hashes the UTF-8 bytes and writes each byte as two lowercase hex digits, so 0x0a becomes
    /// "0a". MD5 yields 32 characters and SHA1 yields 40, so the final PadLeft(32) never adds
    /// anything for either.
    /// </summary>
    private string Encrypt(string strToEncrypt, HashAlgorithm algorithm) {
        var enc = new UTF8Encoding();
        var bytesToEncrypt = enc.GetBytes(strToEncrypt);
        var md5Bytes = algorithm.ComputeHash(bytesToEncrypt);
        var hash = string.Empty;
        for (var i = 0; i < md5Bytes.Length; i++) {
            hash += Convert.ToString(md5Bytes[i], 16).PadLeft(2, '0');
        }
        return hash.PadLeft(32, '0');
    }

    private string HashPassword(string pw) {
        const string key = "<PASSWORD_HASH_KEY>";
        // Sha1(key) is 40 hex characters, and characters 3 to 26 are taken from it. Their MD5 is
        // 32 hex characters, which the next line splits into 10 and 22 around the password before
        // a final SHA1 produces a 40-character result.
        var hash = Md5(Sha1(key).Substring(3, 24));
        var pass = Sha1(string.Concat(hash.Substring(0, 10), pw, hash.Substring(10, 22)));

        return pass;
    }

    private bool IsLoggedIn(DVDveServerResponse res) {
        // The body's own code must be 200 and user_id must be positive; an HTTP 200 alone is not
        // enough.
        return res.code == 200 && res.data != null && res.data.user_id > 0;
    }

    public override void Login(string serviceId, string user, string pw) {

        if (user == TESTUSER) {
            LoginDev(user, pw);
        } else {

            // A second call during processing returns without raising any callback.
            if (loginRequest != null && loginRequest.State == HTTPRequestStates.Processing) {
                return;
            }

            loginRequest = new HTTPRequest(new Uri(LOGINURL), HTTPMethods.Post, (req, res) => {
                // A null response, an unfinished state such as a timeout or abort, or a non-200
                // status all map to ConnectionError; only a finished 200 has its body parsed.
                if (res != null && req.State == HTTPRequestStates.Finished && res.StatusCode == 200) {

                    var server = JsonUtility.FromJson<DVDveServerResponse>(res.DataAsText);
                    if (IsLoggedIn(server)) {
                        OnLogin(LoginResponse.LoggedIn);
                    } else {
                        OnLogin(LoginResponse.IncorrectCredentials);
                    }

                } else {
                    Debug.Log(req.Exception);
                    OnLogin(LoginResponse.ConnectionError);
                }
            });
            loginRequest.ConnectTimeout = TimeSpan.FromMilliseconds(8000);
            loginRequest.Timeout = TimeSpan.FromMilliseconds(8000);
            // HTTP authentication for the service itself, separate from the user's own login
            // fields.
            loginRequest.Credentials = new Credentials("<SERVICE_USER>", "<SERVICE_PASSWORD>");

            loginRequest.AddField("login", user);
            // Only the HashPassword result is sent in the form, not the typed password.
            loginRequest.AddField("password_dve", HashPassword(pw));
            loginRequest.AddField("service_id", serviceId);

            loginRequest.DisableCache = true;
            loginRequest.DisableRetry = false;
            loginRequest.Send();
        }
    }

}

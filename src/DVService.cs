/*
 * Holds per-country service settings read from a configuration response and picks one of them by
 * country code. ServicesResponse maps a code to one of the fixed ServicesData fields, and
 * DVService turns its serialized loginMethod string into a LoginType.
 */
using System;

[Serializable]
public class DVService
{
    public string cgvUrl;
    public string countryCode;
    public string emailContact;
    public string GAId;
    public string serviceId;
    public string nameRelatedService;
    public string nameInTheApp;
    public string galaxyCmpId;
    public string galaxyCty;
    public string galaxyLng;
    public string forgotPasswordLink;
    [UnityEngine.SerializeField] private string loginMethod;
    public string accountCreationUrl;
    public string phoneContact;
    public string ShowCreateAccountLink;
    public string ShowForgotPasswordLink;

    public enum LoginType
    {
        mcm,
        login,
        MSISDN,
    }

    /// <summary>
    /// Any value other than the three exact, case-sensitive strings, including null, falls back to
    /// login.
    /// </summary>
    public LoginType loginType
    {
        get
        {
            switch (loginMethod)
            {
                case "login": return LoginType.login;
                case "MSISDN": return LoginType.MSISDN;
                case "mcm": return LoginType.mcm;
            }
            return LoginType.login;
        }
    }
}

[Serializable]
public class ServicesVersion
{
    public string version;
}

[Serializable]
public class ServicesData
{
    public DVService PL;
    public DVService BR;
    public DVService MX;
    public DVService FR;
    public DVService AR;
    public DVService ES;
    public ServicesVersion smartconfig_data;
}

[Serializable]
public class ServicesResponse
{
    public int code;
    public int error;
    public ServicesData data;

    /// <summary>
    /// Codes are matched case-sensitively, so an unknown code such as "DE" or a lowercase "pl" gets
    /// the FR service, while a missing data block gives null.
    /// </summary>
    public DVService GetCountryService(string country)
    {
        if (data != null)
        {
            switch (country)
            {
                case "PL": return data.PL;
                case "BR": return data.BR;
                case "MX": return data.MX;
                case "FR": return data.FR;
                case "AR": return data.AR;
                case "ES": return data.ES;
            }
            return data.FR;
        }
        return null;
    }
}

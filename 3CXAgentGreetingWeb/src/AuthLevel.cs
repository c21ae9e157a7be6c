/*
 * Works out the current session's access level from its login values and, when the core relay is
 * in use, from whether the login extension belongs to any group, caching that manager flag in
 * session state. It also reads the stored auth key to tell whether the license has expired.
 */
using _3CXAgentGreeting.Shared;
using _3CXAgentGreetingWeb;
using System;
using System.Linq;
using System.Threading.Tasks;
using System.Web;
using LanvoLix.Common;

/// <summary>
/// Summary description for AuthLevel
/// </summary>
public class AuthLevel
{
    public static int Manager = 2, User = 1, NotLoggedIn = 0;
    /// <summary>Whether the user of the current session is a manager.</summary>
    public static bool isAManager
    {
        // Only a stored boolean true counts, so a missing or non-boolean session value reads as
        // false.
        get { return HttpContext.Current.Session["isAManager"] is true; }
        set { HttpContext.Current.Session["isAManager"] = value; }
    }
    public static int Level()
    {
        int level = NotLoggedIn;

        try
        {
            if (HttpContext.Current.Session["LoginName"] == null || string.IsNullOrEmpty(HttpContext.Current.Session["LoginName"].ToString()))
                level = AuthLevel.NotLoggedIn;
            else
            {
                string LoginExt = HttpContext.Current.Session["LoginExt"].ToString().Trim();
                bool manager = false;
                if (MySettings.UseCoreRelay)
                {
                    // Any group at all makes the user a manager. Without the relay, manager stays
                    // false and the cached flag is left untouched.
                    manager = Task.Run(()=> { return Global.rsClient.GetMyGroups(LoginExt, true, 1); }).Result.Any();
                    isAManager = manager;
                }
                level = manager ? Manager : User;
            }
        }
        catch (Exception ex)
        {
            // A failure here, such as a missing session or login extension, is logged and leaves
            // level at NotLoggedIn.
            Global.AppLog.WriteError(ex, "");
        }

        return level;
    }

    public static bool isLicenseExpired()
    {
        bool valid = true;

        var licKey = MySettings.AuthKey;
        if (!string.IsNullOrWhiteSpace(licKey))
        {
            var LicManager = new FenriTia.Licensing.FenriTiaLicenseManager();
            var lic = LicManager.DecryptLicense(licKey);
            DateTime? dtLicExp = lic.LicExp.ParseCultureNeutralDateTimeFormat();
            // Returns false only when the key decrypts to an expiry still in the future. No key, a
            // past date or a null date all count as expired.
            if (DateTime.Now < dtLicExp)
                valid = false;
        }

        return valid;
    }
}

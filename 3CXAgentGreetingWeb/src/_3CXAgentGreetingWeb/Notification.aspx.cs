/*
 * Builds lists for the logged-in agent: the relay queues whose members include the session's
 * extension, and the greeting file names stored for that extension or marked default in
 * AgentAudio. Both methods read Session["LoginExt"], so they need a current HTTP context and a
 * completed login. Errors are logged, and whatever was gathered so far is returned.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Configuration;
using System.Web;
using System.Web.UI.WebControls;

using _3CXAgentGreeting.Shared;
using DevExpress.Web;
using FenriTia.Common.Extensions;
using FenriTia.Logging;

namespace _3CXAgentGreetingWeb
{
    public class Notification
    {

        public List<string> GetIVRExtensions()
        {
            var list = new List<string>();
            try
            {
                var myext = Convert.ToString(HttpContext.Current.Session["LoginExt"]);

                if (MySettings.UseCoreRelay)
                {
                    // The result is dynamic, so Members, Number and the comparison are bound at
                    // run time. A queue number is added once per matching member, so an extension
                    // listed twice in a queue appears twice.
                    dynamic CallFlowData = System.Threading.Tasks.Task.Run(async () => await Global.rsClient.GetQueues(3)).Result;

                    if (CallFlowData != null)
                    {
                        foreach (var cf in CallFlowData)
                        {
                            if (cf.Members.Count > 0)
                            {
                                foreach (var member in cf.Members)
                                {
                                    if (member.Number == myext)
                                    {
                                        list.Add(cf.Number);
                                    }
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Global.AppLog.WriteError(ex, "");
            }

            return list;
        }
        public List<string> GetFileNameList()
        {
            var list = new List<string>();
            try
            {
                // AND binds tighter than OR, so rows match when (Status is not null and Extension
                // equals the agent's) or (Extension is 'Default' and Status is 'Default').
                string sql = "SELECT FileName FROM AgentAudio WHERE [Status] IS Not NULL and [Extension] = @Extension or [Extension] = 'Default' and [Status] = @Status ";
                using (SqlConnection sqlconn = new SqlConnection(ConfigurationManager.ConnectionStrings
                    ["AgentGreetingConnectionString"].ConnectionString))
                {
                    using (SqlCommand sqlcmd = new SqlCommand(sql, sqlconn))
                    {
                        // A missing session value becomes an empty string.
                        sqlcmd.Parameters.Add("@Extension", System.Data.SqlDbType.NVarChar).Value = Convert.ToString(HttpContext.Current.Session["LoginExt"]);
                        sqlcmd.Parameters.Add("@Status", System.Data.SqlDbType.NVarChar).Value = "Default";
                        sqlconn.Open();

                        using (SqlDataReader reader = sqlcmd.ExecuteReader())
                        {
                            while (reader.Read())
                            {
                                list.Add(reader.GetValue(0).ToString());
                            }
                        }
                        // The "-Select-" placeholder goes first unless a row already has that
                        // name. It is added only after a successful read, so an error returns the
                        // list without it.
                        if (!list.Contains("-Select-"))
                            list.Insert(0,"-Select-");
                    }
                }
            }
            catch (Exception ex)
            {
                Global.AppLog.WriteError(ex, "");
            }

            return list;
        }
    }
}

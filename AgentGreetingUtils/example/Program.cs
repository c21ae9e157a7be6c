using System;
using System.Configuration;
using AgentGreetingUtils;

namespace AgentGreetingUtils.Example
{
    /// <summary>
    /// Makes the calls the call flow makes: name, done and delete take an extension, contact takes a
    /// caller's number. Errors go to ErrorLog-AgentGreeting.txt in the current folder.
    /// </summary>
    static class Program
    {
        static int Main(string[] args)
        {
            if (args.Length != 2)
            {
                Console.WriteLine("usage: AgentGreetingUtils.Example.exe name|done|delete <extension> | contact <caller number>");
                return 1;
            }
            string connectionString = ConfigurationManager.ConnectionStrings["AgentGreetingConnectionString"].ConnectionString;
            string workingDir = Environment.CurrentDirectory;
            switch (args[0])
            {
                case "name": Console.WriteLine(CFDUtils.GetFileName(connectionString, workingDir, args[1])); break;
                case "done": Console.WriteLine(CFDUtils.UpdateAudioStatus(connectionString, workingDir, args[1])); break;
                case "delete": CFDUtils.DeleteFileName(connectionString, workingDir, args[1]); break;
                case "contact": Console.WriteLine(CFDUtils.readPhoneNumbers(args[1])); break;
                default: return 1;
            }
            return 0;
        }
    }
}

// Stand-in for FenriTia.Common.FenriTiaApplicationBase (the maker's library): gives the program's
// logger, named after the running program.
using System;
using System.Reflection;
using FenriTia.Logging;

namespace FenriTia.Common
{
    public class FenriTiaApplicationBase
    {
        public FenriTiaApplicationBase()
        {
            Logger = new FenriTiaLogger(Assembly.GetEntryAssembly()?.GetName().Name ?? AppDomain.CurrentDomain.FriendlyName, true);
        }

        public FenriTiaLogger Logger { get; }
    }
}

using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading.Tasks;
using Microsoft.AspNetCore.SignalR.Client;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyModel;
using Newtonsoft.Json;
using RelayServices.Data;
using RelayServices.Data.DTO;
using RelayServices.Data.Models;
using RelayServices.Data.TcxClones;
using RelayServices.Shared;
using Serilog;
using Serilog.Core;
using Serilog.Events;
using LanvoLix.Common.Utils;

namespace RelayServices.Shared
{
	public class Client
	{
		private static IConfigurationRoot configuration;
		/// <summary>
		/// One HttpClient is shared by all instances; every method sends relative resources against
		/// its base address.
		/// </summary>
		public static HttpClient restClient = new HttpClient();
		public static Serilog.ILogger log;
		public string platform;

		/// <summary>
		/// Constructor for relay client;
		/// </summary>
		/// <param name="relayProtocol">https or http</param>
		/// <param name="relayDnsName">the Relay Service dns pointed to by the SSL cert, or the FQDN that RemoteAgent is hosted on</param>
		/// <param name="apiVersion">v1 or v2</param>
		public Client(string relayProtocol = null, string relayDnsName = null, int relayPort = 0, string apiVersion = null)
		{
			try
			{
				this.platform = RuntimeInformation.IsOSPlatform(OSPlatform.Windows) ? "WINDOWS" : "LINUX";

				var codeBase = Assembly.GetExecutingAssembly().CodeBase;
				UriBuilder uri = new UriBuilder(codeBase);
				codeBase = Path.GetDirectoryName(Uri.UnescapeDataString(uri.Path));

				string path = Path.Combine(codeBase, "appsettings.json").Replace("\\", "/");

				// The settings file is required: if it is missing, Build throws and the whole
				// constructor falls through to TextLog, leaving log unset. The settings and logger
				// of an earlier Client are disposed first, which closes their file watcher and sinks.
				(configuration as IDisposable)?.Dispose();
				configuration = new ConfigurationBuilder().SetBasePath(codeBase)
				  .AddJsonFile(path, optional: false, reloadOnChange: true)
				  .Build();

				//Serilog 
				string logPath = GetLogPath(codeBase, configuration);
				// GetLogPath and GetRollingInterval run before log is assigned below, which is why
				// they call log with ?.
				RollingInterval rollingInterval = GetRollingInterval();
				int retainedFileCountLimit = GetRetainedFileCountLimit();

				// The settings file configures the logger, and a file sink is added here in code.
				// The minimum level is Verbose. 1073741824 is the per-file size limit, which is
				// 1024 × 1024 × 1024 bytes, or 1 GiB. The positional arguments follow the
				// WriteTo.File overload order, so inserting or moving one shifts every later
				// meaning.
				Log.CloseAndFlush();
				Log.Logger = new LoggerConfiguration()
				  .ReadFrom.Configuration(configuration)
				  .WriteTo.File(logPath, LogEventLevel.Verbose, "{Timestamp:yyyy-MM-dd HH:mm:ss.fff zzz} [{Level:u3}] ({SourceContext}.{Method}) {Message}{NewLine}{Exception}", null, 1073741824, null, false, false, null, rollingInterval, false, retainedFileCountLimit)
				  .Enrich.FromLogContext()
				  .CreateLogger();

				// The static log is replaced on every construction and shared by all instances.
				log = Log.Logger.ForContext<Client>();

				// Either all four relay settings come from the caller or all four come from
				// configuration, never a mix. A blank relayDnsName selects configuration even if
				// the other arguments were passed.
				if (string.IsNullOrWhiteSpace(relayDnsName))
				{
					RelaySettings.RelayDnsName = configuration.GetSection("AppSettings:RelayServicesDnsName").Value;
					// int.Parse throws when the port setting is missing or not numeric, which
					// aborts the rest of construction.
					RelaySettings.RelayPort = int.Parse(configuration.GetSection("AppSettings:RelayServicesPort").Value);
					RelaySettings.RelayProtocol = configuration.GetSection("AppSettings:RelayServicesProtocol").Value;
					RelaySettings.ApiVersion = configuration.GetSection("AppSettings:ApiVersion").Value;
				}
				else
				{
					RelaySettings.RelayDnsName = relayDnsName;
					RelaySettings.RelayPort = relayPort;
					RelaySettings.RelayProtocol = relayProtocol;
					RelaySettings.ApiVersion = apiVersion;
				}

				// restClient is static, so its base address is set only by the first Client built
				// in the process. Later constructors update RelaySettings but not the address
				// actually used.
				if (restClient.BaseAddress == null)
				{
					// The form is {protocol}://{host}:{port}/{version}/. The trailing slash makes
					// each relative resource such as "TestConnection/" append after the version
					// segment instead of replacing it.
					restClient.BaseAddress = new Uri(string.Format("{0}://{1}:{2}/{3}/", RelaySettings.RelayProtocol, RelaySettings.RelayDnsName, RelaySettings.RelayPort, RelaySettings.ApiVersion));
					restClient.DefaultRequestHeaders.Accept.Clear();
					restClient.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));// ACCEPT header
				}
			}
			catch (Exception ex)
			{
				// This is the fallback for failures before Serilog is ready. It writes to a fixed
				// Windows folder and also echoes to the console.
				TextLog("ERR", ex.ToString());
			}
		}

		private void TextLog(string logType, string msg)
		{
			string rootPath = @"C:\Program Files\LanvoLix\";
			using (StreamWriter sw = File.AppendText(rootPath + @"ClientLog.txt"))
			{
				DateTime dtNow = DateTime.Now;
				sw.WriteLine(dtNow.ToShortDateString() + ":" + dtNow.ToShortTimeString() + "  " +
						 logType + "  " +
						 msg);
				Console.WriteLine(msg);
			}
		}

		/// <summary>
		/// Destructor for the client, it clears out the HttpClient static variable
		/// </summary>
		public void Dispose()
		{
			// restClient is static and shared by every Client instance in the process, so the
			// disposed one is replaced by a new one for the same relay.
			Uri baseAddress = restClient.BaseAddress;
			restClient.DefaultRequestHeaders.Accept.Clear();
			restClient.Dispose();
			restClient = new HttpClient { BaseAddress = baseAddress };
			restClient.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));
		}

		private static string GetLogPath(string rootPath, IConfigurationRoot configuration)
		{
			string path = string.Empty;
			try
			{
				// This reads index 1 of the Serilog:WriteTo array, so the settings file must list
				// the file sink second. A missing key gives a null value; Replace then throws, the
				// catch is taken, and the method returns null.
				path = configuration.GetSection("Serilog:WriteTo:1:Args:path").Value;
				path = path.Replace("\\", "/");
				rootPath = rootPath.Replace("\\", "/");

				bool cont = true;
				while (cont)
				{
					// Leading '/' and '.' characters are stripped repeatedly, so a configured
					// "../logs/app.txt" becomes "logs/app.txt" and is then placed under the
					// assembly folder. This keeps every log path relative to the install folder.
					if (path.StartsWith("/") || path.StartsWith(".")) path = path.Substring(1);
					else cont = false;
				}

				// An empty path is left empty rather than combined, so the root folder alone is
				// never returned as a log file path.
				if (!string.IsNullOrWhiteSpace(path)) path = Path.Combine(rootPath, path);
				path = path.Replace("\\", "/");
			}
			catch (Exception ex)
			{
				log?.Error("GetLogPath:" + ex.ToString());
			}
			return path;
		}

		private static RollingInterval GetRollingInterval()
		{
			RollingInterval interval = RollingInterval.Day;
			try
			{
				var rolling = configuration.GetSection("Serilog:WriteTo:1:Args:rollingInterval").Value;

				// A missing setting gives a null value, ToLower throws, and the catch keeps the
				// Day default. Unknown values also fall back to Day.
				switch (rolling.ToLower())
				{
					case "infinite":
						interval = RollingInterval.Infinite;
						break;

					case "year":
						interval = RollingInterval.Year;
						break;

					case "month":
						interval = RollingInterval.Month;
						break;

					case "day":
						interval = RollingInterval.Day;
						break;

					case "hour":
						interval = RollingInterval.Hour;
						break;

					case "minute":
						interval = RollingInterval.Minute;
						break;

					default:
						interval = RollingInterval.Day;
						break;
				}
			}
			catch (Exception ex)
			{
				log?.Error("GetRollingInterval:" + ex.ToString());
			}
			return interval;
		}

		private static int GetRetainedFileCountLimit()
		{
			// 31 is the file sink's own default, which rejects anything below 1.
			int limit = 31;
			try
			{
				var retainedFileCountLimit = configuration.GetSection("Serilog:WriteTo:1:Args:retainedFileCountLimit").Value;
				// A missing setting keeps the default; non-numeric text throws and also keeps it.
				if (retainedFileCountLimit != null) limit = Convert.ToInt32(retainedFileCountLimit);
			}
			catch (Exception ex)
			{
				log?.Error("GetRetainedFileCountLimit:" + ex.ToString());
			}
			return limit;
		}

		public async Task<bool> SetLinuxFolderPermissions(string folderPath, string permissions)
		{
			bool isSuccessful = false;
			try
			{
				string encodedFolderPath = EncodeBase64UTF8(folderPath);
				string encodedPermissions = EncodeBase64UTF8(permissions);

				string json = BuildJsonParameterList(new List<string>() { "folderPath", encodedFolderPath, "permissions", encodedPermissions });

				string resource = "SetLinuxFolderPermissions/" + json;
				var response = await restClient.GetAsync(resource);

				if (response.IsSuccessStatusCode)
				{
					string jsonResult = await response.Content.ReadAsStringAsync();
					isSuccessful = JsonConvert.DeserializeObject<bool>(jsonResult);
				}
			}
			catch (Exception ex)
			{
				log.Error("SetLinuxFolderPermissions:" + ex.ToString());
			}
			return isSuccessful;
		}

		public async Task<Parameter> GetParameterByName(string name)
		{
			// A failed request returns a new empty Parameter rather than null.
			Parameter param = new Data.TcxClones.Parameter();
			try
			{
				string resource = "GetParameterByName/" + name;
				var response = await restClient.GetAsync(resource);

				if (response.IsSuccessStatusCode)
				{
					string jsonResult = await response.Content.ReadAsStringAsync();
					param = JsonConvert.DeserializeObject<Parameter>(jsonResult);
				}
			}
			catch (Exception ex)
			{
				log.Error("GetParameterByName:" + ex.ToString());
			}
			return param;
		}

		/// <summary>
		/// Test the connection to the relay for validation testing
		/// </summary>
		/// <returns>A boolean indicating whether the connection was successful, or not</returns>
		public async Task<bool> TestConnection()
		{
			bool connected = false;
			try
			{
				var resource = "TestConnection/";
				var response = await restClient.GetAsync(resource);
				if (response.IsSuccessStatusCode)
				{
					var jsonResult = await response.Content.ReadAsStringAsync();
					connected = JsonConvert.DeserializeObject<bool>(jsonResult);
				}
				// The response is disposed only on the path that reaches this line; an exception
				// from the read skips it.
				response.Dispose();
			}
			catch (Exception ex)
			{
				log.Error("TestConnection:" + ex.ToString());
			}
			return connected;
		}

		/// <summary>
		/// Calls parameter endpoint on 3CX API to get simultaneous calls
		/// </summary>
		/// <returns>
		/// An integer that represents the simultaneous call count
		/// </returns>
		public async Task<int> Get3CXSimultaneousCalls()
		{
			string simultaneousCalls = null;
			try
			{
				var resource = "Get3CXSimultaneousCalls/";
				var response = await restClient.GetAsync(resource);
				if (response.IsSuccessStatusCode)
				{
					var jsonResult = await response.Content.ReadAsStringAsync();
					simultaneousCalls = JsonConvert.DeserializeObject<string>(jsonResult);
				}
			}
			catch (Exception ex)
			{
				log.Error("Get3CXSimultaneousCalls:" + ex.ToString());
			}
			// The conversion is outside the try, so a non-numeric result throws to the caller. A
			// failed request leaves null, which Convert.ToInt32 turns into 0.
			return Convert.ToInt32(simultaneousCalls);
		}

		/// <summary>
		/// Calls parameter endpoint on 3CX API to get 3CX PBX version
		/// </summary>
		/// <returns>
		/// A string that represents the 3CX PBX version
		/// </returns>
		public async Task<string> Get3CXVersion()
		{
			var version = string.Empty;
			try
			{
				var resource = "Get3CXVersion/";
				var response = await restClient.GetAsync(resource);
				if (response.IsSuccessStatusCode)
				{
					var jsonResult = await response.Content.ReadAsStringAsync();
					version = JsonConvert.DeserializeObject<string>(jsonResult);
				}
			}
			catch (Exception ex)
			{
				log.Error("Get3CXVersion:" + ex.ToString());
			}
			return version;
		}

		/// <summary>
		/// Calls parameter endpoint on 3CX API to get both 3CX PBX installed version and latest available version
		/// </summary>
		/// <returns>
		/// A string that represents the both 3CX PBX installed version and latest available version (e.g. 15.5.2327.4 (Latest Version = 15.5.2380))
		/// </returns>
		public async Task<string> Get3CXFullVersion()
		{
			var version = string.Empty;
			try
			{
				var resource = "Get3CXFullVersion/";
				var response = await restClient.GetAsync(resource);
				if (response.IsSuccessStatusCode)
				{
					var jsonResult = await response.Content.ReadAsStringAsync();
					version = JsonConvert.DeserializeObject<string>(jsonResult);
				}
			}
			catch (Exception ex)
			{
				log.Error("Get3CXFullVersion:" + ex.ToString());
			}
			return version;
		}

		public async Task<string> GetRelayVersion()
		{
			var version = string.Empty;
			try
			{
				var resource = "GetRelayVersion/";
				var response = await restClient.GetAsync(resource);
				if (response.IsSuccessStatusCode)
				{
					var jsonResult = await response.Content.ReadAsStringAsync();
					version = JsonConvert.DeserializeObject<string>(jsonResult);
				}
			}
			catch (Exception ex)
			{
				log.Error("GetRelayVersion:" + ex.ToString());
			}
			return version;
		}

		public async Task<TimeZoneInfo> GetServerTimeZoneInfo()
		{
			TimeZoneInfo timeZoneInfo = null;
			try
			{
				var resource = "GetServerTimeZoneInfo/";
				var response = await restClient.GetAsync(resource);
				if (response.IsSuccessStatusCode)
				{
					var jsonResult = await response.Content.ReadAsStringAsync();
					timeZoneInfo = JsonConvert.DeserializeObject<TimeZoneInfo>(jsonResult);
				}
			}
			catch (Exception ex)
			{
				log.Error("GetServerTimeZoneInfo:" + ex.ToString());
			}
			return timeZoneInfo;
		}

		public async Task<string> GetServerUtcOffset()
		{
			string offset = null;
			try
			{
				var resource = "GetServerUtcOffset/";
				var response = await restClient.GetAsync(resource);
				if (response.IsSuccessStatusCode)
				{
					var jsonResult = await response.Content.ReadAsStringAsync();
					offset = JsonConvert.DeserializeObject<string>(jsonResult);
				}
			}
			catch (Exception ex)
			{
				log.Error("GetServerUtcOffset:" + ex.ToString());
			}
			return offset;
		}

		public async Task<string> GetServerDatePattern()
		{
			string patternInfo = null;
			try
			{
				var resource = "GetServerDatePattern/";
				var response = await restClient.GetAsync(resource);
				if (response.IsSuccessStatusCode)
				{
					var jsonResult = await response.Content.ReadAsStringAsync();
					patternInfo = JsonConvert.DeserializeObject<string>(jsonResult);
				}
			}
			catch (Exception ex)
			{
				log.Error("GetServerDatePattern:" + ex.ToString());
			}
			return patternInfo;
		}

		/// <summary>
		/// Returns whether the 3CX server if Windows or Linux (appliance)
		/// </summary>
		/// <returns>A string that indicates the OS of the 3CX server</returns>
		public async Task<string> GetServerOperatingSystem()
		{
			string os = "Unknown";
			try
			{
				var resource = "GetServerOperatingSystem/";
				var response = await restClient.GetAsync(resource);
				if (response.IsSuccessStatusCode)
				{
					//with 3CX v16+, if we attempt DeserializeObject on a single word enum like WINDOWS, it breaks
					os = await response.Content.ReadAsStringAsync();
					os = os.ToString();
				}
			}
			catch (Exception ex)
			{
				log.Error("GetServerOperatingSystem:" + ex.ToString());
			}
			return os;
		}

		/// <summary>
		/// Calls tables endpoint on 3CX Call Flow Doing API and retrieves all table entries from cl_calls stored in database
		/// </summary>
		/// <param name="currentMaxId">The max id already retrieved from the database</param>
		/// <param name="limitGet">Total amount of rows to get at a time</param>
		/// <returns>
		/// A list of cl_calls items that have id values greater than currentMaxId
		/// </returns>
		public async Task<List<cl_calls>> Get_cl_calls(int currentMaxId = 0, int limitGet = 500)
		{
			var cl_calls = new List<Data.Models.cl_calls>();

			try
			{
				// This paging call returns up to limitGet rows with id above currentMaxId. A
				// caller pages by passing the largest id already received. A failed request gives
				// an empty list, but a body of "null" gives null.
				string resource = string.Format("tables/cl_calls/{0}/{1}", currentMaxId, limitGet);
				var response = await restClient.GetAsync(resource);
				if (response.IsSuccessStatusCode)
				{
					var jsonResult = await response.Content.ReadAsStringAsync();
					cl_calls = JsonConvert.DeserializeObject<List<cl_calls>>(jsonResult);
				}
			}
			catch (Exception ex)
			{
				log.Error("Get_cl_calls:" + ex.ToString());
			}
			return cl_calls;
		}

		/// <summary>
		/// Calls tables endpoint on 3CX Call Flow Doing API and retrieves all table entries from callhistory3 stored in database
		/// </summary>
		/// <param name="currentMaxId">The max id already retrieved from the database</param>
		/// <param name="limitGet">Total amount of rows to get at a time</param>
		/// <returns>
		/// A list of callhistory3 items that have id values greater than currentMaxId
		/// </returns>
		public async Task<List<callhistory3>> Get_callhistory3(int currentMaxId = 0, int limitGet = 500)
		{
			var callhistory3 = new List<Data.Models.callhistory3>();

			try
			{
				string resource = string.Format("tables/callhistory3/{0}/{1}", currentMaxId, limitGet);
				var response = await restClient.GetAsync(resource);
				if (response.IsSuccessStatusCode)
				{
					var jsonResult = await response.Content.ReadAsStringAsync();
					callhistory3 = JsonConvert.DeserializeObject<List<callhistory3>>(jsonResult);
				}
			}
			catch (Exception ex)
			{
				log.Error("Get_callhistory3:" + ex.ToString());
			}
			return callhistory3;
		}

		/// <summary>
		/// Calls tables endpoint on 3CX Call Flow Doing API and retrieves all table entries from calldetails stored in database
		/// </summary>
		/// <param name="currentMaxId">The max id already retrieved from the database</param>
		/// <param name="limitGet">Total amount of rows to get at a time</param>
		/// <returns>
		/// A list of calldetails items that have id values greater than currentMaxId
		/// </returns>
		public async Task<List<calldetails>> Get_calldetails(int currentMaxId = 0, int limitGet = 500)
		{
			var calldetails = new List<Data.Models.calldetails>();

			try
			{
				string resource = string.Format("tables/calldetails/{0}/{1}", currentMaxId, limitGet);
				var response = await restClient.GetAsync(resource);
				if (response.IsSuccessStatusCode)
				{
					var jsonResult = await response.Content.ReadAsStringAsync();
					calldetails = JsonConvert.DeserializeObject<List<calldetails>>(jsonResult);
				}
			}
			catch (Exception ex)
			{
				log.Error("Get_calldetails:" + ex.ToString());
			}
			return calldetails;
		}

		/// <summary>
		/// Calls tables endpoint on 3CX Call Flow Doing API and retrieves all table entries from callcent_ag_dropped_calls stored in database
		/// </summary>
		/// <param name="currentMaxId">The max id already retrieved from the database</param>
		/// <param name="limitGet">Total amount of rows to get at a time</param>
		/// <returns>
		/// A list of callcent_ag_dropped_calls items that have id values greater than currentMaxId
		/// </returns>
		public async Task<List<callcent_ag_dropped_calls>> Get_callcent_ag_dropped_calls(int currentMaxId = 0, int limitGet = 500)
		{
			var callcent_ag_dropped_calls = new List<Data.Models.callcent_ag_dropped_calls>();

			try
			{
				string resource = string.Format("tables/callcent_ag_dropped_calls/{0}/{1}", currentMaxId, limitGet);
				var response = await restClient.GetAsync(resource);
				if (response.IsSuccessStatusCode)
				{
					var jsonResult = await response.Content.ReadAsStringAsync();
					callcent_ag_dropped_calls = JsonConvert.DeserializeObject<List<callcent_ag_dropped_calls>>(jsonResult);
				}
			}
			catch (Exception ex)
			{
				log.Error("Get_callcent_ag_dropped_calls:" + ex.ToString());
			}
			return callcent_ag_dropped_calls;
		}

		/// <summary>
		/// Calls tables endpoint on 3CX Call Flow Doing API and retrieves all table entries from cl_participants stored in database
		/// </summary>
		/// <param name="currentMaxId">The max id already retrieved from the database</param>
		/// <param name="limitGet">Total amount of rows to get at a time</param>
		/// <returns>
		/// A list of cl_participants items that have id values greater than currentMaxId
		/// </returns>
		public async Task<List<cl_participants>> Get_cl_participants(int currentMaxId = 0, int limitGet = 500)
		{
			var cl_participants = new List<Data.Models.cl_participants>();

			try
			{
				string resource = string.Format("tables/cl_participants/{0}/{1}", currentMaxId, limitGet);
				var response = await restClient.GetAsync(resource);
				if (response.IsSuccessStatusCode)
				{
					var jsonResult = await response.Content.ReadAsStringAsync();
					cl_participants = JsonConvert.DeserializeObject<List<cl_participants>>(jsonResult);
				}
			}
			catch (Exception ex)
			{
				log.Error("Get_cl_participants:" + ex.ToString());
			}
			return cl_participants;
		}

		/// <summary>
		/// Calls tables endpoint on 3CX Call Flow Doing API and retrieves all table entries from callcent_queuecalls stored in database
		/// </summary>
		/// <param name="currentMaxId">The max id already retrieved from the database</param>
		/// <param name="limitGet">Total amount of rows to get at a time</param>
		/// <returns>
		/// A list of callcent_queuecalls items that have id values greater than currentMaxId
		/// </returns>
		public async Task<List<callcent_queuecalls>> Get_callcent_queuecalls(int currentMaxId = 0, int limitGet = 500)
		{
			var callcent_queuecalls = new List<Data.Models.callcent_queuecalls>();

			try
			{
				string resource = string.Format("tables/callcent_queuecalls/{0}/{1}", currentMaxId, limitGet);
				var response = await restClient.GetAsync(resource);
				if (response.IsSuccessStatusCode)
				{
					var jsonResult = await response.Content.ReadAsStringAsync();
					callcent_queuecalls = JsonConvert.DeserializeObject<List<callcent_queuecalls>>(jsonResult);
				}
			}
			catch (Exception ex)
			{
				log.Error("Get_callcent_queuecalls:" + ex.ToString());
			}
			return callcent_queuecalls;
		}

		/// <summary>
		/// Calls tables endpoint on 3CX Call Flow Doing API and retrieves all table entries from callcent_ag_queuestatus stored in database
		/// </summary>
		/// <param name="currentMaxId">The max id already retrieved from the database</param>
		/// <param name="limitGet">Total amount of rows to get at a time</param>
		/// <returns>
		/// A list of callcent_ag_queuestatus items that have id values greater than currentMaxId
		/// </returns>
		public async Task<List<callcent_ag_queuestatus>> Get_callcent_ag_queuestatus(int currentMaxId = 0, int limitGet = 500)
		{
			var callcent_ag_queuestatus = new List<Data.Models.callcent_ag_queuestatus>();

			try
			{
				string resource = string.Format("tables/callcent_ag_queuestatus/{0}/{1}", currentMaxId, limitGet);
				var response = await restClient.GetAsync(resource);
				if (response.IsSuccessStatusCode)
				{
					var jsonResult = await response.Content.ReadAsStringAsync();
					callcent_ag_queuestatus = JsonConvert.DeserializeObject<List<callcent_ag_queuestatus>>(jsonResult);
				}
			}
			catch (Exception ex)
			{
				log.Error("Get_callcent_ag_queuestatus:" + ex.ToString());
			}
			return callcent_ag_queuestatus;
		}

		/// <summary>
		/// Calls tables endpoint on 3CX Call Flow Doing API and retrieves all table entries from chat_history_mess stored in database
		/// </summary>
		/// <param name="currentMaxId">The max id already retrieved from the database</param>
		/// <param name="limitGet">Total amount of rows to get at a time</param>
		/// <returns>
		/// A list of chat_history_mess items that have id values greater than currentMaxId
		/// </returns>
		public async Task<List<chat_history_mess>> Get_chat_history_mess(int currentMaxId = 0, int limitGet = 500)
		{
			var chat_history_mess = new List<Data.Models.chat_history_mess>();

			try
			{
				string resource = string.Format("tables/chat_history_mess/{0}/{1}", currentMaxId, limitGet);
				var response = await restClient.GetAsync(resource);
				if (response.IsSuccessStatusCode)
				{
					var jsonResult = await response.Content.ReadAsStringAsync();
					chat_history_mess = JsonConvert.DeserializeObject<List<chat_history_mess>>(jsonResult);
				}
			}
			catch (Exception ex)
			{
				log.Error("Get_chat_history_mess:" + ex.ToString());
			}
			return chat_history_mess;
		}

		/// <summary>
		/// Calls tables endpoint on 3CX Call Flow Doing API and retrieves all table entries from chat_dest2chat_mess stored in database
		/// </summary>
		/// <param name="currentMaxId">The max id already retrieved from the database</param>
		/// <param name="limitGet">Total amount of rows to get at a time</param>
		/// <returns>
		/// A list of chat_dest2chat_mess items that have id values greater than currentMaxId
		/// </returns>
		public async Task<List<chat_dest2chat_mess>> Get_chat_dest2chat_mess(int currentMaxId = 0, int limitGet = 500)
		{
			var chat_dest2chat_mess = new List<Data.Models.chat_dest2chat_mess>();

			try
			{
				string resource = string.Format("tables/chat_dest2chat_mess/{0}/{1}", currentMaxId, limitGet);
				var response = await restClient.GetAsync(resource);
				if (response.IsSuccessStatusCode)
				{
					var jsonResult = await response.Content.ReadAsStringAsync();
					chat_dest2chat_mess = JsonConvert.DeserializeObject<List<chat_dest2chat_mess>>(jsonResult);
				}
			}
			catch (Exception ex)
			{
				log.Error("Get_chat_dest2chat_mess:" + ex.ToString());
			}
			return chat_dest2chat_mess;
		}

		/// <summary>
		/// Calls tables endpoint on 3CX Call Flow Doing API and retrieves all table entries from queue stored in database
		/// </summary>
		/// <param name="currentMaxId">The max id already retrieved from the database</param>
		/// <param name="limitGet">Total amount of rows to get at a time</param>
		/// <returns>
		/// A list of queue items that have id values greater than currentMaxId
		/// </returns>
		public async Task<List<queue>> Get_queue(int currentMaxId = 0, int limitGet = 500)
		{
			var queue = new List<Data.Models.queue>();

			try
			{
				string resource = string.Format("tables/queue/{0}/{1}", currentMaxId, limitGet);
				var response = await restClient.GetAsync(resource);
				if (response.IsSuccessStatusCode)
				{
					var jsonResult = await response.Content.ReadAsStringAsync();
					queue = JsonConvert.DeserializeObject<List<queue>>(jsonResult);
				}
			}
			catch (Exception ex)
			{
				log.Error("Get_queue:" + ex.ToString());
			}
			return queue;
		}

		/// <summary>
		/// Calls tables endpoint on 3CX Call Flow Doing API and retrieves all table entries from queue2dn stored in database
		/// </summary>
		/// <param name="currentMaxId">The max id already retrieved from the database</param>
		/// <param name="limitGet">Total amount of rows to get at a time</param>
		/// <returns>
		/// A list of queue2dn items that have id values greater than currentMaxId
		/// </returns>
		public async Task<List<queue2dn>> Get_queue2dn(int currentMaxId = 0, int limitGet = 500)
		{
			var queue2dn = new List<Data.Models.queue2dn>();

			try
			{
				string resource = string.Format("tables/queue2dn/{0}/{1}", currentMaxId, limitGet);
				var response = await restClient.GetAsync(resource);
				if (response.IsSuccessStatusCode)
				{
					var jsonResult = await response.Content.ReadAsStringAsync();
					queue2dn = JsonConvert.DeserializeObject<List<queue2dn>>(jsonResult);
				}
			}
			catch (Exception ex)
			{
				log.Error("Get_queue2dn:" + ex.ToString());
			}
			return queue2dn;
		}

		/// <summary>
		/// Calls tables endpoint on 3CX Call Flow Doing API and retrieves all table entries from extension stored in database
		/// </summary>
		/// <param name="currentMaxId">The max id already retrieved from the database</param>
		/// <param name="limitGet">Total amount of rows to get at a time</param>
		/// <returns>
		/// A list of extension items that have id values greater than currentMaxId
		/// </returns>
		public async Task<List<extension>> Get_extension(int currentMaxId = 0, int limitGet = 500)
		{
			var extension = new List<Data.Models.extension>();

			try
			{
				string resource = string.Format("tables/extension/{0}/{1}", currentMaxId, limitGet);
				var response = await restClient.GetAsync(resource);
				if (response.IsSuccessStatusCode)
				{
					var jsonResult = await response.Content.ReadAsStringAsync();
					extension = JsonConvert.DeserializeObject<List<extension>>(jsonResult);
				}
			}
			catch (Exception ex)
			{
				log.Error("Get_extension:" + ex.ToString());
			}
			return extension;
		}

		/// <summary>
		/// Calls tables endpoint on 3CX Call Flow Doing API and retrieves all table entries from users stored in database
		/// </summary>
		/// <param name="currentMaxId">The max id already retrieved from the database</param>
		/// <param name="limitGet">Total amount of rows to get at a time</param>
		/// <returns>
		/// A list of users items that have id values greater than currentMaxId
		/// </returns>
		public async Task<List<users>> Get_users(int currentMaxId = 0, int limitGet = 500)
		{
			var users = new List<Data.Models.users>();

			try
			{
				string resource = string.Format("tables/users/{0}/{1}", currentMaxId, limitGet);
				var response = await restClient.GetAsync(resource);
				if (response.IsSuccessStatusCode)
				{
					var jsonResult = await response.Content.ReadAsStringAsync();
					users = JsonConvert.DeserializeObject<List<users>>(jsonResult);
				}
			}
			catch (Exception ex)
			{
				log.Error("Get_users:" + ex.ToString());
			}
			return users;
		}

		/// <summary>
		/// Calls tables endpoint on 3CX Call Flow Doing API and retrieves all table entries from voicemail stored in database
		/// </summary>
		/// <param name="currentMaxId">The max id already retrieved from the database</param>
		/// <param name="limitGet">Total amount of rows to get at a time</param>
		/// <returns>
		/// A list of voicemail items that have id values greater than currentMaxId
		/// </returns>
		public async Task<List<voicemail>> Get_voicemail(int currentMaxId = 0, int limitGet = 500)
		{
			var voicemail = new List<Data.Models.voicemail>();

			try
			{
				string resource = string.Format("tables/voicemail/{0}/{1}", currentMaxId, limitGet);
				var response = await restClient.GetAsync(resource);
				if (response.IsSuccessStatusCode)
				{
					var jsonResult = await response.Content.ReadAsStringAsync();
					voicemail = JsonConvert.DeserializeObject<List<voicemail>>(jsonResult);
				}
			}
			catch (Exception ex)
			{
				log.Error("Get_voicemail:" + ex.ToString());
			}
			return voicemail;
		}

		/// <summary>
		/// Calls tables endpoint on 3CX Call Flow Doing API and retrieves all table entries from s_voicemail stored in database
		/// </summary>
		/// <param name="currentMaxId">The max id already retrieved from the database</param>
		/// <param name="limitGet">Total amount of rows to get at a time</param>
		/// <returns>
		/// A list of s_voicemail items that have id values greater than currentMaxId
		/// </returns>
		public async Task<List<s_voicemail>> Get_s_voicemail(int currentMaxId = 0, int limitGet = 500)
		{
			var voicemail = new List<Data.Models.s_voicemail>();

			try
			{
				string resource = string.Format("tables/s_voicemail/{0}/{1}", currentMaxId, limitGet);
				var response = await restClient.GetAsync(resource);
				if (response.IsSuccessStatusCode)
				{
					var jsonResult = await response.Content.ReadAsStringAsync();
					voicemail = JsonConvert.DeserializeObject<List<s_voicemail>>(jsonResult);
				}
			}
			catch (Exception ex)
			{
				log.Error("Get_s_voicemail:" + ex.ToString());
			}
			return voicemail;
		}

		/// <summary>
		/// Calls tables endpoint on 3CX Call Flow Doing API and retrieves all table entries from grp stored in database
		/// </summary>
		/// <param name="currentMaxId">The max id already retrieved from the database</param>
		/// <param name="limitGet">Total amount of rows to get at a time</param>
		/// <returns>
		/// A list of grp items that have id values greater than currentMaxId
		/// </returns>
		public async Task<List<grp>> Get_grp(int currentMaxId = 0, int limitGet = 500)
		{
			var grp = new List<Data.Models.grp>();

			try
			{
				string resource = string.Format("tables/grp/{0}/{1}", currentMaxId, limitGet);
				var response = await restClient.GetAsync(resource);
				if (response.IsSuccessStatusCode)
				{
					var jsonResult = await response.Content.ReadAsStringAsync();
					grp = JsonConvert.DeserializeObject<List<grp>>(jsonResult);
				}
			}
			catch (Exception ex)
			{
				log.Error("Get_grp:" + ex.ToString());
			}
			return grp;
		}

		/// <summary>
		/// Calls tables endpoint on 3CX Call Flow Doing API and retrieves all table entries from dngrp stored in database
		/// </summary>
		/// <param name="currentMaxId">The max id already retrieved from the database</param>
		/// <param name="limitGet">Total amount of rows to get at a time</param>
		/// <returns>
		/// A list of dngrp items that have id values greater than currentMaxId
		/// </returns>
		public async Task<List<dngrp>> Get_dngrp(int currentMaxId = 0, int limitGet = 500)
		{
			var dngrp = new List<Data.Models.dngrp>();

			try
			{
				string resource = string.Format("tables/dngrp/{0}/{1}", currentMaxId, limitGet);
				var response = await restClient.GetAsync(resource);
				if (response.IsSuccessStatusCode)
				{
					var jsonResult = await response.Content.ReadAsStringAsync();
					dngrp = JsonConvert.DeserializeObject<List<dngrp>>(jsonResult);
				}
			}
			catch (Exception ex)
			{
				log.Error("Get_dngrp:" + ex.ToString());
			}
			return dngrp;
		}

		/// <summary>
		/// Calls tables endpoint on 3CX Call Flow Doing API and retrieves all table entries from dn stored in database
		/// </summary>
		/// <param name="currentMaxId">The max id already retrieved from the database</param>
		/// <param name="limitGet">Total amount of rows to get at a time</param>
		/// <returns>
		/// A list of dn items that have id values greater than currentMaxId
		/// </returns>
		public async Task<List<dn>> Get_dn(int currentMaxId = 0, int limitGet = 500)
		{
			var dn = new List<Data.Models.dn>();

			try
			{
				string resource = string.Format("tables/dn/{0}/{1}", currentMaxId, limitGet);
				var response = await restClient.GetAsync(resource);
				if (response.IsSuccessStatusCode)
				{
					var jsonResult = await response.Content.ReadAsStringAsync();
					dn = JsonConvert.DeserializeObject<List<dn>>(jsonResult);
				}
			}
			catch (Exception ex)
			{
				log.Error("Get_dn:" + ex.ToString());
			}
			return dn;
		}

		/// <summary>
		/// Calls tables endpoint on 3CX Call Flow Doing API and retrieves all table entries from cl_party_info stored in database
		/// </summary>
		/// <param name="currentMaxId">The max id already retrieved from the database</param>
		/// <param name="limitGet">Total amount of rows to get at a time</param>
		/// <returns>
		/// A list of cl_party_info items that have id values greater than currentMaxId
		/// </returns>
		public async Task<List<cl_party_info>> Get_cl_party_info(int currentMaxId = 0, int limitGet = 500)
		{
			var cl_party_info = new List<Data.Models.cl_party_info>();

			try
			{
				string resource = string.Format("tables/cl_party_info/{0}/{1}", currentMaxId, limitGet);
				var response = await restClient.GetAsync(resource);
				if (response.IsSuccessStatusCode)
				{
					var jsonResult = await response.Content.ReadAsStringAsync();
					cl_party_info = JsonConvert.DeserializeObject<List<cl_party_info>>(jsonResult);
				}
			}
			catch (Exception ex)
			{
				log.Error("Get_cl_party_info:" + ex.ToString());
			}
			return cl_party_info;
		}

		/// <summary>
		/// Calls tables endpoint on 3CX Call Flow Doing API and retrieves all table entries from cl_segments stored in database
		/// </summary>
		/// <param name="currentMaxId">The max id already retrieved from the database</param>
		/// <param name="limitGet">Total amount of rows to get at a time</param>
		/// <returns>
		/// A list of cl_segments items that have id values greater than currentMaxId
		/// </returns>
		public async Task<List<cl_segments>> Get_cl_segments(int currentMaxId = 0, int limitGet = 500)
		{
			var cl_segments = new List<Data.Models.cl_segments>();

			try
			{
				string resource = string.Format("tables/cl_segments/{0}/{1}", currentMaxId, limitGet);
				var response = await restClient.GetAsync(resource);
				if (response.IsSuccessStatusCode)
				{
					var jsonResult = await response.Content.ReadAsStringAsync();
					cl_segments = JsonConvert.DeserializeObject<List<cl_segments>>(jsonResult);
				}
			}
			catch (Exception ex)
			{
				log.Error("Get_cl_segments:" + ex.ToString());
			}
			return cl_segments;
		}

		/// <summary>
		/// Calls tables endpoint on 3CX Call Flow Doing API and retrieves all table entries from myphone_callhistory_v14 stored in database
		/// </summary>
		/// <param name="currentMaxId">The max id already retrieved from the database</param>
		/// <param name="limitGet">Total amount of rows to get at a time</param>
		/// <returns>
		/// A list of myphone_callhistory_v14 items that have id values greater than currentMaxId
		/// </returns>
		public async Task<List<myphone_callhistory_v14>> Get_myphone_callhistory_v14(int currentMaxId = 0, int limitGet = 500)
		{
			var myphone_callhistory_v14 = new List<Data.Models.myphone_callhistory_v14>();

			try
			{
				string resource = string.Format("tables/myphone_callhistory_v14/{0}/{1}", currentMaxId, limitGet);
				var response = await restClient.GetAsync(resource);
				if (response.IsSuccessStatusCode)
				{
					var jsonResult = await response.Content.ReadAsStringAsync();
					myphone_callhistory_v14 = JsonConvert.DeserializeObject<List<myphone_callhistory_v14>>(jsonResult);
				}
			}
			catch (Exception ex)
			{
				log.Error("Get_myphone_callhistory_v14:" + ex.ToString());
			}
			return myphone_callhistory_v14;
		}

		/// <summary>
		/// Calls tables endpoint on 3CX Call Flow Doing API and retrieves all table entries from chat_message stored in database
		/// </summary>
		/// <param name="currentMaxId">The max id already retrieved from the database</param>
		/// <param name="limitGet">Total amount of rows to get at a time</param>
		/// <returns>
		/// A list of chat_message items that have id values greater than currentMaxId
		/// </returns>
		public async Task<List<chat_message>> Get_chat_message(int currentMaxId = 0, int limitGet = 500)
		{
			var chat_message = new List<Data.Models.chat_message>();

			try
			{
				string resource = string.Format("tables/chat_message/{0}/{1}", currentMaxId, limitGet);
				var response = await restClient.GetAsync(resource);
				if (response.IsSuccessStatusCode)
				{
					var jsonResult = await response.Content.ReadAsStringAsync();
					chat_message = JsonConvert.DeserializeObject<List<chat_message>>(jsonResult);
				}
			}
			catch (Exception ex)
			{
				log.Error("Get_chat_message:" + ex.ToString());
			}
			return chat_message;
		}

		/// <summary>
		/// Calls tables endpoint on 3CX Call Flow Doing API and retrieves all table entries from chat_participant stored in database
		/// </summary>
		/// <param name="currentMaxId">The max id already retrieved from the database</param>
		/// <param name="limitGet">Total amount of rows to get at a time</param>
		/// <returns>
		/// A list of chat_participant items that have id values greater than currentMaxId
		/// </returns>
		public async Task<List<chat_participant>> Get_chat_participant(int currentMaxId = 0, int limitGet = 500)
		{
			var chat_participant = new List<Data.Models.chat_participant>();

			try
			{
				string resource = string.Format("tables/chat_participant/{0}/{1}", currentMaxId, limitGet);
				var response = await restClient.GetAsync(resource);
				if (response.IsSuccessStatusCode)
				{
					var jsonResult = await response.Content.ReadAsStringAsync();
					chat_participant = JsonConvert.DeserializeObject<List<chat_participant>>(jsonResult);
				}
			}
			catch (Exception ex)
			{
				log.Error("Get_chat_participant:" + ex.ToString());
			}
			return chat_participant;
		}

		/// <summary>
		/// Calls endpoint on 3CX API 'Connect Reports API' to get a list of billing codes with related information
		/// </summary>
		/// <returns>
		/// A list of BillingCodeInfo objects
		/// </returns>
		public async Task<List<BillingCodeInfo>> GetBillingCodes(string prefix)
		{
			var billingCodes = new List<BillingCodeInfo>();

			try
			{
				string resource = "BillingCodes/" + prefix;
				var response = await restClient.GetAsync(resource);
				if (response.IsSuccessStatusCode)
				{
					var jsonResult = await response.Content.ReadAsStringAsync();
					billingCodes = JsonConvert.DeserializeObject<List<BillingCodeInfo>>(jsonResult);
				}
			}
			catch (Exception ex)
			{
				log.Error("GetBillingCodes:" + ex.ToString());
			}
			return billingCodes;
		}

		/// <summary>
		/// Checks whether a given file folder exists, with the option to create it if not
		/// </summary>
		/// <param name="createIfNotExists">If set to true, will create folder structure if not existing</param>
		/// <returns>true if directory was created/exists otherwise false</returns>
		public async Task<bool> DirectoryExists(string directoryPath, bool createIfNotExists)
		{
			bool result = false;
			try
			{
				// The path is encoded, but the boolean is sent as "True" or "False" text inside
				// the parameter list.
				directoryPath = EncodeBase64UTF8(directoryPath);
				string json = BuildJsonParameterList(new List<string>() { "directoryPath", directoryPath, "createIfNotExists", createIfNotExists.ToString() });

				string resource = "DirectoryExists/" + json;
				var response = await restClient.GetAsync(resource);
				if (response.IsSuccessStatusCode)
				{
					string jsonResult = await response.Content.ReadAsStringAsync();
					result = JsonConvert.DeserializeObject<bool>(jsonResult);
				}
			}
			catch (Exception ex)
			{
				log.Error("DirectoryExists:" + ex.ToString());
			}
			return result;
		}

		/// <summary>
		/// Creates a new directory
		/// </summary>
		/// <returns>true if new directory was created otherwise false</returns>
		public async Task<bool> DirectoryCreate(string directoryPath)
		{
			bool result = false;
			try
			{
				directoryPath = EncodeBase64UTF8(directoryPath);
				string json = BuildJsonParameterList(new List<string>() { "directoryPath", directoryPath });

				string resource = "Directory/" + json;
				// The same parameter text is sent both in the path and as the POST body.
				var response = await restClient.PostAsync(resource, new StringContent(json));
				if (response.IsSuccessStatusCode)
				{
					string jsonResult = await response.Content.ReadAsStringAsync();
					result = JsonConvert.DeserializeObject<bool>(jsonResult);
				}
			}
			catch (Exception ex)
			{
				log.Error("DirectoryCreate:" + ex.ToString());
			}
			return result;
		}

		/// <summary>
		/// Returns whether a given file exists or not
		/// </summary>
		/// <returns>true if File exists, otherwise false</returns>
		public async Task<bool> FileExists(string filePath)
		{
			bool result = false;
			try
			{
				string encodedString = EncodeBase64UTF8(filePath);
				string json = BuildJsonParameterList(new List<string>() { "filePath", encodedString });

				string resource = "FileExists/" + json;
				var response = await restClient.GetAsync(resource);
				if (response.IsSuccessStatusCode)
				{
					string jsonResult = await response.Content.ReadAsStringAsync();
					result = JsonConvert.DeserializeObject<bool>(jsonResult);
				}
			}
			catch (Exception ex)
			{
				log.Error("FileExists:" + ex.ToString());
			}
			return result;
		}

		/// <summary>
		/// Moves a given file from one location to another
		/// </summary>
		/// <returns>true if source file moved successfully to destination path</returns>
		public async Task<bool> FileMove(string oldFullPath, string newFullPath)
		{
			bool result = false;
			try
			{
				string encodedOldFullPath = EncodeBase64UTF8(oldFullPath);
				string encodedNewFullPath = EncodeBase64UTF8(newFullPath);

				string json = BuildJsonParameterList(new List<string>() { "oldFullPath", encodedOldFullPath, "newFullPath", encodedNewFullPath });

				string resource = "FileMove/" + json;
				var response = await restClient.GetAsync(resource);
				if (response.IsSuccessStatusCode)
				{
					string jsonResult = await response.Content.ReadAsStringAsync();
					result = JsonConvert.DeserializeObject<bool>(jsonResult);
				}
			}
			catch (Exception ex)
			{
				log.Error("FileMove:" + ex.ToString());
			}
			return result;
		}

		/// <summary>
		/// Copies an original file to one or more specified destination paths
		/// </summary>
		/// <returns>true if file copied to each destination file successfully</returns>
		public async Task<bool> FileCopy(string sourceFilePath, string[] destinationPathList)
		{
			bool result = false;
			try
			{
				sourceFilePath = EncodeBase64UTF8(sourceFilePath);
				// The destination list is sent as a JSON array that is then Base64-encoded,
				// forming one path segment after the encoded source path.
				string destinationPathsList = JsonConvert.SerializeObject(destinationPathList);
				destinationPathsList = EncodeBase64UTF8(destinationPathsList);

				string resource = "FileCopy/" + sourceFilePath + "/" + destinationPathsList;
				var response = await restClient.GetAsync(resource);
				if (response.IsSuccessStatusCode)
				{
					string jsonResult = await response.Content.ReadAsStringAsync();
					result = JsonConvert.DeserializeObject<bool>(jsonResult);
				}
			}
			catch (Exception ex)
			{
				log.Error("FileCopy:" + ex.ToString());
			}
			return result;
		}

		/// <summary>
		/// Uploads a native file to the relay service, so that it can be copied to the 3CX host
		/// </summary>
		/// <param name="sourcePath">The full source and filename from local machine</param>
		/// <param name="destinationPath">The destination path, which can include a destination filename, under the 3CX host folder.</param>
		/// <param name="createPath">Create new folder path, if textbox value does not exist</param>
		/// <param name="overwriteFile">Overwrite the destination file if it exists</param>
		/// <returns>Success or Failure upon completion</returns>
		public async Task<bool> UploadFile(string sourcePath, string destinationPath, bool createPath, bool overwriteFile)
		{
			bool status = false;
			try
			{
				if (File.Exists(sourcePath))
				{
					var multipart = new MultipartFormDataContent();

					multipart.Headers.ContentType.MediaType = "multipart/form-data";
					multipart.Add(new StringContent(destinationPath), "destinationPath");
					multipart.Add(new StringContent(createPath.ToString()), "createPath");
					multipart.Add(new StringContent(overwriteFile.ToString()), "overwriteFile");
					// The whole local file is read into memory before the upload starts.
					multipart.Add(new ByteArrayContent(File.ReadAllBytes(sourcePath)), "files", Path.GetFileName(sourcePath));

					var resource = "UploadFile";

					var response = await restClient.PostAsync(resource, multipart);
					if (response.IsSuccessStatusCode)
					{
						string jsonResult = await response.Content.ReadAsStringAsync();
						// Any response body containing the text "true" counts as success; the body
						// is not deserialized.
						if (jsonResult.Contains("true")) status = true;
					}
				}
			}
			catch (Exception ex)
			{
				log.Error("UploadFile:" + ex.ToString());
			}
			return status;
		}

		/// <summary>
		/// Download file from path that the API has access to, to the destination
		/// </summary>
		/// <param name="sourcePath">The source path, whether local or network.  API would need local permissions to access this path</param>
		/// <param name="destinationPath">The destination path, which would be the path you want to download the file to.  Optionally, can include destination filename</param>
		/// <param name="contentType">The content type for the http request.  Null should work in most situations</param>
		/// <returns>boolean value indicating whether the download was sucessful or not</returns>
		public async Task<bool> FileDownload(string sourcePath, string destinationPath, string contentType)
		{
			bool isDownloaded = false;
			try
			{
				// A destination with no file extension is treated as a folder, and the source file
				// name is appended. For example, "C:/dl" with source "x/a.wav" becomes
				// "C:/dl/a.wav". A folder name containing a dot is treated as a file name.
				string filename = Path.GetExtension(destinationPath);
				if (string.IsNullOrWhiteSpace(filename))
					destinationPath = Path.Combine(destinationPath, Path.GetFileName(sourcePath));

				string encodedSourcePath = EncodeBase64UTF8(sourcePath);
				string encodedContentType = EncodeBase64UTF8(contentType);

				string json = BuildJsonParameterList(new List<string>() { "sourcePath", encodedSourcePath, "contentType", encodedContentType });

				string resource = "FileDownload/" + json;
				// ResponseHeadersRead lets the body be streamed to disk instead of buffered in
				// memory first.
				using (var response = await restClient.GetAsync(resource, HttpCompletionOption.ResponseHeadersRead))
				{
					if (response.IsSuccessStatusCode)
					{
						string destinationFolder = Path.GetDirectoryName(destinationPath);
						if (!Directory.Exists(destinationFolder))
							Directory.CreateDirectory(Path.GetDirectoryName(destinationPath));

						using (Stream streamToReadFrom = await response.Content.ReadAsStreamAsync())
						{
							string fileToWriteTo = destinationPath;
							// FileMode.Create overwrites an existing file at the destination.
							using (Stream streamToWriteTo = File.Open(fileToWriteTo, FileMode.Create))
							{
								await streamToReadFrom.CopyToAsync(streamToWriteTo);
							}
						}
						// Success is set only after the copy completes. A failure during the copy
						// leaves false, but the partly written file stays on disk.
						isDownloaded = true;
					}
				}
			}
			catch (Exception ex)
			{
				log.Error("FileDownload:" + ex.ToString());
			}
			return isDownloaded;
		}

		/// <summary>
		/// Get file list using internal method 'GetFilesBase' method from APIHelper.js
		/// </summary>
		/// <returns>a list of file names in a given directory</returns>
		public async Task<List<string>> FileList(string rootPath, string searchPattern = "", bool searchSubdirectories = false, string searchDateFilter = "", string dateFilterOperator = "")
		{
			List<string> fileList = new List<string>();
			try
			{
				string encodedRootPath = EncodeBase64UTF8(rootPath);
				string json = BuildJsonParameterList(new List<string>() {"rootPath", encodedRootPath,
																		"searchPattern", searchPattern,
																		"searchSubdirectories", searchSubdirectories.ToString(),
																		"searchDateFilter", searchDateFilter,
																		"dateFilterOperator", dateFilterOperator
				});

				string resource = "FileList/" + json;
				var response = await restClient.GetAsync(resource);
				if (response.IsSuccessStatusCode)
				{
					string jsonResult = await response.Content.ReadAsStringAsync();
					string commaSeparatedList = JsonConvert.DeserializeObject<string>(jsonResult);
					// The endpoint returns a JSON string whose content is itself array text, for
					// example "[\"a\",\"b\"]". Dropping the first and last characters removes the
					// brackets. Trimming quotes and splitting on "," with quotes gives { "a", "b"
					// }. A string shorter than 2 characters makes Substring throw, and the method
					// then returns an empty list.
					commaSeparatedList = commaSeparatedList.Substring(1, commaSeparatedList.Length - 2);
					var tempList = commaSeparatedList.Trim('"').Split(new[] { "\",\"" }, StringSplitOptions.None).ToList();
					// For "[]", the split yields one empty entry, which is removed here so an
					// empty folder gives an empty list.
					if (tempList.Count == 1 && string.IsNullOrEmpty(tempList[0]))
						tempList.RemoveAt(0);

					// Each call makes a second request to find the server OS, because the returned
					// path text depends on it.
					string os = await GetServerOperatingSystem();
					// On Windows hosts, paths arrive with doubled backslashes, for example
					// C:\\x\\a.wav, and are collapsed to single ones. The comparison is exact, so
					// "WINDOWS" must come back with no quotes or whitespace.
					if (os == "WINDOWS")
					{
						foreach (var fullPath in tempList)
							fileList.Add(fullPath.Replace("\\\\", "\\"));
					}
					else
						fileList = tempList;
				}
			}
			catch (Exception ex)
			{
				log.Error("FileList:" + ex.ToString());
			}
			return fileList;
		}

		/// <summary>
		/// Calls FileWavDuration endpoint on 3CX Call Flow Doing API and retrieves the calculated length of a given (.wav) file
		/// </summary>
		/// <param name="filePath">The full path plust filename of the file</param>
		/// <returns>
		/// If the WAV file exists, reads the header information and calculates the actual filesize, which it then returns
		/// </returns>
		public async Task<string> FileWavDuration(string filePath)
		{
			var duration = "0";
			try
			{
				string encodedString = EncodeBase64UTF8(filePath);
				string json = BuildJsonParameterList(new List<string>() { "filePath", encodedString });

				string resource = "FileWavDuration/" + json;
				var response = await restClient.GetAsync(resource);
				if (response.IsSuccessStatusCode)
				{
					var jsonResult = await response.Content.ReadAsStringAsync();
					duration = JsonConvert.DeserializeObject<string>(jsonResult);
				}
			}
			catch (Exception ex)
			{
				log.Error("FileWavDuration:" + ex.ToString());
			}
			return duration;
		}

		/// <summary>
		/// Gets information about a given file.
		/// </summary>
		/// <param name="filePath">the full path plus filename of a given file</param>
		/// <returns>A string with the file information.</returns>
		public async Task<string> GetFileInfo(string filePath)
		{
			string result = string.Empty;
			try
			{
				string encodedString = EncodeBase64UTF8(filePath);
				string json = BuildJsonParameterList(new List<string>() { "filePath", encodedString });

				string resource = "GetFileInfo/" + json;
				var response = await restClient.GetAsync(resource);
				if (response.IsSuccessStatusCode)
				{
					var jsonResult = await response.Content.ReadAsStringAsync();
					result = JsonConvert.DeserializeObject<string>(jsonResult);
				}
			}
			catch (Exception ex)
			{
				log.Error("GetFileInfo:" + ex.ToString());
			}

			return result;
		}

		/// <summary>
		/// Gets the date and time of a given file.
		/// </summary>
		/// <param name="filePath">the full path plus filename of a given file</param>
		/// <returns>A string with the file date and time.</returns>
		public async Task<string> GetFileDateTime(string filePath)
		{
			string result = string.Empty;
			try
			{
				string encodedString = EncodeBase64UTF8(filePath);
				string json = BuildJsonParameterList(new List<string>() { "filePath", encodedString });

				string resource = "GetFileDateTime/" + json;
				var response = await restClient.GetAsync(resource);
				if (response.IsSuccessStatusCode)
				{
					var jsonResult = await response.Content.ReadAsStringAsync();
					result = JsonConvert.DeserializeObject<string>(jsonResult);
				}
			}
			catch (Exception ex)
			{
				log.Error("GetFileInfo:" + ex.ToString());
			}

			return result;
		}

		public async Task<bool> EnableEventSetting(string section, string settingName)
		{
			bool isUpdated = false;
			try
			{
				string json = BuildJsonParameterList(new List<string>() { "section", section, "settingName", settingName });

				string resource = "EnableEventSetting/" + json;
				var response = await restClient.PostAsync(resource, new StringContent(json));
				if (response.IsSuccessStatusCode)
				{
					string jsonResult = await response.Content.ReadAsStringAsync();
					isUpdated = JsonConvert.DeserializeObject<bool>(jsonResult);
				}
			}
			catch (Exception ex)
			{
				log.Error(ex.ToString());
			}
			return isUpdated;
		}

		/// <summary>
		/// Uploads a native file to the relay service, so that it can be copied to the 3CX host's prompt folder
		/// </summary>
		/// <param name="sourcePath">The full source and filename from local machine</param>
		/// <param name="overwriteFile">Overwrite the destination file if it exists</param>
		/// <param name="backupExisting">Backup existing file and append suffix '.org'</param>
		/// <returns>Success or Failure upon completion</returns>
		public async Task<bool> UploadPromptFile(string sourcePath, bool overwriteFile, bool backupExisting)
		{
			bool status = false;
			try
			{
				if (File.Exists(sourcePath))
				{
					var multipart = new MultipartFormDataContent();

					multipart.Add(new StringContent(overwriteFile.ToString()), "overwriteFile");
					multipart.Add(new StringContent(backupExisting.ToString()), "backupExisting");
					multipart.Add(new ByteArrayContent(File.ReadAllBytes(sourcePath)), "files", Path.GetFileName(sourcePath));

					var resource = "UploadPromptFile";
					var response = await restClient.PostAsync(resource, multipart);
					if (response.IsSuccessStatusCode)
					{
						string jsonResult = await response.Content.ReadAsStringAsync();
						// This uses the same loose text match as UploadFile.
						if (jsonResult.Contains("true")) status = true;
					}
				}
			}
			catch (Exception ex)
			{
				log.Error("UploadPromptFile:" + ex.ToString());
			}
			return status;
		}

		/// <summary>
		/// Uploads a native file to the relay service, so that it can be copied to the 3CX host's prompt folder
		/// </summary>
		/// <param name="sourcePath">The full source and filename from local machine</param>
		/// <returns>Success or Failure upon completion</returns>
		public async Task<bool> UploadPromptFile(string sourcePath)
		{
			// The single-argument overload always overwrites and backs up the existing file.
			return await UploadPromptFile(sourcePath, true, true);
		}

		/// <summary>
		/// Retrieves full list of prompt audio file names on 3CX host in the /Prompts/ folder
		/// </summary>
		/// <returns>
		/// A list of strings containing prompt file names
		/// </returns>
		public async Task<List<string>> GetPromptFiles()
		{
			List<string> success = new List<string>();
			try
			{
				var resource = "PromptFiles/";
				var response = await restClient.GetAsync(resource);
				if (response.IsSuccessStatusCode)
				{
					var jsonResult = await response.Content.ReadAsStringAsync();
					success = JsonConvert.DeserializeObject<List<string>>(jsonResult);
				}
			}
			catch (Exception ex)
			{
				log.Error("GetPromptFiles:" + ex.ToString());
			}
			return success;
		}

		/// <summary>
		/// Returns list of audio files in a specific CFD folder, i.e. if the CFD folders is BNI_20150228_1
		/// </summary>
		/// <returns>returns an IEnumerable of audio files located in the folder's 'Prompts' folder, such as *.wav, *.gsm, etc</returns>
		public async Task<List<string>> ListAudioFilesInCFDFolder(string cfdFolderName)
		{
			List<string> audioFiles = new List<string>();
			try
			{
				var resource = "ListAudioFilesInCFDFolder/" + cfdFolderName;
				var response = await restClient.GetAsync(resource);
				if (response.IsSuccessStatusCode)
				{
					var jsonResult = await response.Content.ReadAsStringAsync();
					string commaSeparatedList = JsonConvert.DeserializeObject<string>(jsonResult);
					// All quotes are removed and the text is split on every comma. A file name
					// containing a comma therefore becomes two entries, and "[]" yields a list
					// with one empty string rather than an empty list.
					commaSeparatedList = commaSeparatedList.Substring(1, commaSeparatedList.Length - 2).Replace("\"", "");
					audioFiles = commaSeparatedList.Split(',').ToList();
				}
			}
			catch (Exception ex)
			{
				log.Error("ListAudioFilesInCFDFolder:" + ex.ToString());
			}
			return audioFiles;
		}

		public async Task<List<string>> ListAudioFilesInCFDFolder2(string cfdFolderName)
		{
			List<string> audioFiles = new List<string>();
			try
			{
				var resource = "ListAudioFilesInCFDFolder2/" + cfdFolderName;
				var response = await restClient.GetAsync(resource);
				if (response.IsSuccessStatusCode)
				{
					var jsonResult = await response.Content.ReadAsStringAsync();
					string commaSeparatedList = JsonConvert.DeserializeObject<string>(jsonResult);
					commaSeparatedList = commaSeparatedList.Substring(1, commaSeparatedList.Length - 2).Replace("\"", "");
					audioFiles = commaSeparatedList.Split(',').ToList();
				}
			}
			catch (Exception ex)
			{
				log.Error("ListAudioFilesInCFDFolder2:" + ex.ToString());
			}
			return audioFiles;
		}

		/// <summary>
		/// Copies a prompt file from the 3CX Prompt root model folder, to a specific VAD (Voice Activity Detection) folder
		/// </summary>
		/// <param name="promptFileName">The name of the prompt file to copy</param>
		/// <param name="vadFolderPrefix">The prefix of the VAD folder</param>
		/// <returns>true if file was copied</returns>
		public async Task<bool> CopyExistingPromptFileForVADDestination(string promptFileName, string vadFolderPrefix)
		{
			bool isCopied = false;
			try
			{
				string json = BuildJsonParameterList(new List<string>() { "promptFileName", promptFileName, "vadFolderPrefix", vadFolderPrefix });

				string resource = "CopyExistingPromptFileForVADDestination/" + json;
				var response = await restClient.GetAsync(resource);
				if (response.IsSuccessStatusCode)
				{
					string jsonResult = await response.Content.ReadAsStringAsync();
					isCopied = JsonConvert.DeserializeObject<bool>(jsonResult);
				}
			}
			catch (Exception ex)
			{
				log.Error("CopyExistingPromptFileForVADDestination:" + ex.ToString());
			}
			return isCopied;
		}

		/// <summary>
		/// Deletes a temp audio file from a specific CFD (Call Flow Designer) folder
		/// </summary>
		/// <param name="promptFileName">The name of the prompt file to delete</param>
		/// <param name="cfdFolderPrefix">The prefix of the CFD folder</param>
		/// <returns>true if file was deleted</returns>
		public async Task<bool> DeleteTempAudioFileInCFDFolder(string promptFileName, string cfdFolderPrefix)
		{
			bool isDeleted = false;
			try
			{
				string json = BuildJsonParameterList(new List<string>() { "promptFileName", promptFileName, "cfdFolderPrefix", cfdFolderPrefix });

				string resource = "DeleteTempAudioFileInCFDFolder/" + json;
				var response = await restClient.GetAsync(resource);
				if (response.IsSuccessStatusCode)
				{
					string jsonResult = await response.Content.ReadAsStringAsync();
					isDeleted = JsonConvert.DeserializeObject<bool>(jsonResult);
				}
			}
			catch (Exception ex)
			{
				log.Error("DeleteTempAudioFileInCFDFolder:" + ex.ToString());
			}
			return isDeleted;
		}

		/// <summary>
		/// Deletes a file on host if existing
		/// </summary>
		/// <param name="FileNameWithPath">Full path and filename with extension</param>
		/// <returns>true if file was deleted</returns>
		public async Task<bool> DeleteTempFile(string FileNameWithPath)
		{
			bool isDeleted = false;
			try
			{
				string encodedString = EncodeBase64UTF8(FileNameWithPath);
				string json = BuildJsonParameterList(new List<string>() { "FileNameWithPath", encodedString });

				string resource = "DeleteTempFile/" + json;
				var response = await restClient.GetAsync(resource);
				if (response.IsSuccessStatusCode)
				{
					string jsonResult = await response.Content.ReadAsStringAsync();
					isDeleted = JsonConvert.DeserializeObject<bool>(jsonResult);
				}
			}
			catch (Exception ex)
			{
				log.Error("DeleteTempFile:" + ex.ToString());
			}
			return isDeleted;
		}

		/// <summary>
		/// Deletes a temp audio file from a specific VAD (Voice Activity Detection) folder
		/// </summary>
		/// <param name="promptFileName">The name of the prompt file to delete</param>
		/// <param name="vadFolderPrefix">The prefix of the VAD folder</param>
		public async Task<bool> DeleteTempAudioFileInVADFolder(string promptFileName, string vadFolderPrefix)
		{
			bool isDeleted = false;
			try
			{
				string json = BuildJsonParameterList(new List<string>() { "promptFileName", promptFileName, "vadFolderPrefix", vadFolderPrefix });

				string resource = "DeleteTempAudioFileInVADFolder/" + json;
				var response = await restClient.GetAsync(resource);
				if (response.IsSuccessStatusCode)
				{
					string jsonResult = await response.Content.ReadAsStringAsync();
					isDeleted = JsonConvert.DeserializeObject<bool>(jsonResult);
				}
			}
			catch (Exception ex)
			{
				log.Error("DeleteTempAudioFileInVADFolder:" + ex.ToString());
			}
			return isDeleted;
		}

		public async Task<object> GetRoutePoints(string callflowName)
		{
			object routePoints = null;

			try
			{
				var resource = "GetRoutePoints/" + callflowName;
				var response = await restClient.GetAsync(resource);
				if (response.IsSuccessStatusCode)
				{
					var jsonResult = await response.Content.ReadAsStringAsync();
					routePoints = JsonConvert.DeserializeObject<object>(jsonResult);
				}
			}
			catch (Exception ex)
			{
				log.Error("GetRoutePoints:" + ex.ToString());
			}

			return routePoints;
		}

		public async Task<bool> CFDPublish(string callflowName)
		{
			bool success = false;

			try
			{
				var resource = "CFDPublish/" + callflowName;
				var response = await restClient.GetAsync(resource);
				if (response.IsSuccessStatusCode)
				{
					var jsonResult = await response.Content.ReadAsStringAsync();
					success = JsonConvert.DeserializeObject<bool>(jsonResult);
				}
			}
			catch (Exception ex)
			{
				log.Error("CFDPublish:" + ex.ToString());
			}

			return success;
		}

		public async Task<bool> GUIInstallerCFDPublish(string callflowName)
		{
			bool success = false;

			try
			{
				var resource = "GUIInstallerCFDPublish/" + callflowName;
				var response = await restClient.GetAsync(resource);
				if (response.IsSuccessStatusCode)
				{
					var jsonResult = await response.Content.ReadAsStringAsync();
					success = JsonConvert.DeserializeObject<bool>(jsonResult);
				}
			}
			catch (Exception ex)
			{
				log.Error("GUIInstallerCFDPublish:" + ex.ToString());
			}

			return success;
		}

		public async Task<List<string>> GetAllCFDs()
		{
			List<string> cfds = new List<string>();

			try
			{
				var resource = "GetAllCFDs/";
				var response = await restClient.GetAsync(resource);
				if (response.IsSuccessStatusCode)
				{
					var jsonResult = await response.Content.ReadAsStringAsync();
					cfds = JsonConvert.DeserializeObject<List<string>>(jsonResult);
				}
			}
			catch (Exception ex)
			{
				log.Error("GetAllCFDs:" + ex.ToString());
			}

			return cfds;
		}

		public async Task<bool> DeleteCFD(string callflowname)
		{
			bool success = false;

			try
			{
				var resource = "DeleteCFD/" + callflowname;
				var response = await restClient.GetAsync(resource);
				if (response.IsSuccessStatusCode)
				{
					var jsonResult = await response.Content.ReadAsStringAsync();
					success = JsonConvert.DeserializeObject<bool>(jsonResult);
				}
			}
			catch (Exception ex)
			{
				log.Error("DeleteCFD:" + ex.ToString());
			}

			return success;
		}

		public async Task<bool> StartAndStopCallFlowService(string actionType)
		{
			bool success = false;

			try
			{
				var resource = "CallFlowService/" + actionType;
				var response = await restClient.GetAsync(resource);
				if (response.IsSuccessStatusCode)
				{
					var jsonResult = await response.Content.ReadAsStringAsync();
					success = JsonConvert.DeserializeObject<bool>(jsonResult);
				}
			}
			catch (Exception ex)
			{
				log.Error("StartAndStopCallFlowService:" + ex.ToString());
			}
			return success;
		}

		public async Task<Dictionary<string, string>> GetPathsInfo()
		{
			var pathsInfo = new Dictionary<string, string>();

			try
			{
				var resource = "GetPathsInfo/";
				var response = await restClient.GetAsync(resource);
				if (response.IsSuccessStatusCode)
				{
					var jsonResult = await response.Content.ReadAsStringAsync();
					pathsInfo = JsonConvert.DeserializeObject<Dictionary<string, string>>(jsonResult);
				}
			}
			catch (Exception ex)
			{
				log.Error("GetAllCFDs:" + ex.ToString());
			}

			return pathsInfo;
		}

		/// <summary>
		/// Handles the scenario where the voicemail greeting does not exist, and thus a transfer to voicemail fails.
		/// This is because the voicemail greeting must either exist, or have any arbitrary value, in order for the
		/// voicemail transfer function to work.
		/// </summary>
		/// <param name="extension">The extension number where the null greeting file exists</param>
		/// <returns>The operation status value, which is 'Success' or 'Error'.</returns>
		public async Task<string> AutoVoiceMailTransfer(string extension, string id, string voicemailExtension)
		{
			// "Error" stays the result when the request fails or throws.
			string status = "Error";
			try
			{
				string json = BuildJsonParameterList(new List<string>() { "extension", extension, "id", id, "voicemailExtension", voicemailExtension });

				string resource = "AutoVoiceMailTransfer/" + json;
				var response = await restClient.GetAsync(resource);
				if (response.IsSuccessStatusCode)
				{
					string jsonResult = await response.Content.ReadAsStringAsync();
					status = JsonConvert.DeserializeObject<string>(jsonResult);
				}
			}
			catch (Exception ex)
			{
				log.Error("AutoVoiceMailTransfer:" + ex.ToString());
			}
			return status;
		}

		public async Task<bool> DeleteRecordingFile(string extension, string recordingFileName)
		{
			bool isDeleted = false;
			try
			{
				recordingFileName = EncodeBase64UTF8(recordingFileName);
				string json = BuildJsonParameterList(new List<string>() { "extension", extension, "recordingFileName", recordingFileName });

				string resource = "DeleteRecordingFile/" + json;
				var response = await restClient.GetAsync(resource);
				if (response.IsSuccessStatusCode)
				{
					string jsonResult = await response.Content.ReadAsStringAsync();
					isDeleted = JsonConvert.DeserializeObject<bool>(jsonResult);
				}
			}
			catch (Exception ex)
			{
				log.Error("DeleteRecordingFile:" + ex.ToString());
			}
			return isDeleted;
		}

		public async Task<bool> DeleteVoiceMailFile(string extension, string voicemailFileName)
		{
			bool isDeleted = false;
			try
			{
				voicemailFileName = EncodeBase64UTF8(voicemailFileName);
				string json = BuildJsonParameterList(new List<string>() { "extension", extension, "voicemailFileName", voicemailFileName });

				string resource = "DeleteVoiceMailFile/" + json;
				var response = await restClient.GetAsync(resource);
				if (response.IsSuccessStatusCode)
				{
					string jsonResult = await response.Content.ReadAsStringAsync();
					isDeleted = JsonConvert.DeserializeObject<bool>(jsonResult);
				}
			}
			catch (Exception ex)
			{
				log.Error("DeleteVoiceMailFile:" + ex.ToString());
			}
			return isDeleted;
		}

		/// <summary>
		/// C:\Program Files\LanvoLix\RelayService_NET\VoMessages\Voicemail\32635\01M02271516V.WAV
		/// C:\Program Files\LanvoLix\RelayService_NET\VoMessages\Recordings\32666\QAR-ExtraW2_201712081538486_000_32666.WAV
		/// </summary>
		public async Task GetRecording(string extNumber, string fileName)
		{
			try
			{
				string json = BuildJsonParameterList(new List<string>() { "extNumber", extNumber, "fileName", fileName });

				var resource = "GetRecording/" + json;
				using (var response = await restClient.GetAsync(resource, HttpCompletionOption.ResponseHeadersRead))
				{
					if (response.IsSuccessStatusCode)
					{
						using (Stream streamToReadFrom = await response.Content.ReadAsStreamAsync())
						{
							// This overload always writes to the root of drive C under the given
							// file name.
							string fileToWriteTo = Path.Combine(@"c:\", fileName);
							using (Stream streamToWriteTo = File.Open(fileToWriteTo, FileMode.Create))
							{
								await streamToReadFrom.CopyToAsync(streamToWriteTo);
							}
						}
					}
				}
			}
			catch (Exception ex)
			{
				log.Error("GetRecording:" + ex.ToString());
			}
		}

		public async Task GetRecording(string extNumber, string fileName, string destinationPath)
		{
			try
			{
				string json = BuildJsonParameterList(new List<string>() { "extNumber", extNumber, "fileName", fileName });

				var resource = "GetRecording/" + json;
				using (var response = await restClient.GetAsync(resource, HttpCompletionOption.ResponseHeadersRead))
				{
					if (response.IsSuccessStatusCode)
					{
						using (Stream streamToReadFrom = await response.Content.ReadAsStreamAsync())
						{
							// fileName is combined with destinationPath as given, so a rooted
							// fileName replaces destinationPath entirely.
							string fileToWriteTo = Path.Combine(destinationPath, fileName);
							using (Stream streamToWriteTo = File.Open(fileToWriteTo, FileMode.Create))
							{
								await streamToReadFrom.CopyToAsync(streamToWriteTo);
							}
						}
					}
				}
			}
			catch (Exception ex)
			{
				log.Error("GetRecording:" + ex.ToString());
			}
		}

		public async Task<List<string>> GetAllRecordings()
		{
			List<string> recordings = new List<string>();
			try
			{
				var resource = "Recordings/";
				var response = await restClient.GetAsync(resource);
				if (response.IsSuccessStatusCode)
				{
					var jsonResult = await response.Content.ReadAsStringAsync();
					string commaSeparatedList = JsonConvert.DeserializeObject<string>(jsonResult);
					// This uses the same parsing as the audio file lists: brackets dropped, quotes
					// removed, then a split on commas. An empty result gives one empty entry.
					commaSeparatedList = commaSeparatedList.Substring(1, commaSeparatedList.Length - 2).Replace("\"", "");
					recordings = commaSeparatedList.Split(',').ToList();
				}
			}
			catch (Exception ex)
			{
				log.Error("GetAllRecordings:" + ex.ToString());
			}
			return recordings;
		}

		/// <summary>
		/// An empty string means the request failed; otherwise the endpoint's own status text is
		/// returned.
		/// </summary>
		public async Task<string> RecordCall(int callId, string extNumber, bool yesNo)
		{
			string success = string.Empty;

			try
			{
				string json = BuildJsonParameterList(new List<string>() { "callId", callId.ToString(), "extNumber", extNumber, "yesNo", yesNo.ToString() });

				var resource = "RecordCall/" + json;
				var response = await restClient.GetAsync(resource);
				if (response.IsSuccessStatusCode)
				{
					var jsonResult = await response.Content.ReadAsStringAsync();
					success = JsonConvert.DeserializeObject<string>(jsonResult);
				}
			}
			catch (Exception ex)
			{
				log.Error("RecordCall:" + ex.ToString());
			}

			return success;
		}

		public async Task<bool> UpdateExtRecordCalls(string extNumber, bool state)
		{
			bool success = false;

			try
			{
				// bool is formatted as "True" or "False" in the path.
				var resource = string.Format("UpdateExtRecordCalls/{0}/{1}", extNumber, state);
				var response = await restClient.GetAsync(resource);
				if (response.IsSuccessStatusCode)
				{
					var jsonResult = await response.Content.ReadAsStringAsync();
					success = JsonConvert.DeserializeObject<bool>(jsonResult);
				}
			}
			catch (Exception ex)
			{
				log.Error("UpdateExtRecordCalls:" + ex.ToString());
			}

			return success;
		}

		public async Task<bool> ChangeRecordingState(string extNumber, int recordingAction)
		{
			bool success = false;

			try
			{
				string json = BuildJsonParameterList(new List<string>() { "extNumber", extNumber, "recordingAction", recordingAction.ToString() });

				var resource = "ChangeRecordingState/" + json;
				var response = await restClient.GetAsync(resource);
				if (response.IsSuccessStatusCode)
				{
					var jsonResult = await response.Content.ReadAsStringAsync();
					success = JsonConvert.DeserializeObject<bool>(jsonResult);
				}
			}
			catch (Exception ex)
			{
				log.Error("ChangeRecordingState:" + ex.ToString());
			}
			return success;
		}

		/// <summary>
		/// This is used primarily when creating encrypted recording folders for a new extension.
		/// It will leave the recordings in the old, uncecrypted folder (per extension naming convention).
		/// </summary>
		/// <param name="sourceExt">The 'old' extension number</param>
		/// <param name="destExt">The 'new' extension number</param>
		/// <returns>a boolean representing whether the move was successful or not</returns>
		public async Task<bool> MoveAllRecordings(string sourceExt, string destExt)
		{
			bool isMoved = false;
			try
			{
				string json = BuildJsonParameterList(new List<string>() { "sourceExt", sourceExt, "destExt", destExt });

				string resource = "MoveAllRecordings/" + json;
				var response = await restClient.GetAsync(resource);
				if (response.IsSuccessStatusCode)
				{
					string jsonResult = await response.Content.ReadAsStringAsync();
					isMoved = JsonConvert.DeserializeObject<bool>(jsonResult);
				}
			}
			catch (Exception ex)
			{
				log.Error("MoveAllRecordings:" + ex.ToString());
			}

			return isMoved;
		}

		public async Task<List<string>> GetAllRecordingsPathByExtension(string filePath)
		{
			List<string> listRecordings = new List<string>();
			try
			{
				string encodedString = EncodeBase64UTF8(filePath);
				string json = BuildJsonParameterList(new List<string>() { "filePath", encodedString });
				var resource = "GetAllRecordingsPathByExtension/" + json;
				var response = await restClient.GetAsync(resource);
				if (response.IsSuccessStatusCode)
				{
					var jsonResult = await response.Content.ReadAsStringAsync();
					listRecordings = JsonConvert.DeserializeObject<List<string>>(jsonResult);
				}
			}
			catch (Exception ex)
			{
				log.Error("GetAllRecordingsPathByExtension:" + ex.ToString());
			}
			return listRecordings;
		}

		/// <summary>
		/// This is used primarily when creating encrypted voicemail folders for a new extension.
		/// </summary>
		/// <param name="sourceExt">The 'old' extension number</param>
		/// <param name="destExt">The 'new' extension number</param>
		public async Task<bool> MoveAllVoicemails(string sourceExt, string destExt)
		{
			bool isMoved = false;
			try
			{
				string json = BuildJsonParameterList(new List<string>() { "sourceExt", sourceExt, "destExt", destExt });

				var resource = "MoveAllVoicemails/" + json;
				var response = await restClient.GetAsync(resource);
				if (response.IsSuccessStatusCode)
				{
					var jsonResult = await response.Content.ReadAsStringAsync();
					isMoved = JsonConvert.DeserializeObject<bool>(jsonResult);
				}
			}
			catch (Exception ex)
			{
				log.Error("MoveAllVoicemails:" + ex.ToString());
			}
			return isMoved;
		}

		public async Task<VoicemailXml> GetVoicemailXml(string extension, string voicemailFileName)
		{
			VoicemailXml voiceMail = null;
			try
			{
				voicemailFileName = EncodeBase64UTF8(voicemailFileName);
				string json = BuildJsonParameterList(new List<string>() { "extension", extension, "voicemailFileName", voicemailFileName });

				var resource = "GetVoicemailXml/" + json;
				var response = await restClient.GetAsync(resource);
				if (response.IsSuccessStatusCode)
				{
					var jsonResult = await response.Content.ReadAsStringAsync();
					voiceMail = JsonConvert.DeserializeObject<VoicemailXml>(jsonResult);
				}
			}
			catch (Exception ex)
			{
				log.Error("GetVoicemailXml:" + ex.ToString());
			}
			return voiceMail;
		}

		/// <summary>
		/// Read voicemail files from local filesystem.
		/// </summary>
		/// <returns>
		/// A list of s_voicemail objects
		/// </returns>
		public async Task<List<s_voicemail>> GetVoicemailInfo()
		{
			List<s_voicemail> s_Voicemails = new List<s_voicemail>();
			try
			{
				string resource = "GetVoicemailInfo";
				var response = await restClient.GetAsync(resource);
				if (response.IsSuccessStatusCode)
				{
					string jsonResult = await response.Content.ReadAsStringAsync();
					s_Voicemails = JsonConvert.DeserializeObject<List<s_voicemail>>(jsonResult);
				}
			}
			catch (Exception ex)
			{
				log.Error("GetVoicemailInfo: " + ex.ToString());
			}
			return s_Voicemails;
		}

		/// <summary>
		/// Update db caller id of a given extension number
		/// </summary>
		/// <param name="extNumber">Extension Number</param>
		/// <returns>true if updated, otherwise false</returns>
		/// <remarks>If you get an 'Admin is denied access' message your Agent settings are not set correctly.</remarks>
		public async Task<bool> UpdateExtOutboundCallerID(string extNumber, string newCallerId)
		{
			bool result = false;
			try
			{
				string json = BuildJsonParameterList(new List<string>() { "extNumber", extNumber, "newCallerId", newCallerId });

				var resource = "UpdateExtOutboundCallerID/" + json;

				var response = await restClient.GetAsync(resource);
				if (response.IsSuccessStatusCode)
				{
					var jsonResult = await response.Content.ReadAsStringAsync();
					// Convert.ToBoolean accepts only raw "true" or "false" in any case. A body
					// that is a quoted JSON string throws, and false is returned.
					result = Convert.ToBoolean(jsonResult);
				}
			}
			catch (Exception ex)
			{
				log.Error("UpdateExtOutboundCallerID:" + ex.ToString());
			}

			return result;
		}

		/// <summary>
		/// Update db first and last name of a given extension number
		/// </summary>
		/// <param name="extNumber">Extension Number</param>
		/// <returns>true if updated, otherwise false</returns>
		/// <remarks>If you get an 'Admin is denied access' message your Agent settings are not set correctly.</remarks>
		public async Task<bool> UpdateExtName(string extNumber, string newFirstName, string newLastName)
		{
			bool result = false;

			try
			{
				string json = BuildJsonParameterList(new List<string>() { "extNumber", extNumber, "newFirstName", newFirstName, "newLastName", newLastName });

				var resource = "UpdateExtName/" + json;

				var response = await restClient.GetAsync(resource);
				if (response.IsSuccessStatusCode)
				{
					var jsonResult = await response.Content.ReadAsStringAsync();
					// This parses the raw body in the same way as UpdateExtOutboundCallerID.
					result = Convert.ToBoolean(jsonResult);
				}
			}
			catch (Exception ex)
			{
				log.Error("UpdateExtName:" + ex.ToString());
			}
			return result;
		}
		/// <summary>
		/// Update db enable/disable value of a given extension number
		/// </summary>
		/// <param name="extNumber">Extension Number</param>
		/// <param name="enable">0 or 1</param>
		/// <returns>true if updated, otherwise false</returns>
		/// <remarks>If you get an 'Admin is denied access' message your Agent settings are not set correctly.</remarks>
		public async Task<bool> UpdateExtEnableOrDisable(string extNumber, string enable)
		{
			bool result = false;

			try
			{
				string json = BuildJsonParameterList(new List<string>() { "extNumber", extNumber, "enable", enable });

				var resource = "UpdateExtEnableOrDisable/" + json;

				var response = await restClient.GetAsync(resource);
				if (response.IsSuccessStatusCode)
				{
					var jsonResult = await response.Content.ReadAsStringAsync();
					result = Convert.ToBoolean(jsonResult);
				}
			}
			catch (Exception ex)
			{
				log.Error("UpdateExtEnableOrDisable:" + ex.ToString());
			}

			return result;
		}

		/// <summary>
		/// Gets a list of all park extensions
		/// </summary>
		/// <returns>A list of ParkExtension datacontracts</returns>
		public async Task<List<ParkExtension>> GetParkExtensions(int cloneDepth)
		{
			List<ParkExtension> parkExtension = new List<Data.TcxClones.ParkExtension>();
			try
			{
				var resource = string.Format("GetParkExtensions/{0}", cloneDepth);
				var response = await restClient.GetAsync(resource);
				if (response.IsSuccessStatusCode)
				{
					var jsonResult = await response.Content.ReadAsStringAsync();
					parkExtension = JsonConvert.DeserializeObject<List<ParkExtension>>(jsonResult);
				}
			}
			catch (Exception ex)
			{
				log.Error("GetParkExtensions:" + ex.ToString());
			}
			return parkExtension;
		}

		/// <summary>
		/// Gets a DN by its number
		/// </summary>
		/// <returns>A DN datacontract</returns>
		public async Task<DN> GetDNByNumber(string extNumber, int cloneDepth)
		{
			DN dn = new DN();
			try
			{
				string json = BuildJsonParameterList(new List<string>() { "extNumber", extNumber, "cloneDepth", cloneDepth.ToString() });

				var resource = "GetDNByNumber/" + json;
				var response = await restClient.GetAsync(resource);
				if (response.IsSuccessStatusCode)
				{
					var jsonResult = await response.Content.ReadAsStringAsync();
					dn = JsonConvert.DeserializeObject<DN>(jsonResult);
				}
			}
			catch (Exception ex)
			{
				log.Error("GetDNByNumber:" + ex.ToString());
			}
			return dn;
		}

		/// <summary>
		/// Gets all public properties and values of a DN via PropertyInfo class
		/// </summary>
		/// <param name="dnNumber">the number of the DN object</param>
		/// <param name="prop">the property name to retrieve the value from</param>
		/// <returns>a PrpertyInfo object containing all publically available properties</returns>
		/// <remarks>you can also perform the same function by calling RelayClient.GetDNByNumber(),
		/// but this could contain passwords and other sensitive information</remarks>
		public async Task<DNProperty> GetDNProperty(string dnNumber, string prop)
		{
			DNProperty dn = new DNProperty();
			try
			{
				string json = BuildJsonParameterList(new List<string>() { "dnNumber", dnNumber, "prop", prop });

				var resource = "GetDNProperty/" + json;
				var response = await restClient.GetAsync(resource);
				if (response.IsSuccessStatusCode)
				{
					var jsonResult = await response.Content.ReadAsStringAsync();
					dn = JsonConvert.DeserializeObject<DNProperty>(jsonResult);
				}
			}
			catch (Exception ex)
			{
				log.Error("GetDNProperty:" + ex.ToString());
			}
			return dn;
		}

		/// <summary>
		/// Gets the full group details of a specific group.
		/// </summary>
		/// <param name="groupName">the name of the group</param>
		/// <returns>a Group object</returns>
		public async Task<Group> GetExtensionGroupByName(string groupName, int cloneDepth)
		{
			try
			{
				groupName = EncodeBase64UTF8(groupName);

				string json = BuildJsonParameterList(new List<string>() { "groupName", groupName, "cloneDepth", cloneDepth.ToString() });

				var resource = "GetExtensionGroupByName/" + json;
				var response = await restClient.GetAsync(resource);
				if (response.IsSuccessStatusCode)
				{
					var jsonResult = await response.Content.ReadAsStringAsync();
					var group = JsonConvert.DeserializeObject<Group>(jsonResult);
					return group;
				}
			}
			catch (Exception ex)
			{
				log.Error("GetExtensionGroupByName:" + ex.ToString());
			}
			// A failed request returns an empty Group, while a body of "null" returns null from
			// the deserialize call above.
			return new Group();
		}

		/// <summary>
		/// Add an Extension to a Group
		/// </summary>
		/// <param name="extension">the number of the extension object</param>
		/// <param name="groupName">the name of the group to update</param>
		/// <param name="role">Valid values "Normal" or "QueueManager"</param>
		/// <returns>the Group object that was modified</returns>
		public async Task<Group> AddExtensionToGroup(string extension, string groupName, string role)
		{
			try
			{
				groupName = EncodeBase64UTF8(groupName);
				string json = BuildJsonParameterList(new List<string>() { "groupName", groupName, "extension", extension, "role", role });

				var resource = "AddExtensionToGroup/" + json;
				var response = await restClient.GetAsync(resource);
				if (response.IsSuccessStatusCode)
				{
					var jsonResult = await response.Content.ReadAsStringAsync();
					var group = JsonConvert.DeserializeObject<Group>(jsonResult);
					return group;
				}
			}
			catch (Exception ex)
			{
				log.Error("AddExtensionToGroup:" + ex.ToString());
			}
			return new Group();
		}

		/// <summary>
		/// Get an Extension datacontract by the extension number passed in
		/// </summary>
		/// <param name="extNumber">the number of the extension object</param>
		/// <returns>an Extension datacontract, which wraps a DN and User class</returns>
		public async Task<Extension> GetExtensionByNumber(string extNumber)
		{
			Extension extension = new Extension();
			try
			{
				string resource = "GetExtensionByNumber/" + extNumber;
				var response = await restClient.GetAsync(resource);
				if (response.IsSuccessStatusCode)
				{
					var jsonResult = await response.Content.ReadAsStringAsync();
					extension = JsonConvert.DeserializeObject<Extension>(jsonResult);

					// Deserializing a body of "null" leaves extension null, and null is then
					// returned instead of the empty Extension.
					if (extension != null)
					{
						if (!string.IsNullOrWhiteSpace(extension.VMPIN))
						{
							string vmPin = extension.VMPIN;
							// The last six characters of the stored PIN are dropped before the
							// rest is passed to SharedUtils. A PIN shorter than six characters
							// makes Substring throw, and the catch returns the extension as
							// received. The field is replaced only when the helper returns
							// non-blank text.
							vmPin = SharedUtils.DeObfuscate(vmPin.Substring(0, vmPin.Length - 6));
							if (!string.IsNullOrWhiteSpace(vmPin))
								extension.VMPIN = vmPin;
						}
					}
				}
			}
			catch (Exception ex)
			{
				log.Error("GetExtensionByNumber:" + ex.ToString());
			}
			return extension;
		}

		public async Task<string> GetExtensionProperty(string extNumber, string prop)
		{
			string success = string.Empty;

			try
			{
				string json = BuildJsonParameterList(new List<string>() { "extNumber", extNumber, "prop", prop });

				string resource = "GetExtensionProperty/" + json;
				var response = await restClient.GetAsync(resource);
				if (response.IsSuccessStatusCode)
				{
					var jsonResult = await response.Content.ReadAsStringAsync();
					success = JsonConvert.DeserializeObject<string>(jsonResult);
				}
			}
			catch (Exception ex)
			{
				log.Error("GetExtensionProperty:" + ex.ToString());
			}
			return success;
		}

		/// <summary>
		/// Create a list of Extension datacontracts representing all PBX extensions.
		/// </summary>
		/// <returns>a List of Extension objects</returns>
		public async Task<List<Extension>> GetExtensions(int cloneDepth)
		{
			List<Extension> extensions = new List<Data.TcxClones.Extension>();
			try
			{
				var resource = string.Format("GetExtensions/{0}", cloneDepth);
				var response = await restClient.GetAsync(resource);
				if (response.IsSuccessStatusCode)
				{
					var jsonResult = await response.Content.ReadAsStringAsync();
					extensions = JsonConvert.DeserializeObject<List<Extension>>(jsonResult);
				}
			}
			catch (Exception ex)
			{
				log.Error("GetExtensions:" + ex.ToString());
			}
			return extensions;
		}

		/// <summary>
		/// Create a list of IVR datacontracts representing all PBX IVRs.
		/// </summary>
		/// <returns>a List of IVR objects</returns>
		public async Task<List<IVR>> GetIVRs(int cloneDepth)
		{
			List<IVR> ivrs = new List<Data.TcxClones.IVR>();
			try
			{
				var resource = string.Format("GetIVRs/{0}", cloneDepth);
				var response = await restClient.GetAsync(resource);
				if (response.IsSuccessStatusCode)
				{
					var jsonResult = await response.Content.ReadAsStringAsync();
					ivrs = JsonConvert.DeserializeObject<List<IVR>>(jsonResult);
				}
			}
			catch (Exception ex)
			{
				log.Error("GetIVRs:" + ex.ToString());
			}
			return ivrs;
		}


		/// <summary>
		/// Removes an IVR
		/// </summary>
		/// <param name="ivrNumber">the number of the IVR</param>
		public async Task DeleteIVR(string ivrNumber)
		{
			try
			{
				string resource = "DeleteIVR/" + ivrNumber;
				var response = await restClient.GetAsync(resource);
			}
			catch (Exception ex)
			{
				log.Error("DeleteIVR:" + ex.ToString());
			}
		}

		/// <summary>
		/// Creates an extension
		/// </summary>
		public async Task<Extension> CreateExtension(string firstName, string lastName, string extNumber = "")
		{
			Extension newExtensionObject = new Data.TcxClones.Extension();
			try
			{
				string encodedFirstName = EncodeBase64UTF8(firstName);
				string encodedLastName = EncodeBase64UTF8(lastName);
				string json = BuildJsonParameterList(new List<string>() { "encodedFirstName", encodedFirstName, "encodedLastName", encodedLastName, "extNumber", extNumber });

				string resource = "Extensions/" + json;
				var response = await restClient.PostAsync(resource, new StringContent(json));
				if (response.IsSuccessStatusCode)
				{
					var jsonResult = await response.Content.ReadAsStringAsync();
					newExtensionObject = JsonConvert.DeserializeObject<Extension>(jsonResult);
				}
			}
			catch (Exception ex)
			{
				log.Error("CreateExtension:" + ex.ToString());
			}
			return newExtensionObject;
		}

		public async Task<Extension> CreateExtensionByTemplateExtension(string extNumber, string templateExtNumber, string newFirstName, string newLastName, string outboundCallerID, string mobileNumber, string emailAddress)
		{
			Extension newExtensionObject = new Data.TcxClones.Extension();

			try
			{
				string json = BuildJsonParameterList(new List<string>() {"extNumber", extNumber,
																		"templateExtNumber", templateExtNumber,
																		"newFirstName", newFirstName,
																		"newLastName", newLastName,
																		"outboundCallerID", outboundCallerID,
																		"mobileNumber", mobileNumber,
																		"emailAddress", emailAddress
				});

				var resource = "CreateExtensionByTemplateExtension/" + json;
				var response = await restClient.GetAsync(resource);
				if (response.IsSuccessStatusCode)
				{
					var jsonResult = await response.Content.ReadAsStringAsync();
					newExtensionObject = JsonConvert.DeserializeObject<Extension>(jsonResult);
				}
			}
			catch (Exception ex)
			{
				log.Error("CreateExtensionByTemplateExtension:" + ex.ToString());
			}
			return newExtensionObject;
		}

		/// <summary>
		/// Creates a group
		/// </summary>
		public async Task<Group> CreateGroup(string groupName)
		{
			Group newGroup = new Data.TcxClones.Group();
			try
			{
				string encodedgroupName = EncodeBase64UTF8(groupName);
				string json = BuildJsonParameterList(new List<string>() { "groupName", encodedgroupName });

				string resource = "CreateGroup/" + json;
				var response = await restClient.PostAsync(resource, new StringContent(json));
				if (response.IsSuccessStatusCode)
				{
					var jsonResult = await response.Content.ReadAsStringAsync();
					newGroup = JsonConvert.DeserializeObject<Group>(jsonResult);
				}
			}
			catch (Exception ex)
			{
				log.Error("CreateGroup:" + ex.ToString());
			}
			return newGroup;
		}

		/// <summary>
		/// Determines whether an extension has sysadmin (2) rights
		/// </summary>
		/// <param name="extNumber">The extension DN to check for sysadmin rights</param>
		/// <returns>a boolean value indicating if the extension has sysadmin right (true), otherwise, false</returns>
		public async Task<bool> IsSysAdmin(string extNumber)
		{
			bool isSysAdmin = false;

			try
			{
				var resource = "IsSysAdmin/" + extNumber;
				var response = await restClient.GetAsync(resource);
				if (response.IsSuccessStatusCode)
				{
					var jsonResult = await response.Content.ReadAsStringAsync();
					isSysAdmin = JsonConvert.DeserializeObject<bool>(jsonResult);
				}
			}
			catch (Exception ex)
			{
				log.Error("IsSysAdmin:" + ex.ToString());
			}

			return isSysAdmin;
		}

		public async Task<bool> DeleteExtension(string extNumber)
		{
			bool isDeleted = false;
			try
			{
				var resource = "Extensions/" + extNumber;
				var response = await restClient.DeleteAsync(resource);
				if (response.IsSuccessStatusCode)
				{
					var jsonResult = await response.Content.ReadAsStringAsync();
					isDeleted = JsonConvert.DeserializeObject<bool>(jsonResult);
				}
			}
			catch (Exception ex)
			{
				log.Error("DeleteExtension:" + ex.ToString());
			}
			return isDeleted;
		}

		public async Task<bool> UpdateExtPresenceStatus(string extNumber, string status, string customMessage = "")
		{
			bool success = false;

			try
			{
				// An empty message is left unencoded, so the endpoint receives '' rather than an
				// encoded empty value.
				if (!string.IsNullOrEmpty(customMessage))
					customMessage = EncodeBase64UTF8(customMessage);

				string json = BuildJsonParameterList(new List<string>() { "extNumber", extNumber, "status", status, "customMessage", customMessage });

				string resource = "UpdateExtPresenceStatus/" + json;
				var response = await restClient.GetAsync(resource);
				if (response.IsSuccessStatusCode)
				{
					var jsonResult = await response.Content.ReadAsStringAsync();
					success = JsonConvert.DeserializeObject<bool>(jsonResult);
				}
			}
			catch (Exception ex)
			{
				log.Error("UpdateExtPresenceStatus:" + ex.ToString());
			}
			return success;
		}

		/// <summary>
		/// Retrieve IP Address(es) that are currently registered to a given extension
		/// </summary>
		/// <param name="extNumber">The extension number in which to find IP address</param>
		/// <returns>a list of RegistrarRecord objects.  This contains information such as contact (IP), callid, user-agent, expiration, and timedout</returns>
		public async Task<List<RegistrarRecord>> GetRegisteredDevices(string extNumber)
		{
			var success = new List<RegistrarRecord>();

			try
			{
				var resource = "GetRegisteredDevices/" + extNumber;
				var response = await restClient.GetAsync(resource);
				if (response.IsSuccessStatusCode)
				{
					var jsonResult = await response.Content.ReadAsStringAsync();
					success = JsonConvert.DeserializeObject<List<RegistrarRecord>>(jsonResult);
				}
			}
			catch (Exception ex)
			{
				log.Error("GetRegisteredDevices:" + ex.ToString());
			}
			return success;
		}

		/// <summary>
		/// Gets the office hours schedule created in the 3CX Admin Console for the given PBX
		/// </summary>
		/// <returns>A Schedule object which contains state and time related information about the holiday, which can also include Holidays</returns>
		/// <remarks>To retrieve Holidays, call method GetOfficeHolidays()</remarks>
		public async Task<Schedule> GetGlobalOfficeHours()
		{
			Schedule schedule = new Schedule();
			try
			{
				var resource = "GetGlobalOfficeHours/";
				var response = await restClient.GetAsync(resource);
				if (response.IsSuccessStatusCode)
				{
					var jsonResult = await response.Content.ReadAsStringAsync();
					schedule = JsonConvert.DeserializeObject<Schedule>(jsonResult);
				}
			}
			catch (Exception ex)
			{
				log.Error("GetGlobalOfficeHours:" + ex.ToString());
			}
			return schedule;
		}

		/// <summary>
		/// Deletes all previously stored Holidays in the office hours schedule
		/// </summary>
		/// <returns>void</returns>
		public async Task DeleteMyHolidays()
		{
			try
			{
				string resource = "DeleteMyHolidays/";
				var response = await restClient.DeleteAsync(resource);
			}
			catch (Exception ex)
			{
				log.Error("DeleteMyHolidays:" + ex.ToString());
			}
		}

		/// <summary>
		/// Creates a single Office Holiday on the 3CX PBX, including the office hours during specified date
		/// </summary>
		/// <param name="newHoliday">The OfficeHoliday object containing holiday details</param>
		/// <returns>bool value indicating success (true) or failure (false)</returns>
		public async Task<bool> CreateOfficeHoliday(OfficeHoliday newHoliday)
		{
			bool isCreated = false;
			try
			{
				// This overwrites the caller's OfficeHoliday.Name with its encoded form, so the
				// same object must not be sent twice or reused for display.
				newHoliday.Name = EncodeBase64UTF8(newHoliday.Name);
				string json = JsonConvert.SerializeObject(newHoliday);
				string jsonPayload = BuildJsonParameterList(new List<string>() { "newHoliday", json });
				// The whole parameter text is encoded again and used both as the path segment and
				// as the request body.
				string encodedString = EncodeBase64UTF8(jsonPayload);
				string resource = "CreateOfficeHoliday/" + encodedString;
				var response = await restClient.PostAsync(resource, new StringContent(encodedString));
				if (response.IsSuccessStatusCode)
				{
					var jsonResult = await response.Content.ReadAsStringAsync();
					isCreated = JsonConvert.DeserializeObject<bool>(jsonResult);
				}
			}
			catch (Exception ex)
			{
				log.Error("CreateOfficeHoliday:" + ex.ToString());
			}
			return isCreated;
		}

		/// <summary>
		/// Retrieves the override state of the global office hours of the phone system
		/// </summary>
		/// <returns>Integer value indicating override state.  0=Open 1=Closed 2=Default</returns>
		public async Task<string> OverrideOfficeState()
		{
			string result = string.Empty;
			try
			{
				string resource = "GetOverrideOfficeState/";
				var response = await restClient.GetAsync(resource);
				if (response.IsSuccessStatusCode)
				{
					var jsonResult = await response.Content.ReadAsStringAsync();
					result = JsonConvert.DeserializeObject<string>(jsonResult);
				}
			}
			catch (Exception ex)
			{
				log.Error("OverrideOfficeState:" + ex.ToString());
				// On an exception, the result is "Error" rather than empty, which lets callers
				// tell a thrown failure apart from a non-success status.
				result = "Error";
			}
			return result;
		}

		/// <summary>
		/// Overrides the office state templat based on override param
		/// </summary>
		public async Task<string> OverrideOfficeState(string newstate)
		{
			string result = string.Empty;
			try
			{
				string json = BuildJsonParameterList(new List<string>() { "state", newstate });
				string resource = "PutOverrideOfficeState/";
				var response = await restClient.PutAsync(resource, new StringContent(json));
				if (response.IsSuccessStatusCode)
				{
					var jsonResult = await response.Content.ReadAsStringAsync();
					result = JsonConvert.DeserializeObject<string>(jsonResult);
				}
			}
			catch (Exception ex)
			{
				log.Error("OverrideOfficeState:" + ex.ToString());
				result = "Error";
			}
			return result;
		}

		/// <summary>
		/// Gets a list of Office Holiday objects from the 3CX PBX
		/// </summary>
		/// <returns>OfficeHoliday object</returns>
		public async Task<OfficeHoliday[]> GetOfficeHolidays()
		{
			try
			{
				string resource = "GetOfficeHolidays/";
				var response = await restClient.GetAsync(resource);
				if (response.IsSuccessStatusCode)
				{
					var jsonResult = await response.Content.ReadAsStringAsync();
					return JsonConvert.DeserializeObject<OfficeHoliday[]>(jsonResult);
				}
			}
			catch (Exception ex)
			{
				log.Error("GetOfficeHolidays:" + ex.ToString());
			}
			// Returns an empty array, not null, when the request fails.
			return new OfficeHoliday[0];
		}

		/// <summary>
		/// Determines whether today or a specified date is a holiday for a given PBX instance
		/// </summary>
		/// <param name="holidayDate">Defaults to today, but can be any specified date.</param>
		/// <returns>Boolean value if today is a holiday (True) or not (False)</returns>
		public async Task<bool> IsHoliday(DateTime holidayDate)
		{
			bool isHoliday = false;
			try
			{
				// The ticks are relabelled as UTC without any time-zone conversion, so the
				// wall-clock value sent equals the value passed in, whatever its Kind.
				DateTime utcDate = new DateTime(holidayDate.Ticks, DateTimeKind.Utc);
				// The "o" round-trip format gives an ISO 8601 text ending in Z, which is then
				// Base64-encoded into the path.
				string dateText = utcDate.ToString("o");
				string encodedDateString = EncodeBase64UTF8(dateText);
				string resource = "IsHoliday/" + encodedDateString;
				var response = await restClient.GetAsync(resource);
				if (response.IsSuccessStatusCode)
				{
					var jsonResult = await response.Content.ReadAsStringAsync();
					isHoliday = JsonConvert.DeserializeObject<bool>(jsonResult);
				}
			}
			catch (Exception ex)
			{
				log.Error("IsHoliday:" + ex.ToString());
			}
			return isHoliday;
		}


		/// <summary>
		/// Add an extension to a group
		/// </summary>
		/// <param name="groupName">name of group to add the extension to</param>
		/// <param name="extension">number of the extension to add</param>
		/// <returns>boolean value indicating success (true) or failure (false)</returns>
		public async Task<bool> AddMemberToGroup(string groupName, string extension)
		{
			bool success = false;
			try
			{
				string json = BuildJsonParameterList(new List<string>() { "groupName", groupName, "extension", extension });

				string resource = "AddMemberToGroup/" + json;
				var response = await restClient.GetAsync(resource);
				if (response.IsSuccessStatusCode)
				{
					var jsonResult = await response.Content.ReadAsStringAsync();
					success = JsonConvert.DeserializeObject<bool>(jsonResult);
				}
			}
			catch (Exception ex)
			{
				log.Error("AddMemberToGroup:" + ex.ToString());
			}
			return success;
		}

		/// <summary>
		/// Remove an extension from a group
		/// </summary>
		/// <param name="groupName">name of group to remove the extension from</param>
		/// <param name="extension">number of the extension to remove</param>
		/// <returns>boolean value indicating success (true) or failure (false)</returns>
		public async Task<bool> RemoveMemberFromGroup(string groupName, string extension)
		{
			bool success = false;
			try
			{
				string json = BuildJsonParameterList(new List<string>() { "groupName", groupName, "extension", extension });

				string resource = "RemoveMemberFromGroup/" + json;
				var response = await restClient.GetAsync(resource);
				if (response.IsSuccessStatusCode)
				{
					var jsonResult = await response.Content.ReadAsStringAsync();
					success = JsonConvert.DeserializeObject<bool>(jsonResult);
				}
			}
			catch (Exception ex)
			{
				log.Error("RemoveMemberFromGroup:" + ex.ToString());
			}

			return success;
		}

		/// <summary>
		/// Get a list of OutboundRule objects.  An OutboundRule represents each record in the outbound rules table in the Admin Console.
		/// </summary>
		/// <returns>List of OutboundRule objects</returns>
		public async Task<List<OutboundRule>> GetOutboundRules()
		{
			List<OutboundRule> outboundRuleList = new List<OutboundRule>();
			try
			{
				string resource = "GetOutboundRules/";
				var response = await restClient.GetAsync(resource);
				if (response.IsSuccessStatusCode)
				{
					var jsonResult = await response.Content.ReadAsStringAsync();
					outboundRuleList = JsonConvert.DeserializeObject<List<OutboundRule>>(jsonResult);
				}
			}
			catch (Exception ex)
			{
				log.Error("GetOutboundRules:" + ex.ToString());
			}
			return outboundRuleList;
		}

		/// <summary>
		/// Gets the all groups intalled on the 3CX host.
		/// </summary>
		/// <returns>a list of Group objects</returns>
		public async Task<List<Group>> GetExtensionGroups(int cloneDepth)
		{
			List<Group> extGroups = new List<Data.TcxClones.Group>();

			try
			{
				var resource = string.Format("GetExtensionGroups/{0}", cloneDepth);
				var response = await restClient.GetAsync(resource);
				if (response.IsSuccessStatusCode)
				{
					var jsonResult = await response.Content.ReadAsStringAsync();
					extGroups = JsonConvert.DeserializeObject<List<Group>>(jsonResult);
				}
			}
			catch (Exception ex)
			{
				log.Error("GetExtensionGroups:" + ex.ToString());
			}
			return extGroups;
		}

		public async Task<List<RingGroup>> GetRingGroups()
		{
			var extGroups = new List<Data.TcxClones.RingGroup>();

			try
			{
				var resource = "GetRingGroups/";
				var response = await restClient.GetAsync(resource);
				if (response.IsSuccessStatusCode)
				{
					var jsonResult = await response.Content.ReadAsStringAsync();
					extGroups = JsonConvert.DeserializeObject<List<RingGroup>>(jsonResult);
				}
			}
			catch (Exception ex)
			{
				log.Error("GetRingGroups:" + ex.ToString());
			}

			return extGroups;
		}

		public async Task<bool> AddMemberToRingGroup(string ringGroupNumber, string extension)
		{
			bool success = false;

			try
			{
				string json = BuildJsonParameterList(new List<string>() { "ringGroupNumber", ringGroupNumber, "extension", extension });

				string resource = "AddMemberToRingGroup/" + json;
				var response = await restClient.GetAsync(resource);
				if (response.IsSuccessStatusCode)
				{
					var jsonResult = await response.Content.ReadAsStringAsync();
					success = JsonConvert.DeserializeObject<bool>(jsonResult);
				}
			}
			catch (Exception ex)
			{
				log.Error("AddMemberToRingGroup:" + ex.ToString());
			}

			return success;
		}

		public async Task<bool> RemoveMemberFromRingGroup(string ringGroupNumber, string extension)
		{
			bool success = false;

			try
			{
				string json = BuildJsonParameterList(new List<string>() { "ringGroupNumber", ringGroupNumber, "extension", extension });

				string resource = "RemoveMemberFromRingGroup/" + json;
				var response = await restClient.GetAsync(resource);
				if (response.IsSuccessStatusCode)
				{
					var jsonResult = await response.Content.ReadAsStringAsync();
					success = JsonConvert.DeserializeObject<bool>(jsonResult);
				}
			}
			catch (Exception ex)
			{
				log.Error("RemoveMemberFromRingGroup:" + ex.ToString());
			}

			return success;
		}

		public async Task<List<string>> GetGroupMembership(string groupName)
		{
			List<string> groupMembership = new List<string>();
			try
			{
				//Can't pass forward slashes via FromBody attribute
				var resource = "GetGroupMembership/" + groupName + "/";
				var response = await restClient.GetAsync(resource);
				if (response.IsSuccessStatusCode)
				{
					var jsonResult = await response.Content.ReadAsStringAsync();
					groupMembership = JsonConvert.DeserializeObject<List<string>>(jsonResult);
				}
			}
			catch (Exception ex)
			{
				log.Error("GetGroupMembership:" + ex.ToString());
			}
			return groupMembership;
		}

		public async Task<List<GroupMemberExtension>> GetGroupMembers(string groupName, int cloneDepth)
		{
			List<GroupMemberExtension> groupMembers = new List<GroupMemberExtension>();
			try
			{
				string json = BuildJsonParameterList(new List<string>() { "groupName", groupName, "cloneDepth", cloneDepth.ToString() });

				var resource = "GetGroupMembers/" + json;
				var response = await restClient.GetAsync(resource);
				if (response.IsSuccessStatusCode)
				{
					var jsonResult = await response.Content.ReadAsStringAsync();
					groupMembers = JsonConvert.DeserializeObject<List<GroupMemberExtension>>(jsonResult);
				}
			}
			catch (Exception ex)
			{
				log.Error("GetGroupMembers:" + ex.ToString());
			}
			return groupMembers;
		}

		public async Task<List<Extension>> GetGroupMembersExtension(string groupName)
		{
			List<Extension> groupMembersExtension = new List<Data.TcxClones.Extension>();
			try
			{
				//Can't pass forward slashes via FromBody attribute
				var resource = "GetGroupMembersExtension/" + groupName;
				var response = await restClient.GetAsync(resource);
				if (response.IsSuccessStatusCode)
				{
					var jsonResult = await response.Content.ReadAsStringAsync();
					groupMembersExtension = JsonConvert.DeserializeObject<List<Extension>>(jsonResult);
				}
			}
			catch (Exception ex)
			{
				log.Error("GetGroupMembersExtension:" + ex.ToString());
			}
			return groupMembersExtension;
		}

		/// <summary>
		/// Gets a list of groups that the extension is assigned to
		/// </summary>
		/// <param name="extNumber">The extension number to filter on, or null if all</param>
		/// <param name="managerOnly">whether show only manager rows, or all rows</param>
		public async Task<List<Group>> GetMyGroups(string extNumber, bool managerOnly, int cloneDepth)
		{
			var myGroups = new List<Data.TcxClones.Group>();
			try
			{
				string json = BuildJsonParameterList(new List<string>() { "extNumber", extNumber, "managerOnly", managerOnly.ToString(), "cloneDepth", cloneDepth.ToString() });

				var resource = "GetMyGroups/" + json;
				var response = await restClient.GetAsync(resource);
				if (response.IsSuccessStatusCode)
				{
					var jsonResult = await response.Content.ReadAsStringAsync();
					myGroups = JsonConvert.DeserializeObject<List<Group>>(jsonResult);
				}
			}
			catch (Exception ex)
			{
				log.Error("GetMyGroups:" + ex.ToString());
			}
			return myGroups;
		}

		/// <summary>
		/// Gets the original inbound IVR/extension/queue number associated with a given inbound call ID
		/// </summary>
		/// <param name="mainCallID">The main call ID of the inbound call</param>
		/// <returns>The number of the entity that originated an inbound call</returns>
		public async Task<string> GetOriginalDestinationByCallID(uint mainCallID)
		{
			string success = string.Empty;

			try
			{
				var resource = string.Format("GetOriginalDestinationByCallID/{0}", mainCallID);
				var response = await restClient.GetAsync(resource);
				if (response.IsSuccessStatusCode)
				{
					var jsonResult = await response.Content.ReadAsStringAsync();
					success = JsonConvert.DeserializeObject<string>(jsonResult);
				}
			}
			catch (Exception ex)
			{
				log.Error("GetOriginalDestinationByCallID:" + ex.ToString());
			}
			return success;
		}

		/// <summary>
		/// Gets the active connection that matches an internal extension and an external number
		/// </summary>
		/// <param name="internalExtension">The internal extension of the call</param>
		/// <param name="externalNumber">The external number of the call</param>
		/// <returns>The matching ActiveConnection object</returns>
		public async Task<ActiveConnection> GetMatchingCall(string internalExtension, string externalNumber)
		{
			var ac = new ActiveConnection();

			try
			{
				string json = BuildJsonParameterList(new List<string>() { "internalExtension", internalExtension, "externalNumber", externalNumber });

				var resource = "GetMatchingCall/" + json;
				var response = await restClient.GetAsync(resource);
				if (response.IsSuccessStatusCode)
				{
					var jsonResult = await response.Content.ReadAsStringAsync();
					ac = JsonConvert.DeserializeObject<ActiveConnection>(jsonResult);
				}
			}
			catch (Exception ex)
			{
				log.Error("GetMatchingCall:" + ex.ToString());
			}
			return ac;
		}

		/// <summary>
		/// Retrives a list of all activeConnections on PBX.
		/// </summary>
		public async Task<List<ActiveConnection>> GetActiveConnectionsByRingGroup(int cloneDepth)
		{
			var activeCon = new List<Data.TcxClones.ActiveConnection>();
			try
			{
				var resource = string.Format("GetActiveConnectionsByRingGroup/{0}", cloneDepth);
				var response = await restClient.GetAsync(resource);
				if (response.IsSuccessStatusCode)
				{
					var jsonResult = await response.Content.ReadAsStringAsync();
					activeCon = JsonConvert.DeserializeObject<List<ActiveConnection>>(jsonResult);
				}
			}
			catch (Exception ex)
			{
				log.Error("GetActiveConnectionsByRingGroup:" + ex.ToString());
			}
			return activeCon;
		}

		public async Task<List<ActiveConnection>> GetAgentActiveConnection(string callerId, string agentExtension)
		{
			var activeCon = new List<Data.TcxClones.ActiveConnection>();
			try
			{
				string json = BuildJsonParameterList(new List<string>() { "callerId", callerId, "agentExtension", agentExtension });

				string resource = "GetAgentActiveConnection/" + json;
				var response = await restClient.GetAsync(resource);
				if (response.IsSuccessStatusCode)
				{
					var jsonResult = await response.Content.ReadAsStringAsync();
					activeCon = JsonConvert.DeserializeObject<List<ActiveConnection>>(jsonResult);
				}
			}
			catch (Exception ex)
			{
				log.Error("GetAgentActiveConnection:" + ex.ToString());
			}
			return activeCon;
		}

		/// <summary>
		/// Retrives a list of all activeConnections on PBX.
		/// </summary>
		public async Task<List<ActiveConnection>> GetActiveConnection(int cloneDepth)
		{
			var activeCon = new List<Data.TcxClones.ActiveConnection>();
			try
			{
				var resource = string.Format("GetActiveConnection/{0}", cloneDepth);

				var response = await restClient.GetAsync(resource);
				if (response.IsSuccessStatusCode)
				{
					var jsonResult = await response.Content.ReadAsStringAsync();
					activeCon = JsonConvert.DeserializeObject<List<ActiveConnection>>(jsonResult);
				}
			}
			catch (Exception ex)
			{
				log.Error("GetActiveConnection:" + ex.ToString());
			}
			return activeCon;
		}

		/// <summary>
		/// Gets a list of all active connections
		/// </summary>
		/// <returns>a list of Activeconnection objects</returns>
		public async Task<List<ActiveConnection>> GetActiveConnectionsByNumber(string extNumber, ConnectionStatus filterByStatus, int cloneDepth)
		{
			var activeCon = new List<Data.TcxClones.ActiveConnection>();
			try
			{
				string json = BuildJsonParameterList(new List<string>() { "extNumber", extNumber, "filterByStatus", filterByStatus.ToString(), "cloneDepth", cloneDepth.ToString() });

				string resource = "GetActiveConnectionsByNumber/" + json;
				var response = await restClient.GetAsync(resource);
				if (response.IsSuccessStatusCode)
				{
					var jsonResult = await response.Content.ReadAsStringAsync();
					activeCon = JsonConvert.DeserializeObject<List<ActiveConnection>>(jsonResult);
				}
			}
			catch (Exception ex)
			{
				log.Error("GetActiveConnectionsByNumber:" + ex.ToString());
			}
			return activeCon;
		}

		/// <summary>
		/// Gets a list of all active conversations by an IVR
		/// </summary>
		/// <param name="IVRNumber">Number of the IVR to filter</param>
		/// <param name="ExternalParty">Phone number of the caller</param>
		/// <returns>a list of Activeconnection objects</returns>
		public async Task<List<ActiveConnection>> GetActiveConnectionsByIVR(string IVRNumber, string ExternalParty)
		{
			// Unlike the other connection queries, this returns null rather than an empty list
			// when the request fails.
			List<ActiveConnection> activeCon = null;
			try
			{
				string json = BuildJsonParameterList(new List<string>() { "IVRNumber", IVRNumber, "ExternalParty", ExternalParty });

				string resource = "GetActiveConnectionsByIVR/" + json;
				var response = await restClient.GetAsync(resource);
				if (response.IsSuccessStatusCode)
				{
					var jsonResult = await response.Content.ReadAsStringAsync();
					activeCon = JsonConvert.DeserializeObject<List<ActiveConnection>>(jsonResult);
				}
			}
			catch (Exception ex)
			{
				log.Error("GetActiveConnectionsByIVR:" + ex.ToString());
			}
			return activeCon;
		}

		/// <summary>
		/// Gets a list of all active connections (with no status filter)
		/// </summary>
		/// <returns>a list of Activeconnection objects</returns>
		public async Task<List<ActiveConnection>> GetAllActiveConnectionsEverywhere(int cloneDepth)
		{
			List<ActiveConnection> activeCon = new List<Data.TcxClones.ActiveConnection>();
			try
			{
				// ConnectionStatus.Undefined is passed as the no-filter value.
				activeCon = await GetAllActiveConnectionsEverywhere(ConnectionStatus.Undefined, cloneDepth);
			}
			catch (Exception ex)
			{
				log.Error("GetAllActiveConnectionsEverywhere:" + ex.ToString());
			}
			return activeCon;
		}

		/// <summary>
		/// Gets a list of all active connections
		/// </summary>
		/// <param name="filterByStatus">Status filter to apply</param>
		/// <returns>a list of Activeconnection objects</returns>
		public async Task<List<ActiveConnection>> GetAllActiveConnectionsEverywhere(ConnectionStatus filterByStatus, int cloneDepth)
		{
			var activeCon = new List<Data.TcxClones.ActiveConnection>();
			try
			{
				string json = BuildJsonParameterList(new List<string>() { "filterByStatus", filterByStatus.ToString(), "cloneDepth", cloneDepth.ToString() });

				string resource = "GetAllActiveConnectionsEverywhere/" + json;
				var response = await restClient.GetAsync(resource);
				if (response.IsSuccessStatusCode)
				{
					var jsonResult = await response.Content.ReadAsStringAsync();
					activeCon = JsonConvert.DeserializeObject<List<ActiveConnection>>(jsonResult);
				}
			}
			catch (Exception ex)
			{
				log.Error("GetAllActiveConnectionsEverywhere:" + ex.ToString());
			}
			return activeCon;
		}

		public async Task<List<ActiveConnection>> GetActiveConnectionsByExternalNumber(string externalNumber, int cloneDepth)
		{
			var activeCon = new List<Data.TcxClones.ActiveConnection>();

			try
			{
				string json = BuildJsonParameterList(new List<string>() { "number", externalNumber, "cloneDepth", cloneDepth.ToString() });

				string resource = "GetActiveConnectionsByExternalNumber/" + json;
				var response = await restClient.GetAsync(resource);
				if (response.IsSuccessStatusCode)
				{
					var jsonResult = await response.Content.ReadAsStringAsync();
					activeCon = JsonConvert.DeserializeObject<List<ActiveConnection>>(jsonResult);
				}
			}
			catch (Exception ex)
			{
				log.Error("GetActiveConnectionsByExternalNumber:" + ex.ToString());
			}
			return activeCon;
		}

		/// <summary>
		/// The default filter is Connected with clone depth 3. A result of 0 means no call was
		/// found or the request failed.
		/// </summary>
		public async Task<int> GetConnectedCallId(string ext, ConnectionStatus filterByStatus = ConnectionStatus.Connected, int cloneDepth = 3)
		{
			int callId = 0;
			try
			{
				string json = BuildJsonParameterList(new List<string>() { "ext", ext, "filterByStatus", filterByStatus.ToString(), "cloneDepth", cloneDepth.ToString() });

				string resource = "GetConnectedCallId/" + json;
				var response = await restClient.GetAsync(resource);
				if (response.IsSuccessStatusCode)
				{
					var jsonResult = await response.Content.ReadAsStringAsync();
					callId = JsonConvert.DeserializeObject<int>(jsonResult);
				}
			}
			catch (Exception ex)
			{
				log.Error("GetConnectedCallId:" + ex.ToString());
			}
			return callId;
		}

		public async Task<int> GetConnectedId(string ext, ConnectionStatus filterByStatus = ConnectionStatus.Connected)
		{
			int id = 0;
			try
			{
				string json = BuildJsonParameterList(new List<string>() { "ext", ext, "filterByStatus", filterByStatus.ToString() });

				string resource = "GetConnectedId/" + json;
				var response = await restClient.GetAsync(resource);
				if (response.IsSuccessStatusCode)
				{
					var jsonResult = await response.Content.ReadAsStringAsync();
					id = JsonConvert.DeserializeObject<int>(jsonResult);
				}
			}
			catch (Exception ex)
			{
				log.Error("GetConnectedId:" + ex.ToString());
			}
			return id;
		}

		/// <summary>
		/// Gets a list of ActiveConnection objects inbound on a Queue
		/// </summary>
		/// <returns>List of ActiveConnections</returns>
		public async Task<List<ActiveConnection>> GetActiveConnectionsByQueue()
		{
			List<ActiveConnection> activeCon = new List<Data.TcxClones.ActiveConnection>();
			try
			{
				string resource = "GetActiveConnectionsByQueue/";
				var response = await restClient.GetAsync(resource);
				if (response.IsSuccessStatusCode)
				{
					var jsonResult = await response.Content.ReadAsStringAsync();
					activeCon = JsonConvert.DeserializeObject<List<ActiveConnection>>(jsonResult);
				}
			}
			catch (Exception ex)
			{
				log.Error("GetActiveConnectionsByQueue:" + ex.ToString());
			}
			return activeCon;
		}

		/// <summary>
		/// Calls parameter endpoint on 3CX API to get full folder path of Voice Recordings folder.
		/// </summary>
		/// <returns>
		/// full folder on 3CX host containing voice recordings
		/// </returns>
		public async Task<string> GetRecordingRootPath()
		{
			var success = string.Empty;
			try
			{
				var resource = "GetRecordingRootPath/";

				var response = await restClient.GetAsync(resource);
				if (response.IsSuccessStatusCode)
				{
					var jsonResult = await response.Content.ReadAsStringAsync();
					success = JsonConvert.DeserializeObject<string>(jsonResult);
				}
			}
			catch (Exception ex)
			{
				log.Error("GetRecordingRootPath:" + ex.ToString());
			}
			return success;
		}

		/// <summary>
		/// Calls parameter endpoint on 3CX API to get full folder path of Voicemail folder.
		/// </summary>
		/// <returns>
		/// full folder on 3CX host containing voicemail messages
		/// </returns>
		public async Task<string> GetVoicemailRootPath()
		{
			var success = string.Empty;
			try
			{
				var resource = "GetVoicemailRootPath/";

				var response = await restClient.GetAsync(resource);
				if (response.IsSuccessStatusCode)
				{
					var jsonResult = await response.Content.ReadAsStringAsync();
					success = JsonConvert.DeserializeObject<string>(jsonResult);
				}
			}
			catch (Exception ex)
			{
				log.Error("GetVoicemailRootPath:" + ex.ToString());
			}
			return success;
		}

		/// <summary>
		/// Calls parameter endpoint on 3CX API to get full folder path for csv call data report.
		/// </summary>
		/// <returns>
		/// full folder on 3CX host containing self ID csv
		/// </returns>
		public async Task<string> GetSelfIdRootPath()
		{
			var success = string.Empty;
			try
			{
				var resource = "GetSelfIdRootPath/";

				var response = await restClient.GetAsync(resource);
				if (response.IsSuccessStatusCode)
				{
					var jsonResult = await response.Content.ReadAsStringAsync();
					success = JsonConvert.DeserializeObject<string>(jsonResult);
				}
			}
			catch (Exception ex)
			{
				log.Error("GetSelfIdRootPath:" + ex.ToString());
			}
			return success;
		}

		/// <summary>
		/// Calls parameter endpoint on 3CX API to get full folder path of the CFD Voice-App root folder.
		/// </summary>
		/// <returns>
		/// full folder on 3CX host containing CFD Voice-App root folder
		/// </returns>
		public async Task<string> GetCFDVoiceAppRootPath()
		{
			var success = string.Empty;
			try
			{
				var resource = "GetCFDVoiceAppRootPath/";

				var response = await restClient.GetAsync(resource);
				if (response.IsSuccessStatusCode)
				{
					success = await response.Content.ReadAsStringAsync();
					success = success.ToString();
				}
			}
			catch (Exception ex)
			{
				log.Error("GetCFDVoiceAppRootPath:" + ex.ToString());
			}
			return success;
		}

		/// <summary>
		/// Calls parameter endpoint on 3CX API to get full folder path of the Prompts folder.
		/// </summary>
		/// <returns>
		/// full folder on 3CX host containing Prompts folder
		/// </returns>
		public async Task<string> GetPromptsPath()
		{
			var success = string.Empty;
			try
			{
				var resource = "GetPromptsPath/";

				var response = await restClient.GetAsync(resource);
				if (response.IsSuccessStatusCode)
				{
					success = await response.Content.ReadAsStringAsync();
					success = success.ToString();
				}
			}
			catch (Exception ex)
			{
				log.Error("GetPromptsPath:" + ex.ToString());
			}
			return success;
		}

		/// <summary>
		/// Calls parameter endpoint on 3CX API to get full folder path for Cdr folder.
		/// </summary>
		/// <returns>
		/// full folder on 3CX host containing Cdr folder
		/// </returns>
		public async Task<string> GetCdrPath()
		{
			var success = string.Empty;
			try
			{
				var resource = "GetCdrPath/";
				var response = await restClient.GetAsync(resource);
				if (response.IsSuccessStatusCode)
				{
					var jsonResult = await response.Content.ReadAsStringAsync();
					success = JsonConvert.DeserializeObject<string>(jsonResult);
				}
			}
			catch (Exception ex)
			{
				log.Error("GetCdrPath:" + ex.ToString());
			}
			return success;
		}

		public async Task<bool> SetCdrSettings()
		{
			bool status = false;
			try
			{
				var resource = "SetCdrSettings/";
				var response = await restClient.GetAsync(resource);
				if (response.IsSuccessStatusCode)
				{
					var jsonResult = await response.Content.ReadAsStringAsync();
					status = JsonConvert.DeserializeObject<bool>(jsonResult);
				}
			}
			catch (Exception ex)
			{
				log.Error("SetCdrSettings:" + ex.ToString());
			}
			return status;
		}

		/// <summary>
		/// Calls parameter endpoint on 3CX API to get full folder path for root folder for 3CX binary files.
		/// </summary>
		/// <returns>
		/// full folder on 3CX host containing 3CX root bin path
		/// </returns>
		public async Task<string> Get3cxBinPath()
		{
			var success = string.Empty;
			try
			{
				var resource = "Get3cxBinPath/";

				var response = await restClient.GetAsync(resource);
				if (response.IsSuccessStatusCode)
				{
					var jsonResult = await response.Content.ReadAsStringAsync();
					success = JsonConvert.DeserializeObject<string>(jsonResult);
				}
			}
			catch (Exception ex)
			{
				log.Error("Get3cxBinPath:" + ex.ToString());
			}
			return success;
		}

		public async Task<bool> AnswerCall(string agentExtension)
		{
			bool success = false;

			try
			{
				var resource = "AnswerCall/" + agentExtension;
				var response = await restClient.GetAsync(resource);
				if (response.IsSuccessStatusCode)
				{
					var jsonResult = await response.Content.ReadAsStringAsync();
					success = JsonConvert.DeserializeObject<bool>(jsonResult);
				}
			}
			catch (Exception ex)
			{
				log.Error("AnswerCall:" + ex.ToString());
			}
			return success;
		}

		public async Task<string> GetCurrentUserStatus(string agentExtension)
		{
			string success = string.Empty;

			try
			{
				var resource = "GetCurrentUserStatus/" + agentExtension;
				var response = await restClient.GetAsync(resource);
				if (response.IsSuccessStatusCode)
				{
					var jsonResult = await response.Content.ReadAsStringAsync();
					success = JsonConvert.DeserializeObject<string>(jsonResult);
				}
			}
			catch (Exception ex)
			{
				log.Error("GetCurrentUserStatus:" + ex.ToString());
			}
			return success;
		}

		public async Task<bool> MakeCall(string dn_from, string number_to)
		{
			bool success = false;

			try
			{
				string json = BuildJsonParameterList(new List<string>() { "dn_from", dn_from, "number_to", number_to });

				var resource = "MakeCall/" + json;
				var response = await restClient.GetAsync(resource);
				if (response.IsSuccessStatusCode)
				{
					var jsonResult = await response.Content.ReadAsStringAsync();
					success = JsonConvert.DeserializeObject<bool>(jsonResult);
				}
			}
			catch (Exception ex)
			{
				log.Error("MakeCall:" + ex.ToString());
			}
			return success;
		}

		public async Task<bool> MakeCall2(string dn_from, string number_to)
		{
			bool success = false;

			try
			{
				string json = BuildJsonParameterList(new List<string>() { "dn_from", dn_from, "number_to", number_to });

				var resource = "MakeCall2/" + json;
				var response = await restClient.GetAsync(resource);
				if (response.IsSuccessStatusCode)
				{
					var jsonResult = await response.Content.ReadAsStringAsync();
					success = JsonConvert.DeserializeObject<bool>(jsonResult);
				}
			}
			catch (Exception ex)
			{
				log.Error("MakeCall2:" + ex.ToString());
			}
			return success;
		}

		public async Task<bool> MakeCall3(string dn_from, string number_to, string phone)
		{
			bool success = false;

			try
			{
				string json = BuildJsonParameterList(new List<string>() { "dn_from", dn_from, "number_to", number_to, "phone", phone });

				var resource = "MakeCall3/" + json;
				var response = await restClient.GetAsync(resource);
				if (response.IsSuccessStatusCode)
				{
					var jsonResult = await response.Content.ReadAsStringAsync();
					success = JsonConvert.DeserializeObject<bool>(jsonResult);
				}
			}
			catch (Exception ex)
			{
				log.Error("MakeCall3:" + ex.ToString());
			}
			return success;
		}

		/// <summary>
		/// Make a new call to destNumber and play a .wav file on opposite leg
		/// </summary>
		public async Task<bool> MakeCallPlayFile(string phoneNumber, string wavFile)
		{
			bool success = false;
			try
			{
				wavFile = EncodeBase64UTF8(wavFile);
				string json = BuildJsonParameterList(new List<string>() { "phoneNumber", phoneNumber, "wavFile", wavFile });

				var resource = "MakeCallPlayFile/" + json;
				var response = await restClient.GetAsync(resource);
				if (response.IsSuccessStatusCode)
				{
					var jsonResult = await response.Content.ReadAsStringAsync();
					success = JsonConvert.DeserializeObject<bool>(jsonResult);
				}
			}
			catch (Exception ex)
			{
				log.Error("MakeCallPlayFile: " + ex.ToString());
			}

			return success;
		}

		public async Task<bool> DropCall(int callId, string extNumber)
		{
			bool success = false;

			try
			{
				string json = BuildJsonParameterList(new List<string>() { "callId", callId.ToString(), "extNumber", extNumber });

				var resource = "DropCall/" + json;
				var response = await restClient.GetAsync(resource);
				if (response.IsSuccessStatusCode)
				{
					var jsonResult = await response.Content.ReadAsStringAsync();
					success = JsonConvert.DeserializeObject<bool>(jsonResult);
				}
			}
			catch (Exception ex)
			{
				log.Error("DropCall" + ex.ToString());
			}

			return success;
		}

		public async Task<bool> DropCall2(string extNumber, ConnectionStatus filterStatus)
		{
			bool success = false;

			try
			{
				string json = BuildJsonParameterList(new List<string>() { "extNumber", extNumber, "filterStatus", filterStatus.ToString() });

				var resource = "DropCall2/" + json;
				var response = await restClient.GetAsync(resource);
				if (response.IsSuccessStatusCode)
				{
					var jsonResult = await response.Content.ReadAsStringAsync();
					success = JsonConvert.DeserializeObject<bool>(jsonResult);
				}
			}
			catch (Exception ex)
			{
				log.Error("DropCall2" + ex.ToString());
			}

			return success;
		}

		public async Task<bool> DropCall3(ActiveConnection ac)
		{
			bool success = false;

			try
			{
				string acString = JsonConvert.SerializeObject(ac);
				acString = EncodeBase64UTF8(acString);
				string json = BuildJsonParameterList(new List<string>() { "ac", acString });

				var resource = "DropCall3/" + json;
				var response = await restClient.GetAsync(resource);
				if (response.IsSuccessStatusCode)
				{
					var jsonResult = await response.Content.ReadAsStringAsync();
					success = JsonConvert.DeserializeObject<bool>(jsonResult);
				}
			}
			catch (Exception ex)
			{
				log.Error("DropCall3" + ex.ToString());
			}

			return success;
		}

		public async Task<bool> DropCallWithExtension(string extNumber)
		{
			bool success = false;

			try
			{
				var resource = "DropCallWithExtension/" + extNumber;
				var response = await restClient.GetAsync(resource);
				if (response.IsSuccessStatusCode)
				{
					var jsonResult = await response.Content.ReadAsStringAsync();
					success = JsonConvert.DeserializeObject<bool>(jsonResult);
				}
			}
			catch (Exception ex)
			{
				log.Error("DropCallWithExtension" + ex.ToString());
			}

			return success;
		}

		public async Task<bool> TransferCall(string ext, string toNumber, ConnectionStatus filterStatus)
		{
			bool success = false;

			try
			{
				string json = BuildJsonParameterList(new List<string>() { "ext", ext, "toNumber", toNumber, "filterStatus", filterStatus.ToString() });

				var resource = "TransferCall/" + json;
				var response = await restClient.GetAsync(resource);
				if (response.IsSuccessStatusCode)
				{
					var jsonResult = await response.Content.ReadAsStringAsync();
					success = JsonConvert.DeserializeObject<bool>(jsonResult);
				}
			}
			catch (Exception ex)
			{
				log.Error("TransferCall" + ex.ToString());
			}

			return success;
		}

		public async Task<bool> TransferCall2(string extNumber, string toNumber)
		{
			bool success = false;

			try
			{
				string json = BuildJsonParameterList(new List<string>() { "extNumber", extNumber, "toNumber", toNumber });

				var resource = "TransferCall2/" + json;
				var response = await restClient.GetAsync(resource);
				if (response.IsSuccessStatusCode)
				{
					var jsonResult = await response.Content.ReadAsStringAsync();
					success = JsonConvert.DeserializeObject<bool>(jsonResult);
				}
			}
			catch (Exception ex)
			{
				log.Error("TransferCall2" + ex.ToString());
			}

			return success;
		}

		public async Task<bool> TransferCall3(string extNumber, string toNumber)
		{
			bool success = false;

			try
			{
				string json = BuildJsonParameterList(new List<string>() { "extNumber", extNumber, "toNumber", toNumber });

				var resource = "TransferCall3/" + json;
				var response = await restClient.GetAsync(resource);
				if (response.IsSuccessStatusCode)
				{
					var jsonResult = await response.Content.ReadAsStringAsync();
					success = JsonConvert.DeserializeObject<bool>(jsonResult);
				}
			}
			catch (Exception ex)
			{
				log.Error("TransferCall3" + ex.ToString());
			}

			return success;
		}

		public async Task<bool> BargeInCall(string bargeInWithExt, string activeCallExt)
		{
			bool success = false;
			try
			{
				string json = BuildJsonParameterList(new List<string>() { "bargeInWithExt", bargeInWithExt, "activeCallExt", activeCallExt });

				var resource = "BargeInCall/" + json;
				var response = await restClient.GetAsync(resource);
				if (response.IsSuccessStatusCode)
				{
					var jsonResult = await response.Content.ReadAsStringAsync();
					success = JsonConvert.DeserializeObject<bool>(jsonResult);
				}
			}
			catch (Exception ex)
			{
				log.Error("BargeInCall" + ex.ToString());
			}

			return success;
		}

		public async Task<bool> Listen2(int callId, string extNumber)
		{
			bool success = false;

			try
			{
				string json = BuildJsonParameterList(new List<string>() { "callId", callId.ToString(), "extNumber", extNumber });

				var resource = "Listen2/" + json;
				var response = await restClient.GetAsync(resource);
				if (response.IsSuccessStatusCode)
				{
					var jsonResult = await response.Content.ReadAsStringAsync();
					success = JsonConvert.DeserializeObject<bool>(jsonResult);
				}
			}
			catch (Exception ex)
			{
				log.Error(ex.ToString());
			}

			return success;
		}

		public async Task<bool> WhisperTo2(string extNumber, string whisperTo)
		{
			bool success = false;

			try
			{
				string json = BuildJsonParameterList(new List<string>() { "extNumber", extNumber, "whisperTo", whisperTo });

				var resource = "WhisperTo2/" + json;
				var response = await restClient.GetAsync(resource);
				if (response.IsSuccessStatusCode)
				{
					var jsonResult = await response.Content.ReadAsStringAsync();
					success = JsonConvert.DeserializeObject<bool>(jsonResult);
				}
			}
			catch (Exception ex)
			{
				log.Error(ex.ToString());
			}

			return success;
		}

		/// <summary>
		/// Returns the queue login status of a given extension
		/// </summary>
		public async Task<bool> IsExtensionLoggedIntoQueue(string extNumber, string queueNumber)
		{
			bool result = false;
			try
			{
				string json = BuildJsonParameterList(new List<string>() { "extNumber", extNumber, "queueNumber", queueNumber });

				string resource = "IsExtensionLoggedIntoQueue/" + json;
				var response = await restClient.GetAsync(resource);
				if (response.IsSuccessStatusCode)
				{
					var jsonResult = await response.Content.ReadAsStringAsync();
					// This parses the raw body in the same way; non-boolean text gives false.
					result = Convert.ToBoolean(jsonResult);
				}
			}
			catch (Exception ex)
			{
				log.Error(ex.ToString());
			}
			return result;
		}

		/// <summary>
		/// Gets a list of Queue Members by the Queue/Ext Number
		/// </summary>
		public async Task<List<DN>> GetQueueMembers(string extensionNumber)
		{
			List<DN> dnList = new List<DN>();

			try
			{
				var resource = "GetQueueMembers/" + extensionNumber;
				var response = await restClient.GetAsync(resource);
				if (response.IsSuccessStatusCode)
				{
					var jsonResult = await response.Content.ReadAsStringAsync();
					dnList = JsonConvert.DeserializeObject<List<DN>>(jsonResult);
				}
			}
			catch (Exception ex)
			{
				log.Error(ex.ToString());
			}

			return dnList;
		}

		/// <summary>
		/// Gets a list of all phone system queues (type = 9) in the PBX
		/// </summary>
		public async Task<List<Queue>> GetQueues(int cloneDepth)
		{
			List<Queue> queueList = new List<Data.TcxClones.Queue>();

			try
			{
				var resource = string.Format("GetQueues/{0}", cloneDepth);
				var response = await restClient.GetAsync(resource);
				if (response.IsSuccessStatusCode)
				{
					var jsonResult = await response.Content.ReadAsStringAsync();
					queueList = JsonConvert.DeserializeObject<List<Queue>>(jsonResult);
				}
			}
			catch (Exception ex)
			{
				log.Error(ex.ToString());
			}
			return queueList;
		}

		public async Task<List<Queue>> GetQueues2(int cloneDepth)
		{
			List<Queue> queueList = new List<Data.TcxClones.Queue>();

			try
			{
				var resource = string.Format("GetQueues2/{0}", cloneDepth);
				var response = await restClient.GetAsync(resource);
				if (response.IsSuccessStatusCode)
				{
					var jsonResult = await response.Content.ReadAsStringAsync();
					queueList = JsonConvert.DeserializeObject<List<Queue>>(jsonResult);
				}
			}
			catch (Exception ex)
			{
				log.Error(ex.ToString());
			}
			return queueList;
		}

		public async Task<string> GetQueuesLoggedInto(string extension)
		{
			string loggedInQueueList = string.Empty;

			try
			{
				var resource = "GetQueuesLoggedInto/" + extension;
				var response = await restClient.GetAsync(resource);
				if (response.IsSuccessStatusCode)
				{
					var jsonResult = await response.Content.ReadAsStringAsync();
					loggedInQueueList = JsonConvert.DeserializeObject<string>(jsonResult);
				}
			}
			catch (Exception ex)
			{
				log.Error(ex.ToString());
			}
			return loggedInQueueList;
		}

		/// <summary>
		/// Gets a list of Queues by Extension.
		/// </summary>
		public async Task<List<queuedetails>> GetQueuesByAgentDN(string extension)
		{
			List<queuedetails> loggedInQueueList = new List<Data.Models.queuedetails>();

			try
			{
				var resource = "GetQueuesByAgentDN/" + extension;
				var response = await restClient.GetAsync(resource);
				if (response.IsSuccessStatusCode)
				{
					var jsonResult = await response.Content.ReadAsStringAsync();
					loggedInQueueList = JsonConvert.DeserializeObject<List<queuedetails>>(jsonResult);
				}
			}
			catch (Exception ex)
			{
				log.Error(ex.ToString());
			}
			return loggedInQueueList;
		}

		/// <summary>
		/// Gain a manager role for queue extension
		/// 	if (queue.OptionalSetting["Manager"] == "owner")
		/// 		// this user is the manager of this queue
		/// </summary>
		public async Task<bool> IsQueueManager(string extNumber)
		{
			bool isQueueManager = false;

			try
			{
				var resource = "IsQueueManager/" + extNumber;
				var response = await restClient.GetAsync(resource);
				if (response.IsSuccessStatusCode)
				{
					var jsonResult = await response.Content.ReadAsStringAsync();
					isQueueManager = JsonConvert.DeserializeObject<bool>(jsonResult);
				}
			}
			catch (Exception ex)
			{
				log.Error("IsQueueManager:" + ex.ToString());
			}
			return isQueueManager;
		}

		public async Task<Queue> GetQueueExtension(string queueNumber, int cloneDepth)
		{
			Queue queue = new Data.TcxClones.Queue();

			try
			{
				string json = BuildJsonParameterList(new List<string>() { "queueNumber", queueNumber, "cloneDepth", cloneDepth.ToString() });

				string resource = "GetQueueExtension/" + json;
				var response = await restClient.GetAsync(resource);
				if (response.IsSuccessStatusCode)
				{
					var jsonResult = await response.Content.ReadAsStringAsync();
					queue = JsonConvert.DeserializeObject<Queue>(jsonResult);
				}
			}
			catch (Exception ex)
			{
				log.Error(ex.ToString());
			}
			return queue;
		}

		/// <summary>
		/// Gets a list of Queue Agents that are currently connected to a Queue
		/// </summary>
		public async Task<List<QueueAgent>> GetAvailableAgentsByQueue(string queueNumber, int cloneDepth)
		{
			List<QueueAgent> queueAgents = new List<Data.TcxClones.QueueAgent>();

			try
			{
				string json = BuildJsonParameterList(new List<string>() { "queueNumber", queueNumber, "cloneDepth", cloneDepth.ToString() });

				string resource = "GetAvailableAgentsByQueue/" + json;
				var response = await restClient.GetAsync(resource);
				if (response.IsSuccessStatusCode)
				{
					var jsonResult = await response.Content.ReadAsStringAsync();
					queueAgents = JsonConvert.DeserializeObject<List<QueueAgent>>(jsonResult);
				}
			}
			catch (Exception ex)
			{
				log.Error(ex.ToString());
			}
			return queueAgents;
		}

		/// <summary>
		/// Log into a queue
		/// </summary>
		public async Task<bool> LogIntoQueue(string extension, string logIntoTheseQueue)
		{
			bool success = false;
			try
			{
				string json = BuildJsonParameterList(new List<string>() { "extension", extension, "logIntoTheseQueue", logIntoTheseQueue });

				string resource = "LogIntoQueue/" + json;
				var response = await restClient.GetAsync(resource);
				if (response.IsSuccessStatusCode)
				{
					var jsonResult = await response.Content.ReadAsStringAsync();
					success = JsonConvert.DeserializeObject<bool>(jsonResult);
				}
			}
			catch (Exception ex)
			{
				log.Error(ex.ToString());
			}
			return success;
		}

		/// <summary>
		/// Log out of a queue
		/// </summary>
		public async Task<bool> LogOutOfQueue(string extension, string logOutTheseQueue)
		{
			bool success = false;
			try
			{
				string json = BuildJsonParameterList(new List<string>() { "extension", extension, "logOutTheseQueue", logOutTheseQueue });

				string resource = "LogOutOfQueue/" + json;
				var response = await restClient.GetAsync(resource);
				if (response.IsSuccessStatusCode)
				{
					var jsonResult = await response.Content.ReadAsStringAsync();
					success = JsonConvert.DeserializeObject<bool>(jsonResult);
				}
			}
			catch (Exception ex)
			{
				log.Error(ex.ToString());
			}
			return success;
		}

		public async Task AddMemberToQueue(string queueNumber, string extension)
		{
			try
			{
				string json = BuildJsonParameterList(new List<string>() { "queueNumber", queueNumber, "extension", extension });

				string resource = "AddMemberToQueue/" + json;
				var response = await restClient.GetAsync(resource);
			}
			catch (Exception ex)
			{
				log.Error(ex.ToString());
			}
		}

		public async Task AddMemberToQueue2(string queueNumber, string extension, string skillGroup = null)
		{
			try
			{
				string json = BuildJsonParameterList(new List<string>() { "queueNumber", queueNumber, "extension", extension, "skillGroup", skillGroup });

				string resource = "AddMemberToQueue2/" + json;
				var response = await restClient.GetAsync(resource);
			}
			catch (Exception ex)
			{
				log.Error(ex.ToString());
			}
		}

		public async Task<bool> AddAgentToQueue(string queueNumber, string agentDN, string skillGroup)
		{
			bool success = false;

			try
			{
				string json = BuildJsonParameterList(new List<string>() { "queueNumber", queueNumber, "agentDN", agentDN, "skillGroup", skillGroup });

				string resource = "AddAgentToQueue/" + json;
				var response = await restClient.GetAsync(resource);
				if (response.IsSuccessStatusCode)
				{
					var jsonResult = await response.Content.ReadAsStringAsync();
					success = JsonConvert.DeserializeObject<bool>(jsonResult);
				}
			}
			catch (Exception ex)
			{
				log.Error(ex.ToString());
			}
			return success;
		}

		/// <summary>
		/// Gets the SkillGroup of a QueueAgent
		/// </summary>
		/// <param name="queueNumber">the DN number of the queue</param>
		/// <param name="extNumber">the DN number of the Agent</param>
		/// <returns>a string value with the SkillGroup result</returns>
		public async Task<string> GetSkillGroupByQueueAgent(string queueNumber, string extNumber)
		{
			string queuesList = string.Empty;

			try
			{
				string json = BuildJsonParameterList(new List<string>() { "queueNumber", queueNumber, "extNumber", extNumber });

				string resource = "GetSkillGroupByQueueAgent/" + json;
				var response = await restClient.GetAsync(resource);
				if (response.IsSuccessStatusCode)
				{
					var jsonResult = await response.Content.ReadAsStringAsync();
					queuesList = JsonConvert.DeserializeObject<string>(jsonResult);
				}
			}
			catch (Exception ex)
			{
				log.Error(ex.ToString());
			}
			return queuesList;
		}

		/// <summary>
		/// Sets the skillgroup for an agent in queue
		/// </summary>
		/// <param name="queueNumber">the DN number of the queue</param>
		/// <param name="extNumber">the DN number of the Agent</param>
		/// <param name="skillGroup">skillGroup number, that is a string with zero index, i.e. "0"</param>
		public async Task SetSkillGroupByQueueAgent(string queueNumber, string extNumber, string skillGroup = "1")
		{
			try
			{
				string json = BuildJsonParameterList(new List<string>() { "queueNumber", queueNumber, "extNumber", extNumber,  "skillGroup", skillGroup });

				string resource = "SetSkillGroupByQueueAgent/" + json;
				// PATCH goes through RelayServicesClientHelpers.PatchAsync because HttpClient on
				// .NET Standard 2.0 has no PatchAsync method.
				var response = await RelayServicesClientHelpers.PatchAsync(restClient, resource, new StringContent(json));
				// Only the success flag is logged; the response body is not read.
				log.Information(response.IsSuccessStatusCode.ToString());
			}
			catch (Exception ex)
			{
				log.Error(ex.ToString());
			}
		}

		public async Task RemoveMemberFromQueue(string queueNumber, string extension)
		{
			try
			{
				string json = BuildJsonParameterList(new List<string>() { "queueNumber", queueNumber, "extension", extension });

				string resource = "RemoveMemberFromQueue/" + json;
				var response = await restClient.GetAsync(resource);
			}
			catch (Exception ex)
			{
				log.Error(ex.ToString());
			}
		}

		/// <summary>
		/// Removes an Agent from a Queue
		/// </summary>
		/// <param name="queueNumber">the DN number of the queue</param>
		/// <param name="extension">the DN number of the Agent</param>
		public async Task RemoveMemberFromQueue2(string queueNumber, string extension)
		{
			try
			{
				string json = BuildJsonParameterList(new List<string>() { "queueNumber", queueNumber, "agentDN", extension });

				string resource = "RemoveMemberFromQueue2/" + json;
				var response = await restClient.GetAsync(resource);
			}
			catch (Exception ex)
			{
				log.Error(ex.ToString());
			}
		}

		public async Task<bool> SetQueueStatus(string action, string agent, string queue)
		{
			bool success = false;

			try
			{
				string json = BuildJsonParameterList(new List<string>() { "action", action, "queueNumber", queue, "agent", agent });

				string resource = "SetQueueStatus/" + json;
				var response = await restClient.GetAsync(resource);
				if (response.IsSuccessStatusCode)
				{
					var jsonResult = await response.Content.ReadAsStringAsync();
					success = JsonConvert.DeserializeObject<bool>(jsonResult);
				}
			}
			catch (Exception ex)
			{
				log.Error("SetQueueStatus" + ex.ToString());
			}

			return success;
		}

		public async Task<string> CreateQueue(string queueName, string queueNumber = "")
		{
			string queueNum = string.Empty;
			try
			{
				string encodedString = EncodeBase64UTF8(queueName);
				string json = BuildJsonParameterList(new List<string>() { "queueName", encodedString, "queueNumber", queueNumber });

				string resource = "CreateQueue/" + json;
				var response = await restClient.PostAsync(resource, new StringContent(json));
				if (response.IsSuccessStatusCode)
				{
					var jsonResult = await response.Content.ReadAsStringAsync();
					queueNum = JsonConvert.DeserializeObject<string>(jsonResult);
				}
			}
			catch (Exception ex)
			{
				log.Error(ex.ToString());
			}

			return queueNum;
		}

		public async Task<bool> SetQueueIntro(string queueNumber, string audioFilePrompt)
		{
			bool isUpdated = false;
			try
			{
				string encodedString = EncodeBase64UTF8(audioFilePrompt);
				string json = BuildJsonParameterList(new List<string>() { "queueNumber", queueNumber, "audioFilePrompt", encodedString });
				string resource = "SetQueueIntro/" + json;
				var response = await RelayServicesClientHelpers.PatchAsync(restClient, resource, new StringContent(json));
				if (response.IsSuccessStatusCode)
				{
					var jsonResult = await response.Content.ReadAsStringAsync();
					isUpdated = JsonConvert.DeserializeObject<bool>(jsonResult);
				}
			}
			catch (Exception ex)
			{
				log.Error(ex.ToString());
			}
			return isUpdated;
		}

		/// <summary>
		/// Set the queue fallback destination, which is an extension to transer to upon certain unexpected disconnection events.
		/// </summary>
		/// <param name="queueNumber">Queue Number</param>
		/// <param name="fallbackExtension">Extension Number to transfer the call to</param>
		/// <returns>a boolean indicating the update status, true if success.</returns>
		/// <remarks>This property is for the Exit rules tab under the Queue in the Admin Console.</remarks>
		public async Task<bool> SetQueueFallbackDestination(string queueNumber, string fallbackExtension)
		{
			bool isUpdated = false;
			try
			{
				string json = BuildJsonParameterList(new List<string>() { "queueNumber", queueNumber, "fallbackExtension", fallbackExtension });

				string resource = "SetQueueFallbackDestination/"+json;

				var response = await RelayServicesClientHelpers.PatchAsync(restClient, resource, new StringContent(json));
				if (response.IsSuccessStatusCode)
				{
					var jsonResult = await response.Content.ReadAsStringAsync();
					isUpdated = JsonConvert.DeserializeObject<bool>(jsonResult);
				}
			}
			catch (Exception ex)
			{
				log.Error(ex.ToString());
			}
			return isUpdated;
		}

		/// <summary>
		/// Removes a queue created previously
		/// </summary>
		/// <param name="queueNumber">the number of the queue</param>
		public async Task DeleteQueue(string queueNumber)
		{
			try
			{
				string resource = "DeleteQueue/" + queueNumber;
				var response = await restClient.GetAsync(resource);
			}
			catch (Exception ex)
			{
				log.Error(ex.ToString());
			}
		}

		/// <summary>
		/// Create an IVR
		/// </summary>
		public async Task<IVR> CreateIVR(string ivrName, string ivrNumber = "", string ivrPromptFile = "", string ivrForwardType = "", string ivrTimeoutForwardDn = "", string ivrTimeout = "")
		{
			IVR ivr = new IVR();
			try
			{
				string encodedIvrName = EncodeBase64UTF8(ivrName);
				// The prompt file is always encoded. For the default empty string this gives an
				// empty string, so the key is still present.
				string encodedIvrPromptFile = EncodeBase64UTF8(ivrPromptFile);

				string json = BuildJsonParameterList(new List<string>() { "ivrName", encodedIvrName, "ivrNumber", ivrNumber, "ivrPromptFile", encodedIvrPromptFile, "ivrForwardType", ivrForwardType, "ivrTimeoutForwardDn", ivrTimeoutForwardDn, "ivrTimeout", ivrTimeout });

				string resource = "IVR/" + json;
				var response = await restClient.PostAsync(resource, new StringContent(json));
				if (response.IsSuccessStatusCode)
				{
					var jsonResult = await response.Content.ReadAsStringAsync();
					ivr = JsonConvert.DeserializeObject<IVR>(jsonResult);
				}
			}
			catch (Exception ex)
			{
				log.Error(ex.ToString());
			}

			return ivr;
		}

		/// <summary>
		/// Gets an IVR by its number
		/// </summary>
		/// <param name="ivrNumber">the number of the IVR</param>
		/// <returns>IVR datacontract</returns>
		public async Task<IVR> GetIVR(string ivrNumber)
		{
			IVR ivr = new IVR();

			try
			{
				string resource = "IVR/" + ivrNumber;
				var response = await restClient.GetAsync(resource);
				if (response.IsSuccessStatusCode)
				{
					var jsonResult = await response.Content.ReadAsStringAsync();
					ivr = JsonConvert.DeserializeObject<IVR>(jsonResult);
				}
			}
			catch (Exception ex)
			{
				log.Error(ex.ToString());
			}
			return ivr;
		}

		/// <summary>
		/// Enable's the on premise product key transcriptions for the PBX
		/// </summary>
		/// <returns>boolean value indicating whether a product key exists, and was updated (true) or not (false)</returns>
		public async Task<bool> EnableTranscriptionProduct()
		{
			bool success = false;

			try
			{
				string resource = "EnableTranscriptionProduct/";
				var response = await restClient.GetAsync(resource);
				if (response.IsSuccessStatusCode)
				{
					var jsonResult = await response.Content.ReadAsStringAsync();
					success = JsonConvert.DeserializeObject<bool>(jsonResult);
				}
			}
			catch (Exception ex)
			{
				log.Error(ex.ToString());
			}
			return success;
		}

		/// <summary>
		/// Process wav audio file to text transcriptions
		/// </summary>
		public async Task<bool> ProcessWavFileTranscription(string wavFilePath, string locale, bool filterBadWords)
		{
			bool success = false;

			try
			{
				string json = BuildJsonParameterList(new List<string>() { "wavFilePath", wavFilePath, "locale", locale, "filterBadWords", filterBadWords.ToString() });

				string resource = "ProcessWavFileTranscription/" + json;
				var response = await restClient.GetAsync(resource);
				if (response.IsSuccessStatusCode)
				{
					var jsonResult = await response.Content.ReadAsStringAsync();
					success = JsonConvert.DeserializeObject<bool>(jsonResult);
				}
			}
			catch (Exception ex)
			{
				log.Error(ex.ToString());
			}
			return success;
		}

		/// <summary>
		/// Gets the current per minute price for call transcriptions
		/// </summary>
		public async Task<decimal> GetCurrentTrascriptionPrice()
		{
			// A value of -1 means no price was returned, which keeps it apart from a real price of
			// zero.
			decimal success = decimal.MinusOne;

			try
			{
				string resource = "ProcessWavFileTranscription/";
				var response = await restClient.GetAsync(resource);
				if (response.IsSuccessStatusCode)
				{
					var jsonResult = await response.Content.ReadAsStringAsync();
					success = JsonConvert.DeserializeObject<decimal>(jsonResult);
				}
			}
			catch (Exception ex)
			{
				log.Error(ex.ToString());
			}
			return success;
		}

		public async Task<bool> UpdateExternalLineForwardRule(string extNumber, string did, string forwardToNumber, DestinationType forwardType)
		{
			bool isUpdated = false;
			try
			{
				string json = BuildJsonParameterList(new List<string>() { "extNumber", extNumber, "did", did, "forwardToNumber", forwardToNumber, "forwardType", forwardType.ToString() });

				string resource = "UpdateExternalLineForwardRule/" + json;
				var response = await restClient.GetAsync(resource);
				if (response.IsSuccessStatusCode)
				{
					var jsonResult = await response.Content.ReadAsStringAsync();
					isUpdated = JsonConvert.DeserializeObject<bool>(jsonResult);
				}
			}
			catch (Exception ex)
			{
				log.Error(ex.ToString());
			}
			return isUpdated;
		}

		/// <summary>
		/// Reboot standard SIP phones that are paired to a given extension
		/// </summary>
		public async Task<bool> RebootPhonesForExtensionSip(string extension)
		{
			bool isUpdated = false;
			try
			{
				string resource = "RebootPhonesForExtensionSip/" + extension;
				var response = await restClient.GetAsync(resource);
				if (response.IsSuccessStatusCode)
				{
					var jsonResult = await response.Content.ReadAsStringAsync();
					isUpdated = JsonConvert.DeserializeObject<bool>(jsonResult);
				}
			}
			catch (Exception ex)
			{
				log.Error(ex.ToString());
			}
			return isUpdated;
		}

		/// <summary>
		/// Automatically provision standard SIP phones that are paired to a given extension
		/// </summary>
		public async Task<bool> AutoProvisionPhonesForExtensionSip(string extension)
		{
			bool isUpdated = false;
			try
			{
				string resource = "AutoProvisionPhonesForExtensionSip/" + extension;
				var response = await restClient.GetAsync(resource);
				if (response.IsSuccessStatusCode)
				{
					var jsonResult = await response.Content.ReadAsStringAsync();
					isUpdated = JsonConvert.DeserializeObject<bool>(jsonResult);
				}
			}
			catch (Exception ex)
			{
				log.Error(ex.ToString());
			}
			return isUpdated;
		}

		/// <summary>
		/// Move all devices from one extension to another.  Optionally reboot and autoprov the new extension.  First name and last name
		/// of the phone get's updated to the new extension.
		/// </summary>
		public async Task<bool> MoveAllPhoneDevices(string fromExtension, string toExtension, bool autoProv, bool reboot, string firstName, string lastName)
		{
			bool isUpdated = false;
			try
			{
				string json = BuildJsonParameterList(new List<string>() { "fromExtension", fromExtension, "toExtension", toExtension, "autoProv", autoProv.ToString(), "reboot", reboot.ToString(), "firstName", firstName, "lastName", lastName });

				string resource = "MoveAllPhoneDevices/" + json;
				var response = await restClient.GetAsync(resource);
				if (response.IsSuccessStatusCode)
				{
					var jsonResult = await response.Content.ReadAsStringAsync();
					isUpdated = JsonConvert.DeserializeObject<bool>(jsonResult);
				}
			}
			catch (Exception ex)
			{
				log.Error(ex.ToString());
			}
			return isUpdated;
		}

		public async Task<bool> ExtensionDeleteAllVoicemails(string extNumber, bool delGreeting)
		{
			bool success = false;

			try
			{
				string json = BuildJsonParameterList(new List<string>() { "extNumber", extNumber, "delGreeting", delGreeting.ToString() });

				var resource = "ExtensionDeleteAllVoicemails/" + json;
				var response = await restClient.GetAsync(resource);
				if (response.IsSuccessStatusCode)
				{
					var jsonResult = await response.Content.ReadAsStringAsync();
					success = JsonConvert.DeserializeObject<bool>(jsonResult);
				}
			}
			catch (Exception ex)
			{
				log.Error(ex.ToString());
			}

			return success;
		}


		/// <summary>
		/// Builds the single-quoted, JSON-like text that most endpoints take as their last URL path
		/// segment. Items are read in pairs as key then value. For { "a", "1", "b", "2" } the
		/// result is "{ 'a': '1', 'b': '2' }". Values are inserted without escaping, so a quote
		/// inside a value ends up inside the text as is. A null item becomes ''.
		/// </summary>
		private static string BuildJsonParameterList(List<string> parameters)
		{
			string json = string.Empty;

			try
			{
				StringBuilder sb = new StringBuilder();
				sb.Append("{ ");

				// Counting starts at 1, so odd positions (1, 3, 5…) are keys followed by ": " and
				// even positions are values followed by ", ". With an odd item count, the last key
				// has no value and the text ends in "': }".
				int count = 1;
				foreach (string param in parameters)
				{
					if (count % 2 == 0)
						sb.Append("'" + param + "', ");
					else
						sb.Append("'" + param + "': ");

					count++;
				}
				sb.Append("}");
				json = sb.ToString();
				// This strips the one trailing comma left after the last value. The last comma in
				// the text is always that one, because only "}" follows it. With an empty list
				// there is no comma, so LastIndexOf returns -1 and Remove throws. The catch then
				// returns the unfinished "{ }" that was assigned just before.
				int comma = json.LastIndexOf(",");
				json = json.Remove(comma, 1).Insert(comma, string.Empty);
			}
			catch (Exception ex)
			{
				log.Error(ex.ToString());
			}

			return json;
		}

		public async Task<string> TestSqlConnection(string sqlConnectionString)
		{
			string result = string.Empty;
			try
			{
				// This uses a different encoder from the EncodeBase64UTF8 used everywhere else, so
				// the TestSqlConnection endpoint has to decode with the scheme
				// Helpers.Base64UrlEncode produces.
				sqlConnectionString = Helpers.Base64UrlEncode(sqlConnectionString);

				var resource = "TestSqlConnection/" + sqlConnectionString;
				var response = await restClient.GetAsync(resource);
				if (response.IsSuccessStatusCode)
				{
					result = await response.Content.ReadAsStringAsync();
					result = JsonConvert.DeserializeObject<string>(result);
				}
				response.Dispose();
			}
			catch (Exception ex)
			{
				log.Error(ex.ToString());
				// On failure, the exception text itself is returned as the result, so callers get
				// a message string instead of an empty one.
				result = ex.ToString();
			}
			// This turns the literal two-character sequences backslash-r backslash-n left in the
			// text into real line breaks for display.
			result = result.Replace("\\r\\n", Environment.NewLine);
			return result;
		}

		/// <summary>
		/// This is standard Base64 over UTF-8 bytes, for example "ab" becomes "YWI=". The output
		/// can contain '+', '/' and '=', and callers place it straight into URL path segments. A
		/// null input makes GetBytes throw; the exception is logged through the static log, and the
		/// method returns an empty string.
		/// </summary>
		public static string EncodeBase64UTF8(string unencodedString)
		{
			string encodedString = string.Empty;

			try
			{
				var utf8Bytes = Encoding.UTF8.GetBytes(unencodedString);

				encodedString = Convert.ToBase64String(utf8Bytes);
			}
			catch (Exception ex)
			{
				log.Error(ex.ToString());
			}
			return encodedString;
		}
	}
}

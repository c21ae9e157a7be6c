/*
 * Reads and updates rows of the AgentAudio SQL Server table for one extension, where a row whose
 * Status is null counts as pending. GetID finds the highest pending Id, and GetFileName and
 * UpdateAudioStatus call it first, then build a wav file name from that Id or mark that row Done.
 * Each database method opens its own connection and catches any exception. On an exception it
 * appends the message to a log file in workingDir and returns an empty or zero result.
 * readPhoneNumbers separately chooses a line from a settings CSV by looking up a caller number in
 * a contacts CSV.
 */
using System;
using System.Data.SqlClient;
using System.IO;
using System.Data;
using System.Collections.Generic;
using System.Linq;

namespace AgentGreetingUtils
{
  public class CFDUtils
  {
		public static string GetFileName(string sqlConnString, string workingDir, string extension)
		{

			string fileName = string.Empty;
			string query = string.Empty;
			int id = 0;
			try
			{
					// When no row is pending, GetID returns 0, and the lookup below then runs with
					// Id 0.
					id = GetID(sqlConnString,workingDir,extension);
					query = "SELECT Id FROM AgentAudio WHERE [Status] IS NULL and [Extension] = @Extension and [Id] = @Id";
					using (SqlConnection connection = new SqlConnection(sqlConnString))
					{
						using (SqlCommand cmd = new SqlCommand(query, connection))
						{
							cmd.Parameters.Add("@Id", SqlDbType.NVarChar).Value = id;
							cmd.Parameters.Add("@Extension", SqlDbType.NVarChar).Value = extension;
							connection.Open();
							var obj = cmd.ExecuteScalar();
							if (obj != null)
							{
								id = Convert.ToInt32(obj);
								// For example, extension "1001" with Id 42 gives "1001_42.wav";
								// when no row matches, the empty string is returned.
								fileName = extension + "_" + id.ToString() + ".wav";
							}
						}
					}
			}
			catch (Exception ex)
			{
        Logger(workingDir, ex.Message);
			}

			return fileName;
		}

		public static string DeleteFileName(string sqlConnString, string workingDir, string extension)
		{

			string fileName = string.Empty;
			string query = string.Empty;
			try
			{
				// Removes every pending row for the extension, not just the newest, and the method
				// returns the empty string in every case.
				query = "DELETE FROM  AgentAudio WHERE [Status] IS NULL and [Extension] = @Extension";
				using (SqlConnection connection = new SqlConnection(sqlConnString))
				{
					using (SqlCommand cmd = new SqlCommand(query, connection))
					{
						cmd.Parameters.Add("@Extension", SqlDbType.NVarChar).Value = extension;
						connection.Open();
						cmd.ExecuteNonQuery();
					}
				}
			}
			catch (Exception ex)
			{
				Logger(workingDir, ex.Message);
			}
			return fileName;
		}

		public static int GetID(string sqlConnString, string workingDir, string extension)
		{

			string query = string.Empty;
			int id = 0;
			try
			{
				// The descending sort with TOP(1) picks the newest pending row, and GetID returns
				// 0 when there is none or the query fails.
				query = "SELECT TOP(1)  Id  FROM AgentAudio WHERE [Status] IS NULL and [Extension] = @Extension order by Id desc";
				using (SqlConnection connection = new SqlConnection(sqlConnString))
				{
					using (SqlCommand cmd = new SqlCommand(query, connection))
					{
						cmd.Parameters.Add("@Extension", SqlDbType.NVarChar).Value = extension;
						connection.Open();
						var obj = cmd.ExecuteScalar();
						if (obj != null)
							id = Convert.ToInt32(obj);
					}
				}
			}
			catch (Exception ex)
			{
				Logger(workingDir,"GetID : "+ ex.Message);
			}

			return id;
		}

		public static string UpdateAudioStatus(string sqlConnString, string workingDir, string extension)
		{
			string query = string.Empty;
			int id = 0;
			try
			{
				// Only the newest pending row becomes Done, so older pending rows for the
				// extension stay pending.
				id = GetID(sqlConnString, workingDir, extension);
				query = "UPDATE AgentAudio SET [Status] = @Status WHERE [Status] IS NULL and [Extension] = @Extension and [Id] = @Id";
				using (SqlConnection connection = new SqlConnection(sqlConnString))
				{
					using (SqlCommand cmd = new SqlCommand(query, connection))
					{
						cmd.Parameters.Add("@Extension", SqlDbType.NVarChar).Value = extension;
						cmd.Parameters.Add("@Status", SqlDbType.NVarChar).Value = "Done";
						cmd.Parameters.Add("@Id", SqlDbType.NVarChar).Value = id;
						connection.Open();
						var obj = cmd.ExecuteScalar();
						if (obj != null)
							id = Convert.ToInt32(obj);
					}
				}
			}
			catch (Exception ex)
			{
				Logger(workingDir, "UpdateAudioStatus : "+ ex.Message);
			}

			return id.ToString();
		}

		private static void Logger(string workingDir, string logMessage)
		{
			try
			{
				// Each entry is a local timestamp, a tab and the message, and any failure to write
				// is swallowed so logging never throws.
				logMessage = DateTime.Now.ToString() + "\t" + logMessage + "\r\n";
				string logFile = Path.Combine(workingDir, "ErrorLog-AgentGreeting.txt");
				StreamWriter writer = new StreamWriter(logFile, true);
				writer.WriteLine(logMessage);
				writer.Close();
			}
			catch (Exception)
			{

			}
		}

    public static string readPhoneNumbers(string ani)
    {
      // The first settings line is the default result. If the first comma-separated field of any
      // contacts line equals ani, the last settings line is returned instead; for example, the
      // line "5551234,x" with ani "5551234" gives the last line.
      string extension = File.ReadLines("/CONTACTS/CONTACTS-SETTINGS.csv").First();

      using (StreamReader reader = new StreamReader(File.OpenRead("/CONTACTS/CONTACTS.csv")))
      {
        while (!reader.EndOfStream)
        {
          string line = reader.ReadLine();
          string[] data = line.Split(',');

          if (data[0] == ani)
          {
            extension = File.ReadLines("/CONTACTS/CONTACTS-SETTINGS.csv").Last();
            break;
          }
        }
      }
      return extension;
    }
  }
}

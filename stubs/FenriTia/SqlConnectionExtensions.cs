// Stand-in for FenriTia.Common.Extensions (the maker's library): reads and writes one row of the
// Settings table (SettingID, SettingValue) on a connection.
using System.Data;
using System.Data.SqlClient;

namespace FenriTia.Common.Extensions
{
    public static class SqlConnectionExtensions
    {
        /// <summary>The setting's value, or an empty string when there is no row.</summary>
        public static string GetLanvoLixApplicationSetting(this SqlConnection connection, string settingId)
        {
            using (var cmd = new SqlCommand("SELECT SettingValue FROM Settings WHERE SettingID = @SettingID", connection))
            {
                cmd.Parameters.Add("@SettingID", SqlDbType.NVarChar).Value = settingId;
                OpenIfClosed(connection);
                object value = cmd.ExecuteScalar();
                return value == null ? string.Empty : value.ToString();
            }
        }

        /// <summary>Updates the setting's row, or inserts it when there is none.</summary>
        public static void UpdateLanvoLixApplicationSetting(this SqlConnection connection, string settingId, string settingValue)
        {
            using (var cmd = new SqlCommand("UPDATE Settings SET SettingValue = @SettingValue WHERE SettingID = @SettingID", connection))
            {
                cmd.Parameters.Add("@SettingID", SqlDbType.NVarChar).Value = settingId;
                cmd.Parameters.Add("@SettingValue", SqlDbType.NVarChar).Value = (object)settingValue ?? System.DBNull.Value;
                OpenIfClosed(connection);
                if (cmd.ExecuteNonQuery() == 0)
                {
                    cmd.CommandText = "INSERT INTO Settings (SettingID, SettingValue) VALUES (@SettingID, @SettingValue)";
                    cmd.ExecuteNonQuery();
                }
            }
        }

        private static void OpenIfClosed(SqlConnection connection)
        {
            if (connection.State != ConnectionState.Open)
                connection.Open();
        }
    }
}

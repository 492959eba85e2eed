using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using TeltaVel.Classes;

namespace TeltaVel.dbUpdates
{
    /// <summary>
    /// Brings the database in DB.DBFolder to LatestVersion, the schema of dbUpdates/schema.sql that
    /// DB.cs reads and writes. A database without a Version row counts as version -1.
    /// </summary>
    class dbMigration : DB
    {
        internal const int LatestVersion = 1;

        internal static int GetCurrentDbVersion()
        {
            return GetDbVersion();
        }

        internal static bool CheckIfMigrationNeeded()
        {
            return GetCurrentDbVersion() < LatestVersion;
        }

        internal static int GetNumberOfMigrations()
        {
            return LatestVersion - GetCurrentDbVersion();
        }

        /// <summary>
        /// One step, run for each version in turn: the tables and columns of schema.sql that the
        /// database lacks are added, then its Version is set to version.
        /// </summary>
        internal static void MigrateDatabase(int version)
        {
            string schema;
            using (var reader = new StreamReader(typeof(dbMigration).Assembly.GetManifestResourceStream("TeltaVel.dbUpdates.schema.sql")))
            {
                schema = reader.ReadToEnd();
            }
            SQLiteDatabase db = GetDB();
            db.ExecuteNonQuery(schema);
            var columns = new HashSet<string>(db.GetDataTable(
                    "SELECT m.name || '.' || p.name FROM sqlite_master m, pragma_table_info(m.name) p WHERE m.type = 'table'")
                .Rows.Cast<DataRow>().Select(r => r.Field<string>(0)), StringComparer.OrdinalIgnoreCase);
            foreach (Match table in Regex.Matches(schema, @"CREATE TABLE IF NOT EXISTS (\w+) \((.*)\);"))
            {
                foreach (string column in table.Groups[2].Value.Split(',').Select(c => c.Trim()))
                {
                    if (!columns.Contains(table.Groups[1].Value + "." + column.Split(' ')[0]))
                    {
                        db.ExecuteNonQuery("ALTER TABLE " + table.Groups[1].Value + " ADD COLUMN " + column);
                    }
                }
            }
            db.ExecuteNonQuery("DELETE FROM Settings WHERE Name = 'Version'");
            db.Insert("Settings", new Dictionary<string, string> { { "Name", "Version" }, { "Value", version.ToString(CultureInfo.InvariantCulture) } });
            MySettings.Instance.DBVersion = version;
        }
    }
}

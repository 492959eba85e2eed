using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SQLite;
using System.IO;
using System.Linq;

namespace TeltaVel.Classes
{
    /// <summary>
    /// One connection to facturation.db in DB.DBFolder, opened on first use and opened again when
    /// DB.DBFolder names another folder. Values are bound as parameters; a transaction, once
    /// started, holds every command until it is committed or rolled back.
    /// </summary>
    class SQLiteDatabase
    {
        SQLiteConnection _connection;
        string _path;
        SQLiteTransaction _transaction;

        SQLiteConnection Connection
        {
            get
            {
                var path = Path.Combine(DB.DBFolder ?? "", "facturation.db");
                if (path != _path)
                {
                    _connection?.Dispose();
                    _connection = Open(path);
                    _path = path;
                }
                return _connection;
            }
        }

        internal static SQLiteConnection Open(string path)
        {
            var connection = new SQLiteConnection(new SQLiteConnectionStringBuilder { DataSource = path }.ToString());
            connection.Open();
            return connection;
        }

        SQLiteCommand Command(string sql, IEnumerable<KeyValuePair<string, string>> parameters)
        {
            var command = new SQLiteCommand(sql, Connection, _transaction);
            foreach (var p in parameters)
            {
                command.Parameters.AddWithValue(p.Key, (object)p.Value ?? DBNull.Value);
            }
            return command;
        }

        int Execute(string sql, IEnumerable<KeyValuePair<string, string>> parameters)
        {
            using (var command = Command(sql, parameters))
            {
                return command.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// Parameters are named as in the SQL, e.g. "@q".
        /// </summary>
        internal DataTable GetDataTable(string sql, Dictionary<string, string> parameters)
        {
            var table = new DataTable();
            using (var command = Command(sql, parameters))
            using (var reader = command.ExecuteReader())
            {
                table.Load(reader);
            }
            return table;
        }

        internal DataTable GetDataTable(string sql)
        {
            return GetDataTable(sql, new Dictionary<string, string>());
        }

        internal int ExecuteNonQuery(string sql)
        {
            return Execute(sql, new Dictionary<string, string>());
        }

        /// <summary>
        /// The keys are column names. Returns the new row's id.
        /// </summary>
        internal long Insert(string tableName, Dictionary<string, string> data)
        {
            Execute(string.Format("INSERT INTO {0} ({1}) VALUES ({2})", tableName,
                    string.Join(", ", data.Keys), string.Join(", ", data.Keys.Select(k => "@" + k))),
                data.Select(p => new KeyValuePair<string, string>("@" + p.Key, p.Value)));
            return Connection.LastInsertRowId;
        }

        internal void Update(string tableName, Dictionary<string, string> data, string where)
        {
            Execute(string.Format("UPDATE {0} SET {1} WHERE {2}", tableName,
                    string.Join(", ", data.Keys.Select(k => k + " = @" + k)), where),
                data.Select(p => new KeyValuePair<string, string>("@" + p.Key, p.Value)));
        }

        internal void Delete(string tableName, string where)
        {
            ExecuteNonQuery(string.Format("DELETE FROM {0} WHERE {1}", tableName, where));
        }

        internal void ClearTable(string tableName)
        {
            ExecuteNonQuery("DELETE FROM " + tableName);
        }

        internal void TransactionStart()
        {
            _transaction = Connection.BeginTransaction();
        }

        internal void TransactionCommit()
        {
            _transaction.Commit();
            _transaction = null;
        }

        /// <summary>
        /// Does nothing when no transaction was started.
        /// </summary>
        internal void TransactionRollback()
        {
            _transaction?.Rollback();
            _transaction = null;
        }

        /// <summary>
        /// Copies the whole database into the file named, through SQLite's online backup, so the
        /// copy is consistent even while the program uses the database.
        /// </summary>
        internal void BackupDatabase(string destination)
        {
            using (var target = Open(destination))
            {
                Connection.BackupDatabase(target, "main", "main", -1, null, 0);
            }
        }
    }
}

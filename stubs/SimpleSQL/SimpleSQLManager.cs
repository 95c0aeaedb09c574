// Stand-in for SimpleSQL's SimpleSQLManager: an in-memory sqlite database (sqlite-net-pcl) built from a SQL script.
using System;
using System.Collections.Generic;
using System.IO;
using SQLite;
using UnityEngine;

namespace SimpleSQL
{
    public class SimpleSQLManager : MonoBehaviour
    {
        // The SQL script that builds the database; a relative path is taken against AppContext.BaseDirectory.
        public string scriptPath;

        private SQLiteConnection connection;

        // Runs the query and maps each row to a new T by column name; args are bound as parameters (?).
        public List<T> Query<T>(string sql, params object[] args) where T : new()
        {
            return Open().Query<T>(sql, args);
        }

        // Closes the database; the next Query opens it again from the script.
        public void Close()
        {
            if (connection != null)
            {
                connection.Close();
                connection = null;
            }
        }

        private SQLiteConnection Open()
        {
            if (connection != null)
            {
                return connection;
            }
            string path = scriptPath;
            if (string.IsNullOrEmpty(path))
            {
                throw new InvalidOperationException("SimpleSQLManager: scriptPath is not set");
            }
            if (!Path.IsPathRooted(path))
            {
                path = Path.Combine(AppContext.BaseDirectory, path);
            }
            string script = File.ReadAllText(path);
            SQLiteConnection db = new SQLiteConnection(":memory:");
            string error;
            int rc = SQLitePCL.raw.sqlite3_exec(db.Handle, script, out error);
            if (rc != SQLitePCL.raw.SQLITE_OK)
            {
                db.Close();
                throw new InvalidOperationException("SimpleSQLManager: script " + path + " failed: " + error);
            }
            connection = db;
            return connection;
        }
    }
}

/*
 * Wraps access to one SQLite database file. Each public method opens a new connection, builds its
 * command through CreateCommand and disposes both before returning, so no connection is kept
 * between calls. The batch ExecuteNonQuery runs several statements in one transaction and commits
 * only when all of them succeed. ExecuteSqlFile hands a whole script to that batch method as a
 * single statement text, and ExecuteDataTable reads the first table returned by ExecuteDataSet.
 */
using System;
using System.Collections;
using System.Data;
using System.Data.SQLite;
using System.IO;

namespace PrilaTec.Utility
{
    /// <summary>
    /// Runs SQL on one SQLite database file, opening a connection per call.
    /// </summary>
    public class SQLiteHelper
    {
        /// <summary>
        /// Built as "Data Source=" plus the path; it stays null with the parameterless constructor
        /// and is protected so a subclass can set it.
        /// </summary>
        protected string connectionString;

        public SQLiteHelper()
        {
        }

        public SQLiteHelper(string path)
        {
            connectionString = "Data Source=" + path;
        }

        private static SQLiteCommand CreateCommand(SQLiteConnection connection, string sql, SQLiteParameter[] parameters)
        {
            SQLiteCommand command = new SQLiteCommand(sql, connection);
            // A null array means the statement gets no parameters.
            if (parameters != null)
            {
                command.Parameters.AddRange(parameters);
            }
            return command;
        }

        /// <summary>
        /// Rows changed by the statements in sql.
        /// </summary>
        public int ExecuteNonQuery(string sql, SQLiteParameter[] parameters)
        {
            using (SQLiteConnection connection = new SQLiteConnection(connectionString))
            {
                connection.Open();
                using (SQLiteCommand command = CreateCommand(connection, sql, parameters))
                {
                    return command.ExecuteNonQuery();
                }
            }
        }

        /// <summary>
        /// Runs the statements in one transaction, the i-th parameter array going with the i-th
        /// statement. Returns the rows changed in all, or -1 when a statement failed and the
        /// transaction was rolled back.
        /// </summary>
        public int ExecuteNonQuery(bool isTrans, string[] cmdText, ArrayList paramsList)
        {
            using (SQLiteConnection connection = new SQLiteConnection(connectionString))
            {
                connection.Open();
                using (SQLiteTransaction transaction = connection.BeginTransaction())
                {
                    try
                    {
                        int total = 0;
                        for (int i = 0; i < cmdText.Length; i++)
                        {
                            // A null or short paramsList gives null, so that statement runs
                            // without parameters; e.g. three statements with a one-element list
                            // give parameters only to the first. Each element must be a
                            // SQLiteParameter[], or the cast throws and the whole batch rolls
                            // back.
                            SQLiteParameter[] parameters = paramsList != null && i < paramsList.Count ? (SQLiteParameter[])paramsList[i] : null;
                            using (SQLiteCommand command = CreateCommand(connection, cmdText[i], parameters))
                            {
                                command.Transaction = transaction;
                                // A negative count from any statement is added as 0, so a
                                // committed batch totals 0 or more and -1 comes only from the
                                // catch.
                                total += Math.Max(0, command.ExecuteNonQuery());
                            }
                        }
                        transaction.Commit();
                        return total;
                    }
                    catch (Exception ex)
                    {
                        // Undoes the statements already run, so a failure at statement 3 of 5
                        // leaves none of the five applied.
                        transaction.Rollback();
                        LogHelper.WriteErrToFile("SQLiteHelper", "ExecuteNonQuery", ex.Message);
                        return -1;
                    }
                }
            }
        }

        public DataTable ExecuteDataTable(string sql, SQLiteParameter[] parameters)
        {
            // Runs as plain text and returns only the first result set.
            return ExecuteDataSet(sql, CommandType.Text, parameters).Tables[0];
        }

        public object ExecuteScalar(string sql, SQLiteParameter[] parameters)
        {
            using (SQLiteConnection connection = new SQLiteConnection(connectionString))
            {
                connection.Open();
                using (SQLiteCommand command = CreateCommand(connection, sql, parameters))
                {
                    return command.ExecuteScalar();
                }
            }
        }

        public DataSet ExecuteDataSet(string sql, CommandType commandType, SQLiteParameter[] parameters)
        {
            using (SQLiteConnection connection = new SQLiteConnection(connectionString))
            {
                connection.Open();
                using (SQLiteCommand command = CreateCommand(connection, sql, parameters))
                {
                    command.CommandType = commandType;
                    DataSet dataSet = new DataSet();
                    using (SQLiteDataAdapter adapter = new SQLiteDataAdapter(command))
                    {
                        // Fill runs the command and adds one table to the set for each result set
                        // returned.
                        adapter.Fill(dataSet);
                    }
                    return dataSet;
                }
            }
        }

        /// <summary>
        /// Runs a whole SQL script in one transaction; true when it ran through.
        /// </summary>
        public bool ExecuteSqlFile(string path)
        {
            // The file text goes in as one command, so a script with several statements runs
            // inside one transaction. Any result above -1 counts as success, including 0 for a
            // script that changes no rows.
            return ExecuteNonQuery(true, new string[] { File.ReadAllText(path) }, null) > -1;
        }
    }
}

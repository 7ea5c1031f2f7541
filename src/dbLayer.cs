/*
 * Runs raw SQL text against the database given by Sabitler.ConnectionString, so Sabitler.Start
 * must have stored it before any call. Each call opens its own connection and disposes of it at
 * the end. None of the helpers throws; each turns a failure into a fallback value. GetDatatable
 * returns null, GetInt returns its default, IsFind returns false and FillList returns the rows it
 * collected before the failure, often none. Callers build their SQL by string concatenation, which
 * is why SqlMetni exists to escape quoted text values.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Collections.Generic;

namespace EFatura
{
  public static   class dbLayer
    {
      public static DataTable GetDatatable(string commandText, params SqlParameter[] parametreler)
         {
  
             try
             {
                 using (SqlConnection con = new SqlConnection(Sabitler.ConnectionString))
                 {
                     using (SqlCommand cmd = new SqlCommand(commandText, con))
                     {
                         // A timeout of zero lets the command wait with no time limit.
                         cmd.CommandTimeout = 0;
                         cmd.Parameters.AddRange(parametreler);
                         using (SqlDataAdapter adp = new SqlDataAdapter(cmd))
                         {
                             using (DataTable dt = new DataTable())
                             {
                                 // Fill opens and closes the connection by itself, so there is no
                                 // Open call here as there is in the other helpers.
                                 adp.Fill(dt);
                                 return dt;
                             }
                         }
                     }
                 }
             }
             catch (SqlException)
             {
                 return null;
             }
             catch (Exception)
             {
                 return null;
             }
  
         }

      public static int GetInt(string commandText, int defaultValue)
         {
             var i = defaultValue;
             try
             {
                 using (SqlConnection Connection = new SqlConnection(Sabitler.ConnectionString))
                 {
                     Connection.Open();
                     using (SqlCommand Command = new SqlCommand(commandText, Connection))
                     {
                         Command.CommandTimeout = 0;
                         using (SqlDataReader rdr = Command.ExecuteReader())
                         {
                             // Only the first column of the first row is read. If the query
                             // returns no row, rdr[0] throws and the catch returns the untouched
                             // defaultValue. If the value does not parse, TryParse sets i to 0,
                             // not to the default; a NULL column gives an empty string and so also
                             // gives 0.
                             rdr.Read();
                             Int32.TryParse(rdr[0].ToString(), out i);
                             return i;
                         }
                     }
                 }
             }
             catch (Exception)
             {
                 return i;
             }
         }

   
        public static bool IsFind(string commandText)
         {
             try
             {
                 using (SqlConnection Connection = new SqlConnection(Sabitler.ConnectionString))
                 {
                     Connection.Open();
                     using (SqlCommand Command = new SqlCommand(commandText, Connection))
                     {
                         Command.CommandTimeout = 0;
                         using (SqlDataReader rdr = Command.ExecuteReader())
                         {
                             // True when the query returns at least one row; no values are read.
                             // Any exception counts as "not found".
                             return rdr.HasRows;
                         }
                     }
                 }
             }
             catch (SqlException)
             {
                 return false;
             }
             catch (Exception)
             {
                 return false;
             }
         }

        public static List<string> FillList(string sql)
        {
            List<string> list = new List<string>();

            using (SqlConnection Connection = new SqlConnection(Sabitler.ConnectionString))
            {
                try
                {
                    using (SqlDataAdapter da = new SqlDataAdapter(sql, Connection))
                    {
                        using (DataSet ds = new DataSet())
                        {
                            da.Fill(ds);
                            if (ds != null)
                            {
                                // Only the first column of each row is kept, converted to text.
                                foreach (DataRow row in ds.Tables[0].Rows)
                                {
                                    list.Add(row[0].ToString());
                                }
                            }
                        }
                    }
                    return list;
                }
                catch (SqlException)
                {
                    return list;
                }
                catch (Exception)
                {
                    return list;
                }
            }
        }

        /// <summary>
        /// Doubles every single quote so the value can sit inside a quoted SQL literal, e.g. O'Neil
        /// becomes O''Neil. A null value comes back unchanged.
        /// </summary>
        public static string SqlMetni(string deger)
        {
            return deger == null ? deger : deger.Replace("'", "''");
        }
    }
}

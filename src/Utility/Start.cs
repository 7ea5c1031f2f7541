/*
 * The start of the maker's shared Utility library, written here with only the members this library
 * calls. SetConfig accepts a connection string when a connection with it opens; from then on
 * DataLayer works on that string.
 */
using System;
using System.Data.SqlClient;

namespace Utility
{
    public static class Start
    {
        public static string ConnectionString { get; private set; }

        public static bool SetConfig(string connectionString, string kullaniciAdi, string program)
        {
            try
            {
                using (var con = new SqlConnection(connectionString))
                {
                    con.Open();
                }
                ConnectionString = connectionString;
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }
    }
}

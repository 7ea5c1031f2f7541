/*
 * The data layer of the maker's shared Utility library, with only the member this library calls.
 * SaveRow runs one statement on the connection that Start.SetConfig accepted and reports whether
 * it ran; a failure does not throw.
 */
using System;
using System.Data.SqlClient;

namespace Utility
{
    public class DataLayer
    {
        private static readonly object Lock = new object();
        private static DataLayer _instance;

        public static DataLayer GetInstance
        {
            get
            {
                lock (Lock)
                {
                    if (_instance == null)
                    {
                        _instance = new DataLayer();
                    }
                }
                return _instance;
            }
        }

        public bool SaveRow(ref string sql)
        {
            try
            {
                using (var con = new SqlConnection(Start.ConnectionString))
                {
                    con.Open();
                    using (var cmd = new SqlCommand(sql, con))
                    {
                        cmd.ExecuteNonQuery();
                    }
                }
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }
    }
}

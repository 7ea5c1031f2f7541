/*
 * Holds the settings shared by the whole process and starts the library. Start must succeed before
 * the other classes are used, because dbLayer reads ConnectionString and the Uyum clients read
 * their credentials from EConsts. Start stores the connection string only after
 * Utility.Start.SetConfig accepts it. It then loads the settings instance and fills the lists of
 * document series.
 */
using System;
using System.Collections.Generic;
using Utility;

namespace EFatura
{
    public static class Sabitler
    {
        public static String ConnectionString { get; set; }
        public static List<string> EfaturaSerileri { get; set; }
        public static List<string> EarsivSerileri { get; set; }
        public static List<string> EIrsaliyeSerileri { get; set; }
        public static EbelgeConsts EConsts;
        /// <summary>
        /// The address that IsConnededNet pings.
        /// </summary>
        public static string PingAdresi { get; set; } = "8.8.8.8";

        public static bool Start(string connectionString, string KullaniciAdi)
        {
            if (Utility.Start.SetConfig(connectionString, KullaniciAdi, "P"))
            {
                ConnectionString = connectionString;
                EConsts = EbelgeConsts.GetInstance;
                SabitleriOku();
                
                return true;
            }
            return false;
        }

        private static void SabitleriOku()
        {
            // FK_EBELGE_TIPI is 1 for e-invoice, 2 for e-archive and 3 for dispatch-note series.
            EfaturaSerileri = dbLayer.FillList("SELECT SERI FROM E_FATURA_SERILERI WHERE FK_EBELGE_TIPI = 1");
            EarsivSerileri = dbLayer.FillList("SELECT SERI FROM E_FATURA_SERILERI WHERE FK_EBELGE_TIPI = 2");
            EIrsaliyeSerileri = dbLayer.FillList("SELECT SERI FROM E_FATURA_SERILERI WHERE FK_EBELGE_TIPI = 3");
        }

        /// <summary>
        /// Reports whether the network is reachable. It first checks that a network interface is
        /// available, then sends one ping to PingAdresi, a public address unless set. Any exception
        /// counts as offline.
        /// </summary>
        public static bool IsConnededNet()
        {
            try
            {
                if (System.Net.NetworkInformation.NetworkInterface.GetIsNetworkAvailable() == false)
                {
                    return false;
                }
                using var ping = new System.Net.NetworkInformation.Ping();
                var result = ping.Send(PingAdresi);
                return result.Status == System.Net.NetworkInformation.IPStatus.Success;
            }
            catch
            {
                return false;
            }
        }
     
    }
}

/*
 * Saves the provider's status codes with their descriptions into lookup tables. A code is inserted
 * only when no row with that ID exists yet. Codes already in the shared Kodlar list are skipped
 * without touching the database.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Utility;

namespace EFatura
{
   public static class EfaturaModule
    {

        public static List<int> Kodlar = new List<int>();

        public static void EfaturaStatusSave(int code, string aciklama)
        {
            if (Kodlar.Contains(code))
            {
                return;
            }
            if (!dbLayer.IsFind("SELECT ID FROM E_FATURA_KABUL_DURUMU WHERE ID="+code))
            {
                var sql = "INSERT INTO E_FATURA_KABUL_DURUMU(ID,AD) VALUES ("+code+", '"+dbLayer.SqlMetni(aciklama)+"')";
                Utility.DataLayer.GetInstance.SaveRow(ref sql);
            }
        }

        public static void MustahsilStatusSave(int code, string aciklama)
        {
            if (Kodlar.Contains(code))
            {
                return;
            }
            if (!dbLayer.IsFind("SELECT ID FROM E_MUSTAHSIL_KABUL_DURUMU WHERE ID=" + code))
            {

                // The description is cut to 99 characters, and single quotes are replaced by
                // spaces rather than doubled, e.g. "can't" is stored as "can t".
                var sql = "INSERT INTO E_MUSTAHSIL_KABUL_DURUMU(ID,AD) VALUES (" + code + ", '" + (aciklama.Length > 99 ? aciklama.Substring(0, 99) : aciklama).Replace("'", " ") + "')";
                Utility.DataLayer.GetInstance.SaveRow(ref sql);
            }
        }

    }
}

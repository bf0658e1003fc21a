/*
 * Runs the device table through insert, lookup by company, a move to another company and site,
 * lookup by site and delete. It prints each count returned and each row found, then closes the
 * table.
 */
using System;
using System.Data;
using RenneRa;

namespace RenneRaExample
{
    /// <summary>
    /// Registers a device, lists the devices of its company, moves it to another company and
    /// site, and removes it again.
    /// </summary>
    class Program
    {
        static void Main(string[] args)
        {
            if (args.Length != 1)
            {
                Console.WriteLine("Usage: RenneRaExample <ConnectionString>");
                return;
            }

            var tableDevices = new TableDevices(args[0]);
            // Builds a ten-character id. A year % 100 of 7 gives "07", so the id is EX00700001.
            string deviceId = "EX0" + (DateTime.Now.Year % 100).ToString("d2") + "00001";

            Console.WriteLine("InsertRow " + deviceId + " : " + tableDevices.InsertRow(deviceId, "0", "firmware", "bluetooth", "Example Company", "Example Site"));
            PrintRows("GetRowsByCompany Example Company", tableDevices.GetRowsByCompany("Example Company"));
            Console.WriteLine("UpdateRow : " + tableDevices.UpdateRow(deviceId, "Other Company", "Other Site"));
            PrintRows("GetRowsBySite Other Site", tableDevices.GetRowsBySite("Other Site"));
            Console.WriteLine("DeleteRow : " + tableDevices.DeleteRow(deviceId));
            tableDevices.Close();
        }

        static void PrintRows(string title, DataSet rows)
        {
            Console.WriteLine(title + " :");
            // A null set, or a set without tables, is printed as no answer, so the Tables[0]
            // access below is never reached for it.
            if (rows == null || rows.Tables.Count == 0)
            {
                Console.WriteLine("  (no answer from the database)");
                return;
            }
            // Only the first table is printed, one line per row, with its cells joined by commas.
            foreach (DataRow row in rows.Tables[0].Rows)
            {
                Console.WriteLine("  " + string.Join(", ", row.ItemArray));
            }
        }
    }
}

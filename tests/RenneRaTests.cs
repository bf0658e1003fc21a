/*
 * Exercises the RenneRa table classes and DataConnection against a live MariaDB. Each test writes
 * rows tagged with its own mRun, checks what the lookups return, and deletes those rows again.
 * xUnit creates a new instance for each test, so each test gets a fresh mRun, and tests that reuse
 * the index 00001 still insert different ids. The connection string comes from
 * RENNERA_CONNECTION_STRING when that variable is set, and otherwise from the default below.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using RenneRa;
using Xunit;

namespace OneStopProgrammer.Tests
{
    /// <summary>
    /// Runs against the MariaDB on this machine that scripts/db.sh starts.
    /// </summary>
    public class RenneRaTests
    {
        static readonly string ConnectionString = Environment.GetEnvironmentVariable("RENNERA_CONNECTION_STRING")
            ?? "server=127.0.0.1;port=3307;user=rennera;password=rennera;database=rennera;SslMode=None;Allow User Variables=True";

        // Five characters that keep the rows of one run apart from those of others, like the
        // signature, type and year before a device index.
        readonly string mRun = Guid.NewGuid().ToString("N").Substring(0, 5).ToUpper();

        [Fact]
        public void TableDevicesInsertsFindsUpdatesAndDeletesADevice()
        {
            var devices = new TableDevices(ConnectionString);
            string id = mRun + "00001";

            Assert.Equal(1, devices.InsertRow(id, "1", "firmware", "bluetooth", "Company" + mRun, "Site" + mRun));
            // A second insert of the same id is refused with -1, not with an exception.
            Assert.Equal(-1, devices.InsertRow(id, "1", "firmware"));
            // Single confirms that the company filter sees the one row inserted above.
            Assert.Single(devices.GetRowsByCompany("Company" + mRun).Tables[0].Rows);

            Assert.Equal(1, devices.UpdateRow(id, "Moved" + mRun, "MovedSite" + mRun));
            // The row found after the move still holds the Bluetooth value given at insert, so
            // UpdateRow leaves that column in place.
            DataRow row = Assert.Single(devices.GetRowsBySite("MovedSite" + mRun).Tables[0].Rows.Cast<DataRow>());
            Assert.Equal("Moved" + mRun, row["Company"]);
            Assert.Equal("bluetooth", row["Bluetooth"]);

            Assert.Equal(1, devices.DeleteRow(id));
            Assert.Empty(devices.GetRowsBySite("MovedSite" + mRun).Tables[0].Rows);
        }

        [Fact]
        public void TableDevicesLeavesEmptyOptionalColumnsNull()
        {
            var devices = new TableDevices(ConnectionString);
            string id = mRun + "00001";

            // An empty string and a null both end up as database NULL and are read back as
            // DBNull.Value.
            Assert.Equal(1, devices.InsertRow(id, "1", "firmware", "", null, ""));

            DataRow row = devices.GetRowsByValue("DeviceId", id).Tables[0].Rows[0];
            Assert.Equal(DBNull.Value, row["Bluetooth"]);
            Assert.Equal(DBNull.Value, row["Company"]);
            Assert.Equal(DBNull.Value, row["Site"]);
            devices.DeleteRow(id);
        }

        [Fact]
        public void GetMaxDeviceIDTakesTheHighestIdThatFitsThePattern()
        {
            var devices = new TableDevices(ConnectionString);
            // "0001" has four characters, so the five-underscore LIKE pattern skips it, because
            // each _ matches exactly one character.
            foreach (string index in new[] { "00009", "0000A", "0001" })
                devices.InsertRow(mRun + index, "1", "firmware");

            // Ids compare as text: 'A' (0x41) sorts after '9' (0x39), so the id ending in 0000A
            // wins over the one ending in 00009.
            Assert.Equal(mRun + "0000A", devices.GetMaxDeviceID(mRun + "_____"));
            // MAX over no rows gives one NULL cell, which comes back empty.
            Assert.Equal("", devices.GetMaxDeviceID("Z" + mRun + "_____"));

            foreach (string index in new[] { "00009", "0000A", "0001" })
                devices.DeleteRow(mRun + index);
        }

        [Fact]
        public void TableUserCompanyListsTheCompaniesOfAUser()
        {
            var userCompany = new TableUserCompany(ConnectionString);
            foreach (string company in new[] { "A" + mRun, "B" + mRun })
                userCompany.InsertRow(new List<ColumnValue> { new ColumnValue("UserID", "user" + mRun), new ColumnValue("Company", company) });

            DataTable table = userCompany.GetRowsByUserID("user" + mRun).Tables[0];
            // The lookup returns SeqNum and Company, in that order, and not the UserID column it
            // filters on.
            Assert.Equal(new[] { "SeqNum", "Company" }, table.Columns.Cast<DataColumn>().Select(c => c.ColumnName));
            Assert.Equal(new[] { "A" + mRun, "B" + mRun }, table.Rows.Cast<DataRow>().Select(r => (string)r["Company"]).OrderBy(c => c));
            Assert.Empty(userCompany.GetRowsByUserID("nobody" + mRun).Tables[0].Rows);

            // DeleteRow answers the count of rows removed, here both companies of the user.
            Assert.Equal(2, userCompany.DeleteRow("UserID", "user" + mRun));
        }

        [Fact]
        public void TableHandlerKeepsAValueWithAQuote()
        {
            var company = new TableHandler(ConnectionString, "Company");
            string name = "O'Neil " + mRun;

            // The apostrophe in the name must reach the database unchanged through insert, lookup,
            // update and delete.
            Assert.Equal(1, company.InsertRow(new List<ColumnValue> { new ColumnValue("회사명", name) }));
            Assert.Equal(name, company.QueryValue("Company", "회사명", "회사명", name));

            Assert.Equal(1, company.UpdateRow("회사명", name, new List<ColumnValue> { new ColumnValue("회사명", name + "'s") }));
            Assert.Equal(name + "'s", company.QueryValue("Company", "회사명", "회사명", name + "'s"));

            Assert.Equal(1, company.DeleteRow("회사명", name + "'s"));
            Assert.Null(company.QueryValue("Company", "회사명", "회사명", name + "'s"));
        }

        [Fact]
        public void DataConnectionReadsListsAndValues()
        {
            var site = new TableHandler(ConnectionString, "Site");
            foreach (string name in new[] { "North", "South" })
                site.InsertRow(new List<ColumnValue> { new ColumnValue("회사명", mRun), new ColumnValue("작업현장명", name) });
            var db = new DataConnection(ConnectionString);

            // The list is sorted before comparing, because the query gives rows in no fixed order.
            Assert.Equal(new[] { "North", "South" }, db.QueryTable("Site", "작업현장명", "회사명", mRun).OrderBy(s => s));
            // A second pair of column and value narrows the rows further, here to South.
            Assert.Equal(new[] { "South" }, db.QueryTable("Site", "작업현장명", "회사명", mRun, "작업현장명", "South"));
            // Without a condition the whole column comes back, rows of other runs included, so
            // Contains is used.
            Assert.Contains(mRun, db.QueryTable("Site", "회사명"));
            Assert.Equal("North", db.QueryValue("Site", "작업현장명", "회사명", mRun, "작업현장명", "North"));

            // A query without rows gives an empty list and a null value.
            Assert.Empty(db.QueryTable("Site", "작업현장명", "회사명", "Z" + mRun));
            Assert.Null(db.QueryValue("Site", "작업현장명", "회사명", "Z" + mRun));

            // A failing statement gives -1 and null.
            Assert.Equal(-1, db.ExecuteCommand("DELETE FROM NoSuchTable"));
            // QueryTable2 takes a full SQL statement instead of table and column names.
            Assert.Null(db.QueryTable2("SELECT Name FROM NoSuchTable"));

            Assert.Equal(2, site.DeleteRow("회사명", mRun));
        }

        [Fact]
        public void DataConnectionAnswersMinusOneAndNullWithoutAServer()
        {
            // No server listens on port 1, and Connection Timeout=2 keeps each failed connect
            // short.
            var db = new DataConnection("server=127.0.0.1;port=1;user=rennera;password=rennera;database=rennera;SslMode=None;Connection Timeout=2");

            Assert.Equal(-1, db.ExecuteCommand("SELECT 1"));
            Assert.Null(db.QueryTable("Devices", "DeviceId"));
            Assert.Null(db.QueryValue("SELECT 1"));
        }
    }
}

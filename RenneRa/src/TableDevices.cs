using System.Collections.Generic;
using System.Data;
using System.Diagnostics;

namespace RenneRa
{
    /// <summary>
    /// 센서 정보 테이블
    /// </summary>
    public class TableDevices : TableHandler
    {
        /// <summary>
        /// 생성자
        /// </summary>
        /// <param name="connectionString"></param>
        public TableDevices(string connectionString) : base(connectionString, "Devices") { }

        /// <summary>
        /// 행 삽입
        /// </summary>
        /// <param name="inserts">DeviceID, Type, Firmware, Bluetooth, Company, Site</param>
        public int InsertRow(string deviceId, string deviceType, string firmware, 
            string bluetooth = null, string company = null, string site = null)
        {
            // Only the three required columns are always listed; each optional column is appended
            // only when its value is non-empty, so the column list and the values list must grow
            // in the same order.
            string query = "INSERT INTO Devices(DeviceId, Type, Firmware";
            string values = "'" + EscapeValue(deviceId) + "', '" + EscapeValue(deviceType) + "', '" + EscapeValue(firmware) + "'";

            // A null or empty optional value leaves the column out entirely, so the database
            // default applies instead of an empty string.
            if (!string.IsNullOrEmpty(bluetooth))
            {
                query += ", Bluetooth";
                values += ", '" + EscapeValue(bluetooth) + "'";
            }
            if (!string.IsNullOrEmpty(company))
            {
                query += ", Company";
                values += ", '" + EscapeValue(company) + "'";
            }
            if (!string.IsNullOrEmpty(site))
            {
                query += ", Site";
                values += ", '" + EscapeValue(site) + "'";
            }
            // The column list and the values list are closed here together; both must hold the
            // same number of entries or the insert fails.
            query += ") VALUES(" + values + ")";
            Debug.WriteLine(query);
            return base.ExecuteCommand(query);
        }

        /// <summary>
        /// 회사 별로 질의
        /// </summary>
        /// <param name="companyName"></param>
        /// <returns></returns>
        public DataSet GetRowsByCompany(string companyName)
        {
            return base.GetRowsByValue("Company", companyName);
        }
        /// <summary>
        /// 사이트별로 질의
        /// </summary>
        /// <param name="siteName"></param>
        /// <returns></returns>
        public DataSet GetRowsBySite(string siteName)
        {
            return base.GetRowsByValue("Site", siteName);
        }

        /// <summary>
        /// 행 삭제 - ID
        /// </summary>
        /// <param name="deviceID"></param>
        /// <returns></returns>
        public int DeleteRow(string deviceID)
        {
            return base.DeleteRow("DeviceID", deviceID);
        }

        /// <summary>
        /// 행 갱신(회사,사이트)
        /// </summary>
        /// <param name="deviceID"></param>
        /// <param name="company"></param>
        /// <param name="site"></param>
        /// <returns></returns>
        public int UpdateRow(string deviceID, string company, string site)
        {
            // Both columns are always written, so passing null for one of them writes an empty
            // quoted value rather than leaving the old value in place.
            List<ColumnValue> updates = new List<ColumnValue>();

            updates.Add(new ColumnValue("Company", company));
            updates.Add(new ColumnValue("Site", site));

            return base.UpdateRow("DeviceId", deviceID, updates);
        }
        /// <summary>
        /// 선택된 텍스트로 시작하는 Max ID를 가져옴
        /// </summary>
        /// <param name="selectString">선택할 텍스트</param>
        public string GetMaxDeviceID(string selectString)
        {
            // The argument is used as a LIKE pattern as given, so the caller supplies the
            // wildcards, e.g. "AB%" matches every ID starting with "AB". MAX compares the IDs as
            // strings, so "AB9" ranks above "AB10".
            string query = "SELECT MAX(DeviceId) FROM Devices WHERE DeviceId LIKE '" + EscapeValue(selectString) + "'";
            return base.QueryValue(query);
        }
    }
}

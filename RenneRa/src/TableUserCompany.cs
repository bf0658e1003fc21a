using System.Data;

namespace RenneRa
{
    /// <summary>
    /// 사용자 회사 정보 테이블
    /// </summary>
    public class TableUserCompany : TableHandler
    {
        /// <summary>
        /// 생성자
        /// </summary>
        /// <param name="connectionString">접속 문자열</param>
        public TableUserCompany(string connectionString) : base(connectionString, "UserCompany") { }

        /// <summary>
        /// UserID가 가지고 있는 회사 리스트 반환
        /// </summary>
        /// <param name="userId"></param>
        /// <returns></returns>
        public DataSet GetRowsByUserID(string userId)
        {
            // Only SeqNum and Company are selected, so callers get one row per company linked to
            // the user; an unknown user returns an empty table.
            string query = "SELECT SeqNum, Company FROM UserCompany WHERE UserID = '" + EscapeValue(userId) + "'";
            return base.QueryTable(query);
        }
    }
}

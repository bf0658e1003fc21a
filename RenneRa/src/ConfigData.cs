namespace RenneRa
{
    /// <summary>
    /// 데이터베이스 설정을 위한 Class
    /// </summary>
    public class ConfigData
    {
        // 서버용 설정
        public static string ConnectionString = "server=203.0.113.10;user=root;database=rennera;port=3306;password=YOUR_PASSWORD;SslMode=Required; Allow User Variables=True";
    }
}

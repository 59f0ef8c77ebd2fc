/*
 * Looks up a person's most recent leave request in SQL Server and returns it as one
 * tab-and-newline separated text record. The constructor calls Initialize, which reads the
 * PersonalConnectionString setting and throws if it is missing or blank. xml01 then opens a
 * connection per call, joins the request with its manager and leave class, and builds a status
 * from the class name and approval code.
 */
using System;
using System.Data.SqlClient;
using System.Web.Configuration;
using PersonalLibrary;

public class xml01_DataReader {

    /// <summary>
    /// Set only by Initialize and read by xml01 on each call.
    /// </summary>
    private string Sql_ConnString = "";

    public xml01_DataReader()
    {
        //
        // 建構函式的程式碼都在這裡
        //
        Initialize();
    }


	public void Initialize()
	{
        // A missing entry and a whitespace-only value are both rejected.
        if (WebConfigurationManager.ConnectionStrings["PersonalConnectionString"] == null || WebConfigurationManager.ConnectionStrings["PersonalConnectionString"].ConnectionString.Trim() == "")
        {
            throw new Exception("Web.Config 的 <connectionStrings> 區段中，要有一個名稱為 PersonalConnectionString 資料庫連接字串。");

        }

        Sql_ConnString = WebConfigurationManager.ConnectionStrings["PersonalConnectionString"].ConnectionString;
        
	}
	public string xml01(string m_id)
	{
		string result="";
        string excuseClsName = "";
        string mgName = "";
        string personId = "";
        // These keep "*" in the output when no request is found.
        string beginDate="*";
        string beginTime = "*";
        string endDate = "*";
        string endTime = "*";
        string fc_status = "*";
        int fc_save = 0;

        SqlConnection conn = new SqlConnection(Sql_ConnString);
        Decoder decoder = new Decoder();

        //取最新1筆假單
        string cmdSql = "select top 1 a.ExcuseDate,b.mg_name,c.ExcuseClsName,a.PersonID,a.BeginDate,a.BeginTime,a.EndDate,a.EndTime,a.fc_save ";
               cmdSql+= " from PerExcuse a inner join Manager b on a.mg_sid = b.mg_sid inner join humExcuseCls c on a.ExcuseClsID = c.ExcuseClsID ";
               // Order by 1 sorts on the first selected column, ExcuseDate, so top 1 is the latest
               // request.
               cmdSql+=" where a.PersonID = @PersonID Order by 1 Desc";

               conn.Open();
        SqlDataReader rdr = null;
        try
        {
            SqlCommand cmd = new SqlCommand(cmdSql, conn);
            // A null id is sent as an empty string, but the else branch echoes the null itself,
            // which concatenates as empty.
            cmd.Parameters.AddWithValue("@PersonID", m_id ?? "");
            rdr = cmd.ExecuteReader(System.Data.CommandBehavior.CloseConnection); //關閉 DataReader 物件時自動關閉資料庫連接
        
            rdr.Read();
            // With top 1, HasRows means the single Read above landed on that row.
            if (rdr.HasRows) //如果有找到資料
            {
                fc_status = "";
                fc_save = Convert.ToInt16(rdr["fc_save"]);
                excuseClsName = Convert.ToString(rdr["ExcuseClsName"]).Trim();
                mgName = Convert.ToString(rdr["mg_name"]).Trim();
                personId = Convert.ToString(rdr["PersonID"]);
                beginDate = Convert.ToString(rdr["BeginDate"]);
                beginTime = Convert.ToString(rdr["BeginTime"]);
                endDate = Convert.ToString(rdr["EndDate"]);
                endTime = Convert.ToString(rdr["EndTime"]);

                fc_status =  excuseClsName + " ";
                // Codes other than 0, 1 or 2 append nothing, leaving the class name with a
                // trailing space.
                switch(fc_save)
                {
                    case  0 : fc_status+="尚未簽核"; break;
                    case  1 : fc_status+="二級ok"; break;
                    case  2 : fc_status+="准假"; break;
                }

            }
            else
            {
                personId = m_id;
                mgName ="無假單資料...";
            }
        }
        finally
        {
            //關閉連線
            if (rdr != null) rdr.Close();
            // The reader's close already closes the connection; this also covers a failure before
            // the reader exists.
            conn.Close();
        }

        // The output is nine fields, separated by tab and newline, in fixed order; the last
        // two are always "*". Example with no request:
        // "X\t\n無假單資料...\t\n*\t\n*\t\n*\t\n*\t\n*\t\n*\t\n*" style.
        result = personId + "\t\n" + mgName + "\t\n" + beginDate + "\t\n" + beginTime;
        result = result + "\t\n" + endDate + "\t\n" + endTime + "\t\n" + fc_status + "\t\n*\t\n*";

        return result;

    }

}

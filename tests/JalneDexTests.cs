using System;
using System.Data;
using System.Linq;
using JalneDex;
using MySql.Data.MySqlClient;
using SisenStudioClass;
using Xunit;

public class JalneDexTests
{
    static readonly string MySqlConn = Environment.GetEnvironmentVariable("JALNEDEX_MYSQL")
        ?? "Server=127.0.0.1;Port=3306;Database=jalnedex;Uid=jalnedex;Pwd=jalnedex;SslMode=Disabled;CharSet=utf8mb4";
    static readonly string SqlServerConn = Environment.GetEnvironmentVariable("JALNEDEX_SQLSERVER")
        ?? "Data Source=127.0.0.1,1433;Initial Catalog=jalnedex;User ID=sa;Password=jalnedex;Encrypt=false";

    /// <summary>
    /// Twelve hex digits of a new GUID, such as 3f2a9c0b71de. They serve as ids and prefixes so
    /// that rows from earlier runs or other tests never match.
    /// </summary>
    static string NewId()
    {
        return Guid.NewGuid().ToString("N").Substring(0, 12);
    }

    /// <summary>
    /// Reads rows straight from MariaDB, values as @p0, @p1 ...
    /// </summary>
    static DataTable Rows(string sql, params object[] values)
    {
        using (MySqlConnection cn = new MySqlConnection(MySqlConn))
        using (MySqlCommand cmd = new MySqlCommand(sql, cn))
        {
            for (int i = 0; i < values.Length; i++)
                cmd.Parameters.AddWithValue("@p" + i, values[i]);
            DataTable dt = new DataTable();
            new MySqlDataAdapter(cmd).Fill(dt);
            return dt;
        }
    }

    [Fact]
    public void SisenStudioClassHashesAndQuotes()
    {
        Assert.Equal("900150983CD24FB0D6963F7D28E17F72", SisenJM.MD5String("abc", true));
        Assert.Equal("900150983cd24fb0d6963f7d28e17f72", SisenJM.MD5String("abc", false));
        Assert.Equal("", SisenStudioClass.Data.SQLTool.GetDataStr(null));
        Assert.Equal("O''Brien", SisenStudioClass.Data.SQLTool.GetDataStr("O'Brien"));
    }

    [Fact]
    public void SqlDBbRethrowsTheServersError()
    {
        var db = new SisenStudioClass.Data.SqlDBb(SqlServerConn);
        // A server error must come out of ModifyDataBase as a SqlException, while a statement that
        // matches no rows must give false instead.
        Assert.ThrowsAny<System.Data.SqlClient.SqlException>(() => db.ModifyDataBase("update NoSuchTable set x=1"));
        Assert.False(db.ModifyDataBase("update WorkGroup set SortNum=0 where WorkGroupId='none'"));
    }

    [Theory]
    [InlineData("mysql")]
    [InlineData("sql")]
    public void WorkGroupAddedModifiedDeletedAndRootRefused(string kind)
    {
        dynamic d = kind == "mysql" ? (object)new MySqlDataClass(MySqlConn) : new SqlDataClass(SqlServerConn);
        string id = NewId();
        // Adding a group with id 1 is expected to be refused. The next add, with a null parent, is
        // expected to store parent 1.
        Assert.False(d.ServerWorkGroupAdd("1", null, "根", "", 0));
        Assert.True(d.ServerWorkGroupAdd(id, null, "销售部", "备注", 2));
        DataRow row = Rows("select * from WorkGroup where WorkGroupId=@p0", id).Rows[0];
        Assert.Equal("1", row["PWorkGroupId"]);
        Assert.Equal("销售部", row["WorkGroupName"]);

        Assert.True(d.ServerWorkGroupModify(id, "1", "市场部", "", 3));
        row = Rows("select * from WorkGroup where WorkGroupId=@p0", id).Rows[0];
        Assert.Equal("市场部", row["WorkGroupName"]);
        // SortNum must come back as a boxed int 3; a long from the driver would fail this check.
        Assert.Equal(3, row["SortNum"]);

        Assert.True(d.ServerWorkGroupDel(id));
        Assert.Equal(0, Rows("select * from WorkGroup where WorkGroupId=@p0", id).Rows.Count);
    }

    [Theory]
    [InlineData("mysql")]
    [InlineData("sql")]
    public void UserAddedModifiedAndDeleted(string kind)
    {
        dynamic d = kind == "mysql" ? (object)new MySqlDataClass(MySqlConn) : new SqlDataClass(SqlServerConn);
        string no = NewId();
        // With an empty group array, the add is expected to fail and leave no user row.
        Assert.False(d.ServerUserAdd(no, "pw", "O'Brien", 1, 30, "经理", "1", "", "", "", "", "", "", "", new string[0]));
        Assert.Equal(0, Rows("select * from UserList where UserNo=@p0", no).Rows.Count);

        Assert.True(d.ServerUserAdd(no, "pw", "O'Brien", 1, 30, "经理", "1", "", "tel", "mobile", "a@b.c", "", "", "", new[] { "g1", "g2" }));
        DataRow user = Rows("select * from UserList where UserNo=@p0", no).Rows[0];
        Assert.Equal("O'Brien", user["UserTName"]);
        // The password is expected to be stored as the upper-case MD5 hex of the plain text, not
        // as the text itself.
        Assert.Equal(SisenJM.MD5String("pw", true), user["UserPass"]);
        Assert.Equal(2, Rows("select * from WorkGroupUserList where UserNo=@p0", no).Rows.Count);

        Assert.True(d.ServerUserModifyPassword(no, "new"));
        Assert.True(d.ServerUserModify(no, "李四", 0, 31, "主管", "2", "", "", "", "", "", "北京"));
        user = Rows("select * from UserList where UserNo=@p0", no).Rows[0];
        Assert.Equal(SisenJM.MD5String("new", true), user["UserPass"]);
        Assert.Equal("李四", user["UserTName"]);
        Assert.Equal("北京", user["UserAddress"]);

        // Setting the groups to g3 alone must replace g1 and g2, not add to them.
        Assert.True(d.ServerUserModifyWorkGroup(no, new[] { "g3" }));
        DataTable groups = Rows("select WorkGroupId from WorkGroupUserList where UserNo=@p0", no);
        Assert.Equal("g3", Assert.Single(groups.Rows.Cast<DataRow>())["WorkGroupId"]);

        Assert.True(d.ServerUserDel(no));
        Assert.Equal(0, Rows("select * from UserList where UserNo=@p0", no).Rows.Count);
    }

    [Fact]
    public void MySqlUserAddAndGroupChangeAreUndoneWhenAGroupFails()
    {
        var d = new MySqlDataClass(MySqlConn);
        string no = NewId();
        // A 60-character group id is expected to make the group write fail. The checks below then
        // require the user row and every link row to be gone, and a failed group change to leave
        // g1 and g2 as they were.
        string tooLong = new string('g', 60);
        Assert.False(d.ServerUserAdd(no, "pw", "Ann", 1, 30, "", "1", "", "", "", "", "", "", "", new[] { "g1", tooLong }));
        Assert.Equal(0, Rows("select * from UserList where UserNo=@p0", no).Rows.Count);
        Assert.Equal(0, Rows("select * from WorkGroupUserList where UserNo=@p0", no).Rows.Count);

        Assert.True(d.ServerUserAdd(no, "pw", "Ann", 1, 30, "", "1", "", "", "", "", "", "", "", new[] { "g1", "g2" }));
        Assert.False(d.ServerUserModifyWorkGroup(no, new[] { "g3", tooLong }));
        Assert.Equal(new object[] { "g1", "g2" }, Rows("select WorkGroupId from WorkGroupUserList where UserNo=@p0 order by WorkGroupId", no).Rows.Cast<DataRow>().Select(r => r[0]).ToArray());
    }

    [Fact]
    public void MySqlClassQueriesWholePagedAndCounted()
    {
        MySqlClass db = new MySqlClass(MySqlConn);
        string p = NewId();
        for (int i = 0; i < 3; i++)
            Assert.True(db.InsertData("WorkGroup", new[] { "WorkGroupId", "PWorkGroupId", "WorkGroupName", "SortNum" }, new object[] { p + i, "1", "组" + i, i }));
        string select = "select * from WorkGroup where WorkGroupId like '" + p + "%' order by WorkGroupId";

        Assert.Equal(3, db.DTList(select).Rows.Count);
        // With the rows ordered p0, p1, p2 and both paging arguments set to 1, exactly the second
        // row, p1, is expected.
        Assert.Equal(p + "1", Assert.Single(db.DTList(select, 1, 1).Rows.Cast<DataRow>())["WorkGroupId"]);
        Assert.Equal(3, db.DSList(select).Tables[0].Rows.Count);
        Assert.Equal(3, db.GetDataTableCount("WorkGroup", "WorkGroupId like '" + p + "%'"));
        // Rows from this and other tests stay in WorkGroup, so the unfiltered count is checked
        // against a direct count rather than a fixed number.
        Assert.Equal(Rows("select * from WorkGroup").Rows.Count, db.GetDataTableCount("WorkGroup"));
    }

    [Fact]
    public void MySqlClassModifiesAndWritesBack()
    {
        MySqlClass db = new MySqlClass(MySqlConn);
        string p = NewId();
        Assert.True(db.InsertData("WorkGroup", new[] { "WorkGroupId", "WorkGroupName" }, new object[] { p + "0", "甲" }));
        Assert.True(db.InsertData("WorkGroup", new[] { "WorkGroupId", "WorkGroupName" }, new object[] { p + "1", "乙" }));
        // The condition is passed as the text that follows the key column, here ='<id>0', so the
        // caller does its own quoting.
        Assert.True(db.ModifyData("WorkGroup", "WorkGroupId", "='" + p + "0'", new[] { "WorkGroupName" }, new object[] { "改名" }));
        Assert.Equal("改名", Rows("select * from WorkGroup where WorkGroupId=@p0", p + "0").Rows[0]["WorkGroupName"]);

        string select = "select * from WorkGroup where WorkGroupId like '" + p + "%' order by WorkGroupId";
        DataTable dt = db.DTList(select);
        dt.Rows[1]["WorkGroupName"] = "写回";
        // DbUpDate is given the changed table and the select that filled it, and only the edited
        // second row is then checked.
        Assert.True(db.DbUpDate(dt, "WorkGroup", select));
        Assert.Equal("写回", Rows("select * from WorkGroup where WorkGroupId=@p0", p + "1").Rows[0]["WorkGroupName"]);

        string delete = "delete from WorkGroup where WorkGroupId like '" + p + "%'";
        // The first delete removes two rows and returns true, the repeat finds none and returns
        // false, and a missing table throws MySqlException rather than returning false.
        Assert.True(db.ModifyDataBase(delete));
        Assert.False(db.ModifyDataBase(delete));
        Assert.ThrowsAny<MySqlException>(() => db.ModifyDataBase("update NoSuchTable set x=1"));
    }
}

/*
 * Keeps work groups, users and user-to-group links in the WorkGroup, UserList and
 * WorkGroupUserList MySQL tables, using the connection string given to the constructor. Every
 * write goes through ServerUserDataBaseExecute, which binds arguments by position to @p0, @p1 and
 * so on. It runs each statement on its own connection and transaction and turns any exception into
 * false. Because each statement commits separately, methods that write several rows, such as
 * adding a user with groups or replacing a user's groups, undo their earlier steps with further
 * deletes and inserts when a later step fails. Database errors reach callers only as a false
 * return.
 */
using System;

namespace JalneDex
{
    /// <summary>
    /// MySql数据访问，具体业务数据请自行建立单独的数据类来访问
    /// </summary>
    public class MySqlDataClass
    {
        /// <summary>
        /// Read by every method that touches the database; because it is public, changing it
        /// affects all later calls.
        /// </summary>
        public string _SqlConnStr;//服务器数据库连接
        /// <summary>
        /// MySql数据访问，具体业务数据请自行建立单独的数据类来访问
        /// </summary>
        /// <param name="MySqlConnStr">传入数据库连接</param>
        public MySqlDataClass(string MySqlConnStr)
        {
            _SqlConnStr = MySqlConnStr;
        }
        /// <summary>
        /// 服务器添加工作组
        /// </summary>
        /// <param name="workgroupid"></param>
        /// <param name="PWorkGroupId"></param>
        /// <param name="WorkGroupName"></param>
        /// <param name="WorkGroupRemark"></param>
        /// <param name="SortNum"></param>
        /// <returns></returns>
        public bool ServerWorkGroupAdd(string workgroupid, string PWorkGroupId, string WorkGroupName, string WorkGroupRemark, int SortNum)
        {
            //如果是Root节点
            if (workgroupid.Trim() == "1")
            {
                // Id "1" is the root group and is never inserted through this method. The id is
                // trimmed only for this test, and a null workgroupid throws here before any
                // database access.
                return false;
            }
            if (PWorkGroupId == null)
            {
                // A missing or blank parent, including "  " after Trim, puts the new group
                // directly under the root "1".
                PWorkGroupId = "1";
            }
            if (PWorkGroupId.Trim() == "")
            {
                PWorkGroupId = "1";
            }

            string SqlText = "INSERT INTO WorkGroup(WorkGroupId,PWorkGroupId,WorkGroupName,WorkGroupRemark,SortNum) VALUES (@p0,@p1,@p2,@p3,@p4)";

            // Arguments bind by position: workgroupid to @p0 through SortNum to @p4.
            return ServerUserDataBaseExecute(SqlText, workgroupid, PWorkGroupId, WorkGroupName, WorkGroupRemark, SortNum);
        }
        /// <summary>
        /// 删除工作组
        /// </summary>
        /// <param name="workgroupid"></param>
        /// <returns></returns>
        public bool ServerWorkGroupDel(string workgroupid)
        {
            string SqlText = "Delete From WorkGroup WHERE WorkGroupId =@p0";
            // Returns false both on error and when no group has that id, since zero deleted rows
            // counts as failure.
            return ServerUserDataBaseExecute(SqlText, workgroupid);
        }
        public bool ServerWorkGroupModify(string workgroupid, string PWorkGroupId, string WorkGroupName, string WorkGroupRemark, int SortNum)
        {
            string SqlText = "UPDATE WorkGroup SET PWorkGroupId =@p0,WorkGroupName =@p1,WorkGroupRemark =@p2,SortNum=@p3 Where WorkGroupId =@p4";
            // workgroupid comes last because the WHERE clause binds it to @p4; this list must
            // follow the @p numbering.
            return ServerUserDataBaseExecute(SqlText, PWorkGroupId, WorkGroupName, WorkGroupRemark, SortNum, workgroupid);
        }
        /// <summary>
        /// 服务器添加用户
        /// </summary>
        /// <param name="userNo"></param>
        /// <param name="userPass"></param>
        /// <param name="UserTName"></param>
        /// <param name="UserSex"></param>
        /// <param name="UserAge"></param>
        /// <param name="UserZW"></param>
        /// <param name="UserLevel"></param>
        /// <param name="UserRemark"></param>
        /// <param name="UserTel"></param>
        /// <param name="UserMobile"></param>
        /// <param name="UserEmail"></param>
        /// <param name="UserWebSite"></param>
        /// <param name="UserAddress"></param>
        /// <param name="UserDetail"></param>
        /// <returns></returns>
        public bool ServerUserAdd(string userNo, string userPass, string UserTName, int UserSex, int UserAge, string UserZW,
        string UserLevel, string UserRemark, string UserTel, string UserMobile, string UserEmail, string UserWebSite,
        string UserAddress, string UserDetail, string[] WorkGroupId)
        {
            if (WorkGroupId == null)
            {
                // A user must join at least one group, so a null or empty group list returns false
                // before anything is written.
                return false;
            }
            if (WorkGroupId.Length == 0)
            {
                return false;
            }

            string SqlText = "INSERT INTO UserList(UserId,UserNo,UserPass,UserTName,UserSex,UserAge,UserZW,UserState,UserLevel,UserRemark,UserTel,UserMobile,UserEmail,UserWebSite,UserAddress,UserDetail) VALUES (@p0,@p1,@p2,@p3,@p4,@p5,@p6,1,@p7,@p8,@p9,@p10,@p11,@p12,@p13,@p14)";

            // userNo fills both @p0 (UserId) and @p1 (UserNo), and the password is passed through
            // SisenJM.MD5String before it is stored. UserState is the literal 1 in the statement,
            // which leaves 15 bound values, @p0 to @p14.
            bool blnDone = ServerUserDataBaseExecute(SqlText, userNo, userNo, SisenStudioClass.SisenJM.MD5String(userPass, true), UserTName, UserSex, UserAge, UserZW,
                UserLevel, UserRemark, UserTel, UserMobile, UserEmail, UserWebSite, UserAddress, UserDetail);
            if (!blnDone)
            {
                return blnDone;
            }

            foreach (string str in WorkGroupId)
            {
                SqlText = "INSERT INTO WorkGroupUserList(WId,UserNo,WorkGroupId) VALUES (@p0,@p1,@p2)";
                // Each link row gets a new 32-character Guid without hyphens as its WId.
                blnDone = ServerUserDataBaseExecute(SqlText, Guid.NewGuid().ToString("N"), userNo, str);
                if (!blnDone)
                {
                    //出错则删除已添加的工作组及用户
                    ServerUserDataBaseExecute("Delete From WorkGroupUserList WHERE UserNo =@p0", userNo);
                    ServerUserDel(userNo);
                    return false;
                }
            }
            // Reaching here means every link insert succeeded, so this is true.
            return blnDone;
        }
        /// <summary>
        /// 服务器修改用户密码
        /// </summary>
        /// <param name="userNo"></param>
        /// <param name="userPass"></param>
        /// <returns></returns>
        public bool ServerUserModifyPassword(string userNo, string userPass)
        {
            string SqlText = "UPDATE UserList SET UserPass =@p0 Where UserNo =@p1";
            // The value returned by MD5String is what gets stored; userNo binds to @p1 in the
            // WHERE clause.
            bool blnDone = ServerUserDataBaseExecute(SqlText, SisenStudioClass.SisenJM.MD5String(userPass, true), userNo);

            return blnDone;
        }
        /// <summary>
        /// 服务器修改用户资料
        /// </summary>
        /// <param name="userNo"></param>
        /// <param name="UserTName"></param>
        /// <param name="UserSex"></param>
        /// <param name="UserAge"></param>
        /// <param name="UserZW"></param>
        /// <param name="UserLevel"></param>
        /// <param name="UserRemark"></param>
        /// <param name="UserTel"></param>
        /// <param name="UserMobile"></param>
        /// <param name="UserEmail"></param>
        /// <param name="UserWebSite"></param>
        /// <param name="UserAddress"></param>
        /// <returns></returns>
        public bool ServerUserModify(string userNo,
        string UserTName, int UserSex, int UserAge, string UserZW,
        string UserLevel, string UserRemark, string UserTel, string UserMobile, string UserEmail, string UserWebSite,
        string UserAddress)
        {
            string SqlText = "UPDATE UserList SET UserTName =@p0"
            + ",UserSex =@p1,UserAge =@p2,UserZW=@p3,UserLevel=@p4,UserRemark=@p5" + ",UserTel =@p6,UserMobile =@p7,UserEmail =@p8,UserWebSite =@p9,UserAddress =@p10,UserIcon =@p11"
   + " Where UserNo =@p12";
            // UserIcon gets a new value on every profile change: the last 20 of the 32 characters
            // of a new Guid. userNo is the thirteenth value and binds to @p12 in the WHERE clause.
            bool blnDone = ServerUserDataBaseExecute(SqlText, UserTName, UserSex, UserAge, UserZW, UserLevel, UserRemark, UserTel, UserMobile, UserEmail, UserWebSite,
                UserAddress, Guid.NewGuid().ToString("N").Substring(12), userNo);
            return blnDone;
        }
        /// <summary>
        /// 服务器删除用户
        /// </summary>
        /// <param name="userNo"></param>
        /// <returns></returns>
        public bool ServerUserDel(string userNo)
        {
            string SqlText = "Delete From UserList WHERE UserNo =@p0";
            // Only the UserList row is removed here; rows in WorkGroupUserList are left as they
            // are.
            return ServerUserDataBaseExecute(SqlText, userNo);
        }
        /// <summary>
        /// 服务器修改用户工作组
        /// </summary>
        /// <param name="userNo"></param>
        /// <param name="WorkGroupId">工作组ID数组</param>
        /// <returns></returns>
        public bool ServerUserModifyWorkGroup(string userNo, string[] WorkGroupId)
        {
            if (WorkGroupId == null)
            {
                return false;
            }
            if (WorkGroupId.Length == 0)
            {
                return false;
            }
            //记下原有工作组，出错时恢复
            System.Data.DataTable OldWorkGroup = new System.Data.DataTable();
            try
            {
                // The current groups are read before anything is deleted, so they can be written
                // back if a later insert fails; if this read fails, nothing has changed yet and
                // false is returned.
                using (MySql.Data.MySqlClient.MySqlDataAdapter Da = new MySql.Data.MySqlClient.MySqlDataAdapter("Select WorkGroupId From WorkGroupUserList WHERE UserNo =@p0", _SqlConnStr))
                {
                    Da.SelectCommand.Parameters.AddWithValue("@p0", userNo);
                    Da.Fill(OldWorkGroup);
                }
            }
            catch (Exception)
            {
                return false;
            }
            //先清空指定用户的所有工作组
            string SqlText = "Delete From WorkGroupUserList WHERE UserNo =@p0";
            // The result is ignored because a user with no current links deletes zero rows, which
            // ServerUserDataBaseExecute reports as false.
            ServerUserDataBaseExecute(SqlText, userNo);
            foreach (string str in WorkGroupId)
            {
                SqlText = "INSERT INTO WorkGroupUserList(WId,UserNo,WorkGroupId) VALUES (@p0,@p1,@p2)";
                bool blnDone = ServerUserDataBaseExecute(SqlText, Guid.NewGuid().ToString("N"), userNo, str);
                if (!blnDone)
                {
                    //出错则恢复原有工作组
                    ServerUserDataBaseExecute("Delete From WorkGroupUserList WHERE UserNo =@p0", userNo);
                    foreach (System.Data.DataRow dr in OldWorkGroup.Rows)
                    {
                        // SqlText still holds the insert statement from the loop, so it is reused
                        // to write back each earlier group with a new WId; the results of this
                        // restore are not checked.
                        ServerUserDataBaseExecute(SqlText, Guid.NewGuid().ToString("N"), userNo, dr["WorkGroupId"]);
                    }
                    return false;
                }
            }
            // True only once every requested group has been linked.
            return true;
        }
        /// <summary>
        /// 修改MySql数据库
        /// </summary>
        /// <param name="sqltxt"></param>
        /// <returns></returns>
        private bool ServerUserDataBaseModify(string sqltxt)
        {
            MySqlClass Mydb = null;
            try
            {
                Mydb = new MySqlClass(_SqlConnStr);
                // MySqlClass.ModifyDataBase throws database errors, so this catch turns them into
                // false.
                return Mydb.ModifyDataBase(sqltxt);//服务器数据库连接
            }
            catch (Exception)
            {
            }
            return false;
        }
        /// <summary>
        /// 以参数方式修改MySql数据库，参数依次命名为 @p0、@p1 ...
        /// </summary>
        /// <param name="sqltxt"></param>
        /// <param name="values"></param>
        /// <returns></returns>
        private bool ServerUserDataBaseExecute(string sqltxt, params object[] values)
        {
            MySql.Data.MySqlClient.MySqlConnection cn = null;
            MySql.Data.MySqlClient.MySqlTransaction trans = null;
            MySql.Data.MySqlClient.MySqlCommand cmd = null;
            try
            {
                cn = new MySql.Data.MySqlClient.MySqlConnection(_SqlConnStr);
                cn.Open();
                trans = cn.BeginTransaction();
                cmd = new MySql.Data.MySqlClient.MySqlCommand(sqltxt, cn, trans);
                for (int i = 0; i < values.Length; i++)
                {
                    // Parameter names follow argument position, so the first value binds to @p0. A
                    // null value is bound as an empty string, so it is stored as "" rather than
                    // NULL; AddWithValue infers the type from each value, so ints stay numeric.
                    cmd.Parameters.AddWithValue("@p" + i, values[i] ?? "");
                }
                int QueryCount = cmd.ExecuteNonQuery();
                // The commit comes before the row count test, so a statement that affects no rows
                // is still committed and returns false.
                trans.Commit();
                return QueryCount > 0;
            }
            catch (Exception)
            {
                // Any failure, including one while opening or preparing, is reported only as
                // false; a rollback is attempted only when a transaction was started.
                try
                {
                    if (trans != null)
                    {
                        trans.Rollback();
                    }
                }
                catch { }
            }
            finally
            {
                // This cleanup runs after the return inside try as well as before the final return
                // false.
                try
                {
                    if (cmd != null)
                    {
                        cmd.Dispose();
                    }
                    if (cn != null)
                    {
                        cn.Close();
                        cn.Dispose();
                    }
                }
                catch { }
            }
            return false;
        }
    }

}

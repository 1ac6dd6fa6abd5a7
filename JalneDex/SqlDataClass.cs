/*
 * Keeps the same work group, user and user-to-group link rows as MySqlDataClass, but writes every
 * value straight into the SQL text. String values pass through
 * SisenStudioClass.Data.SQLTool.GetDataStr and are wrapped in single quotes, while integers are
 * appended with ToString and no quotes. Each statement goes to ServerUserDataBaseModify, which
 * hands it to SisenStudioClass.Data.SqlDBb.ModifyDataBase and turns any exception into false.
 * Statements run one by one, so adding a user with groups relies on a follow-up delete when a
 * later step fails.
 */
using System;

namespace JalneDex
{
    /// <summary>
    /// SqlDataClass类，具体业务数据请自行建立单独的数据类来访问
    /// </summary>
    public class SqlDataClass
    {
        /// <summary>
        /// Passed to a new SqlDBb for every statement that ServerUserDataBaseModify runs.
        /// </summary>
        public string _SqlConnStr;//服务器数据库连接
        /// <summary>
        /// SqlDataClass类，具体业务数据请自行建立单独的数据类来访问
        /// </summary>
        /// <param name="SqlConnStr">Sql数据库连接字符串</param>
        public SqlDataClass(string SqlConnStr)
        {
            _SqlConnStr = SqlConnStr;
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
                // Id "1" is the root group and is never inserted here; a null workgroupid throws
                // on Trim before any database access.
                return false;
            }
            if (PWorkGroupId == null)
            {
                // A null or blank parent places the new group directly under the root "1".
                PWorkGroupId = "1";
            }
            if (PWorkGroupId.Trim() == "")
            {
                PWorkGroupId = "1";
            }

            // Every string passes through GetDataStr before it is quoted, and SortNum is a bare
            // number, so a SortNum of 3 ends the list as ...,3).
            string SqlText = "INSERT INTO WorkGroup(WorkGroupId,PWorkGroupId,WorkGroupName,WorkGroupRemark,SortNum) VALUES ('" + SisenStudioClass.Data.SQLTool.GetDataStr(workgroupid) + "','" + SisenStudioClass.Data.SQLTool.GetDataStr(PWorkGroupId) + "','" + SisenStudioClass.Data.SQLTool.GetDataStr(WorkGroupName) + "','" + SisenStudioClass.Data.SQLTool.GetDataStr(WorkGroupRemark) + "'," + SortNum.ToString() + ")";

            return ServerUserDataBaseModify(SqlText);
        }
        /// <summary>
        /// 删除工作组
        /// </summary>
        /// <param name="workgroupid"></param>
        /// <returns></returns>
        public bool ServerWorkGroupDel(string workgroupid)
        {
            string SqlText = "Delete From WorkGroup WHERE WorkGroupId ='" + SisenStudioClass.Data.SQLTool.GetDataStr(workgroupid) + "'";
            // Returns what ModifyDataBase reports for the delete, or false if it throws.
            return ServerUserDataBaseModify(SqlText);
        }
        public bool ServerWorkGroupModify(string workgroupid, string PWorkGroupId, string WorkGroupName, string WorkGroupRemark, int SortNum)
        {
            // The row is found by workgroupid in the WHERE clause; SortNum is the only value left
            // unquoted.
            string SqlText = "UPDATE WorkGroup SET PWorkGroupId ='" + SisenStudioClass.Data.SQLTool.GetDataStr(PWorkGroupId) + "',WorkGroupName ='" + SisenStudioClass.Data.SQLTool.GetDataStr(WorkGroupName) + "',WorkGroupRemark ='" + SisenStudioClass.Data.SQLTool.GetDataStr(WorkGroupRemark) + "',SortNum=" + SortNum.ToString() + " Where WorkGroupId ='" + SisenStudioClass.Data.SQLTool.GetDataStr(workgroupid) + "'";
            return ServerUserDataBaseModify(SqlText);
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
        string UserAddress, string UserDetail,string[] WorkGroupId)
        {
            // A user must join at least one group, so a null or empty list returns false before
            // anything is written.
            if (WorkGroupId == null)
            {
                return false;
            }
            if (WorkGroupId.Length == 0)
            {
                return false;
            }

            // userNo is written to both UserId and UserNo, the password goes in as the MD5String
            // result, UserState is fixed at 1, and UserSex and UserAge are unquoted numbers.
            string SqlText = "INSERT INTO UserList(UserId,UserNo,UserPass,UserTName,UserSex,UserAge,UserZW,UserState,UserLevel,UserRemark,UserTel,UserMobile,UserEmail,UserWebSite,UserAddress,UserDetail) VALUES ('" + SisenStudioClass.Data.SQLTool.GetDataStr(userNo) + "','" + SisenStudioClass.Data.SQLTool.GetDataStr(userNo) + "','" + SisenStudioClass.SisenJM.MD5String(userPass, true) + "'," + "'" + SisenStudioClass.Data.SQLTool.GetDataStr(UserTName) + "'," + UserSex.ToString() + "," + UserAge.ToString() + ",'" + SisenStudioClass.Data.SQLTool.GetDataStr(UserZW) + "',1,'" + SisenStudioClass.Data.SQLTool.GetDataStr(UserLevel) + "','" + SisenStudioClass.Data.SQLTool.GetDataStr(UserRemark) + "'" + ",'" + SisenStudioClass.Data.SQLTool.GetDataStr(UserTel) + "','" + SisenStudioClass.Data.SQLTool.GetDataStr(UserMobile) + "','" + SisenStudioClass.Data.SQLTool.GetDataStr(UserEmail) + "','" + SisenStudioClass.Data.SQLTool.GetDataStr(UserWebSite) + "','" + SisenStudioClass.Data.SQLTool.GetDataStr(UserAddress) + "','" + SisenStudioClass.Data.SQLTool.GetDataStr(UserDetail) +"')";

            bool blnDone = ServerUserDataBaseModify(SqlText);
            if (!blnDone)
            {
                return blnDone;
            }

            foreach (string str in WorkGroupId)
            {
                // Each link row gets a new Guid without hyphens as its WId.
                SqlText = "INSERT INTO WorkGroupUserList(WId,UserNo,WorkGroupId) VALUES ('" + Guid.NewGuid().ToString("N") + "','" + SisenStudioClass.Data.SQLTool.GetDataStr(userNo) + "','" + SisenStudioClass.Data.SQLTool.GetDataStr(str) + "')";
                blnDone = ServerUserDataBaseModify(SqlText);
                if (!blnDone)
                {
                    // On a failed link only the user row is deleted; links inserted for earlier
                    // groups in this loop remain in WorkGroupUserList.
                    ServerUserDel(userNo);//出错则删除已添加的用户
                    return false;
                }
            }
            return blnDone;
        }
        /// <summary>
        /// 服务器修改用户密码
        /// </summary>
        /// <param name="userNo"></param>
        /// <param name="userPass"></param>
        /// <returns></returns>
        public bool ServerUserModifyPassword(string userNo,string userPass)
        {
            // Only the MD5String result of the new password is stored, in the row matched by
            // userNo.
            string SqlText = "UPDATE UserList SET UserPass ='" + SisenStudioClass.SisenJM.MD5String(userPass, true) + "'" +" Where UserNo ='" + SisenStudioClass.Data.SQLTool.GetDataStr(userNo) + "'";
            bool blnDone = ServerUserDataBaseModify(SqlText);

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
            // UserIcon gets the last 20 characters of a new Guid without hyphens on every profile
            // change; the row is matched by userNo.
            string SqlText = "UPDATE UserList SET UserTName ='" + SisenStudioClass.Data.SQLTool.GetDataStr(UserTName) + "'"
            + ",UserSex =" + UserSex.ToString() + ",UserAge =" + UserAge.ToString() + ",UserZW='" + SisenStudioClass.Data.SQLTool.GetDataStr(UserZW) + "',UserLevel='" + SisenStudioClass.Data.SQLTool.GetDataStr(UserLevel) + "',UserRemark='" + SisenStudioClass.Data.SQLTool.GetDataStr(UserRemark) + "'" + ",UserTel ='" + SisenStudioClass.Data.SQLTool.GetDataStr(UserTel) + "',UserMobile ='" + SisenStudioClass.Data.SQLTool.GetDataStr(UserMobile) + "',UserEmail ='" + SisenStudioClass.Data.SQLTool.GetDataStr(UserEmail) + "',UserWebSite ='" + SisenStudioClass.Data.SQLTool.GetDataStr(UserWebSite) + "',UserAddress ='" + SisenStudioClass.Data.SQLTool.GetDataStr(UserAddress) + "',UserIcon ='" + Guid.NewGuid().ToString("N").Substring(12)
   + "' Where UserNo ='" + SisenStudioClass.Data.SQLTool.GetDataStr(userNo) + "'";
            bool blnDone = ServerUserDataBaseModify(SqlText);
            return blnDone;
        }
        /// <summary>
        /// 服务器删除用户
        /// </summary>
        /// <param name="userNo"></param>
        /// <returns></returns>
        public bool ServerUserDel(string userNo)
        {
            string SqlText = "Delete From UserList WHERE UserNo ='" + SisenStudioClass.Data.SQLTool.GetDataStr(userNo) + "'";
            // Only the UserList row is removed; WorkGroupUserList rows for the user are left as
            // they are.
            return ServerUserDataBaseModify(SqlText);
        }
        /// <summary>
        /// 服务器修改用户工作组
        /// </summary>
        /// <param name="userNo"></param>
        /// <param name="WorkGroupId">工作组ID数组</param>
        /// <returns></returns>
        public bool ServerUserModifyWorkGroup(string userNo,string[] WorkGroupId)
        {
            if (WorkGroupId == null)
            {
                return false;
            }
            if (WorkGroupId.Length == 0)
            {
                return false;
            }
            //先清空指定用户的所有工作组
            string SqlText = "Delete From WorkGroupUserList WHERE UserNo ='" + SisenStudioClass.Data.SQLTool.GetDataStr(userNo) + "'";
            // The delete result is not checked, and the inserts below run either way.
            ServerUserDataBaseModify(SqlText);
            foreach (string str in WorkGroupId)
            {
                SqlText = "INSERT INTO WorkGroupUserList(WId,UserNo,WorkGroupId) VALUES ('" + Guid.NewGuid().ToString("N") + "','" + SisenStudioClass.Data.SQLTool.GetDataStr(userNo) + "','" + SisenStudioClass.Data.SQLTool.GetDataStr(str) + "')";
                bool blnDone = ServerUserDataBaseModify(SqlText);
                if (!blnDone)
                {
                    // The loop stops at the first failed insert and returns false; the earlier
                    // delete and inserts stay as they are, whereas MySqlDataClass writes back the
                    // previous groups at this point.
                    return false;
                }
            }
            return true;
        }
        /// <summary>
        /// 修改Sql数据库
        /// </summary>
        /// <param name="sqltxt"></param>
        /// <returns></returns>
        private bool ServerUserDataBaseModify(string sqltxt)
        {
            SisenStudioClass.Data.SqlDBb Mydb = null;
            try
            {
                Mydb = new SisenStudioClass.Data.SqlDBb(this._SqlConnStr);
                // The result is whatever SqlDBb.ModifyDataBase returns; any exception from
                // creating SqlDBb or running the statement becomes false.
                return Mydb.ModifyDataBase(sqltxt);//服务器数据库连接
            }
            catch (Exception)
            {
            }
            return false;
        }

    }
}

/*
 * Runs MySQL statements against the connection string in SqlConnStr, which the constructor or
 * SetConn sets and each method reads when it starts. Each method creates a fresh MySqlConnection,
 * runs one adapter or command, and stores any exception in a local instead of letting it escape at
 * once. It then disposes the command builder, adapter or command and closes the connection, each
 * in its own try, so a failing cleanup step does not skip the next. Only after that does it throw
 * the stored exception again. Query methods return a filled DataSet, a DataTable or a row count;
 * modify methods return whether any row was affected.
 */
using System;
using System.Text;

namespace JalneDex
{
    /// <summary>
    /// 简单 MySql数据库操作类
    /// </summary>
     class MySqlClass
    {
        /// <summary>
        /// 数据库连接地址
        /// </summary>
        public string SqlConnStr;

        /// <summary>
        /// /// 简单 MySql数据库操作类
        /// </summary>
        /// <param name="conntxt"></param>
        public MySqlClass(string conntxt)
        {
            // The string is only stored here; nothing connects until a query or modify method
            // runs, so a bad string fails only then.
            this.SqlConnStr = conntxt;
        }
        /// <summary>
        /// 重设数据库连接
        /// </summary>
        /// <param name="conntxt"></param>
        public void SetConn(string conntxt)
        {
            // The new string applies to calls that start afterwards, since each method reads
            // SqlConnStr once, when it creates its connection.
            this.SqlConnStr = conntxt;
        }
        #region 查询,,,,,,,,,,,,,,,,,,,,,,,,

        /// <summary>
        /// 查询数据 返回DataSet
        /// </summary>
        /// <param name="SqlCmdText">Sql查询语句</param>
        /// <returns></returns>
        public System.Data.DataSet DSList(string SqlCmdText)
        {
            // Ds is null only if the adapter fails before the DataSet is created, and in that case
            // Err1 is set and thrown below, so a failed call never returns null.
            System.Data.DataSet Ds = null;
            MySql.Data.MySqlClient.MySqlConnection cn = null;
            MySql.Data.MySqlClient.MySqlDataAdapter Da = null;
            Exception Err1 = null;
            try
            {
                //打开连接
                cn = new MySql.Data.MySqlClient.MySqlConnection(this.SqlConnStr);
                Da = new MySql.Data.MySqlClient.MySqlDataAdapter(SqlCmdText, cn);
                Ds = new System.Data.DataSet();
                // The connection is not opened explicitly because Fill opens a closed connection
                // itself and closes it again when done. Each result set that SqlCmdText returns
                // becomes its own table in Ds.
                Da.Fill(Ds);
            }
            catch (Exception Err)
            {
                Err1 = Err;
            }
            // Cleanup runs before the throw below, so the connection is released whether or not
            // Fill succeeded; the empty catch keeps a disposal error from replacing the query
            // error.
            try
            {
                if (Da != null)
                { Da.Dispose(); }
            }
            catch { }

            try
            {
                if (cn != null)
                {
                    cn.Close();
                    cn.Dispose();
                }
            }
            catch { } 
            // Only the error captured from the query reaches the caller; errors from the cleanup
            // blocks above are dropped.
            if (Err1 != null)
            {
                throw Err1;
            }
            return Ds;
        }
        /// <summary>
        /// 查询数据 返回DataTable
        /// </summary>
        /// <param name="SqlCmdText">Sql查询语句</param>
        public System.Data.DataTable DTList(string SqlCmdText)
        {

            System.Data.DataTable dt = null;
            MySql.Data.MySqlClient.MySqlConnection cn = null;
            MySql.Data.MySqlClient.MySqlDataAdapter Da = null;
            Exception Err1 = null;
            try
            {
                //打开连接
                cn = new MySql.Data.MySqlClient.MySqlConnection(this.SqlConnStr);
                Da = new MySql.Data.MySqlClient.MySqlDataAdapter(SqlCmdText, cn);
                dt = new System.Data.DataTable();
                // Fill with a single DataTable loads only the first result set when SqlCmdText
                // returns several.
                Da.Fill(dt);
            }
            catch (Exception Err)
            {
                Err1 = Err;
            }
            try
            {
                if (Da != null)
                { Da.Dispose(); }
            }
            catch { }

            try
            {
                if (cn != null)
                {
                    cn.Close();
                    cn.Dispose();
                }
            }
            catch { }

            if (Err1 != null)
            {
                throw Err1;
            }
            return dt;
        }
        /// <summary>
        /// 查询数据 返回DataTable
        /// </summary>
        /// <param name="SqlCmdText">Sql查询语句</param>
        /// <param name="StartNum">起始行</param>
        /// <param name="MaxNum">最大行数</param>
        public System.Data.DataTable DTList(string SqlCmdText, int StartNum, int MaxNum)
        {
            System.Data.DataTable dt = null;
            MySql.Data.MySqlClient.MySqlConnection cn = null;
            MySql.Data.MySqlClient.MySqlDataAdapter Da = null;
            Exception Err1 = null;
            try
            {
                //打开连接
                cn = new MySql.Data.MySqlClient.MySqlConnection(this.SqlConnStr);
                Da = new MySql.Data.MySqlClient.MySqlDataAdapter(SqlCmdText, cn);
                dt = new System.Data.DataTable();
                // Fill skips StartNum rows and then loads at most MaxNum rows into dt; with
                // StartNum 20 and MaxNum 10 it returns the 21st through 30th rows. The skipped
                // rows are still read from the server, since SqlCmdText itself is not narrowed. A
                // MaxNum of 0 loads every row after StartNum, and a negative argument throws,
                // which is captured and thrown again.
                Da.Fill(StartNum, MaxNum, new System.Data.DataTable[] { dt });
            }
            catch (Exception Err)
            {
                Err1 = Err;
            }
            try
            {
                if (Da != null)
                { Da.Dispose(); }
            }
            catch
            { }

            try
            {
                if (cn != null)
                {
                    cn.Close();
                    cn.Dispose();
                }
            }
            catch { }

            if (Err1 != null)
            {
                throw Err1;
            }
            return dt;
        }
        /// <summary>
        /// 指定表的记录数
        /// </summary>
        /// <param name="TableName">表名</param>
        public int GetDataTableCount(string TableName)
        {
            MySql.Data.MySqlClient.MySqlConnection cn = null;
            MySql.Data.MySqlClient.MySqlDataAdapter Da = null;
            Exception Err1 = null;
            int iCount = 0;
            try
            {
                //打开连接
                cn = new MySql.Data.MySqlClient.MySqlConnection(this.SqlConnStr);
                // Unlike Fill, ExecuteScalar needs a connection that is already open, so it is
                // opened explicitly here.
                cn.Open();
                // TableName goes into the statement text unchanged; for "UserList" the statement
                // is Select Count(*) From UserList.
                Da = new MySql.Data.MySqlClient.MySqlDataAdapter("Select Count(*) From " + TableName, cn);
                // The adapter only holds the command, and ExecuteScalar runs it directly. The
                // count is converted through its string form, so a count above int.MaxValue makes
                // int.Parse throw, and that error is captured and thrown again like any query
                // error.
                iCount = int.Parse(Da.SelectCommand.ExecuteScalar().ToString());
            }
            catch (Exception Err)
            {
                //错误
                Err1 = Err;
            }
            try
            {
                if (Da != null)
                { Da.Dispose(); }
            }
            catch
            { }

            try
            {
                if (cn != null)
                {
                    cn.Close();
                    cn.Dispose();
                }
            }
            catch { }
            if (Err1 != null)
            {
                throw Err1;
            }
            // iCount stays 0 only on paths that throw, so a returned 0 means the table has no
            // rows.
            return iCount;
        }
        /// <summary>
        /// 指定表的记录数
        /// </summary>
        /// <param name="TableName">表名</param>
        /// <param name="WhereStr">条件，不含 Where</param>
        public int GetDataTableCount(string TableName, string WhereStr)
        {
            MySql.Data.MySqlClient.MySqlConnection cn = null;
            MySql.Data.MySqlClient.MySqlDataAdapter Da = null;
            Exception Err1 = null;
            int iCount = 0;
            try
            {
                //打开连接
                cn = new MySql.Data.MySqlClient.MySqlConnection(this.SqlConnStr);
                cn.Open();
                // WhereStr follows " Where " unchanged and must be a complete, non-empty
                // condition: TableName "UserList" with WhereStr "UserState=1" gives Select
                // Count(*) From UserList Where UserState=1.
                Da = new MySql.Data.MySqlClient.MySqlDataAdapter("Select Count(*) From " + TableName + " Where " + WhereStr, cn);
                iCount = int.Parse(Da.SelectCommand.ExecuteScalar().ToString());
            }
            catch (Exception Err)
            {
                Err1 = Err;
            }
            try
            {
                if (Da != null)
                { Da.Dispose(); }
            }
            catch
            { }

            try
            {
                if (cn != null)
                {
                    cn.Close();
                    cn.Dispose();
                }
            }
            catch { }

            if (Err1 != null)
            {
                throw Err1;
            }
            return iCount;
        }
        #endregion,...................................

        #region 修改,,,,,,,,,,,,,,,,,,,,,,,,
        /// <summary>
        /// 执行singSql语句，传入（insert into  update delete语句及事物类型）
        /// </summary>
        /// <param name="SqlCmdText"></param>
        public bool ModifyDataBase(string SqlCmdText)
        {
            bool blnDone = false;
            MySql.Data.MySqlClient.MySqlConnection cn = null;
            MySql.Data.MySqlClient.MySqlTransaction trans = null;
            MySql.Data.MySqlClient.MySqlCommand ComSql = null;
            Exception Err1 = null;

            try
            {
                cn = new MySql.Data.MySqlClient.MySqlConnection(this.SqlConnStr);
                //打开连接开始事物操作
                cn.Open();
                // Every statement in SqlCmdText runs in this one transaction, so they are
                // committed or rolled back together.
                trans = cn.BeginTransaction();
                ComSql = new MySql.Data.MySqlClient.MySqlCommand(SqlCmdText, cn, trans);
                // QueryCount is the number of affected rows reported by the server.
                int QueryCount = ComSql.ExecuteNonQuery();

                //提交事物
                trans.Commit();
                // The commit has already happened, so a statement that affects zero rows, such as
                // an update whose WHERE matches nothing, is committed and still reported as false.
                if (QueryCount > 0)
                {
                    blnDone = true;
                }
            }
            catch (Exception Err)
            {
                //出错则回滚事物
                Err1 = Err;
                // trans is null when opening the connection or starting the transaction failed,
                // and then there is nothing to roll back; a rollback error is swallowed so that
                // Err1 keeps the first failure.
                if (trans != null)
                {
                    try
                    {
                        trans.Rollback();
                    }
                    catch { }
                }
            }
            // The command is disposed before the connection it uses is closed.
            try
            {
                //关闭连接
                if (ComSql != null)
                {
                    ComSql.Dispose();
                }
                if (cn != null)
                {
                    cn.Close();
                    cn.Dispose();
                }
            }
            catch
            { }
            if (Err1 != null)
            {
                throw Err1;
            }
            return blnDone;
        }

        /// <summary>
        /// 提交数据DataTable的修改结果，限制于与数据库表一致的DataTable
        /// </summary>
        /// <param name="UpdateDt">使用Select * From 表，DataTable获得</param>
        /// <param name="TableName">提交到改表</param>
        /// <param name="SqlCmdText">Select语句</param>
        public bool OleDbUpDate(System.Data.DataTable UpdateDt, string TableName, string SqlCmdText)
        {
            MySql.Data.MySqlClient.MySqlConnection cn = null;
            MySql.Data.MySqlClient.MySqlDataAdapter Da = null;
            Exception Err1 = null;
            MySql.Data.MySqlClient.MySqlCommandBuilder commandBuilder = null;
            bool blnDone = false;
            try
            {
                cn = new MySql.Data.MySqlClient.MySqlConnection(this.SqlConnStr);
                Da = new MySql.Data.MySqlClient.MySqlDataAdapter(SqlCmdText, cn);
                // The command builder derives the INSERT, UPDATE and DELETE commands from
                // SqlCmdText, so that select must read a single table and include its primary key
                // for updates and deletes to be built.
                commandBuilder = new MySql.Data.MySqlClient.MySqlCommandBuilder(Da);

                // The caller's DataTable is renamed as a side effect and keeps the new name after
                // the call.
                UpdateDt.TableName = TableName;
                // Update sends rows by state: Added rows are inserted, Modified rows updated and
                // Deleted rows deleted, while Unchanged rows are skipped. A row whose update
                // affects no rows raises a concurrency exception, which ends up in Err1.
                Da.Update(UpdateDt);
                blnDone = true;
                // After a successful Update, AcceptChanges marks the remaining rows Unchanged, so
                // a second call does not resend them.
                UpdateDt.AcceptChanges();
            }
            catch (Exception Err)
            {
                Err1 = Err;
            }
            try
            {
                if (commandBuilder != null)
                { commandBuilder.Dispose(); }
            }
            catch { }

            try
            {
                if (Da != null)
                { Da.Dispose(); }
            }
            catch { }

            try
            {
                if (cn != null)
                {
                    cn.Close();
                    cn.Dispose();
                }
            }
            catch { }
            if (Err1 != null)
            {
                throw Err1;
            }
            // This is never false: the method either returns true or throws the captured error.
            return blnDone;

        }
        /// <summary>
        /// 提交数据DataTable的修改结果，限制于与数据库表一致的DataTable
        /// </summary>
        /// <param name="UpdateDt">使用Select * From 表，DataTable获得</param>
        /// <param name="TableName">提交到改表</param>
        /// <param name="SqlCmdText">Select语句</param>
        public bool DbUpDate(System.Data.DataTable UpdateDt, string TableName, string SqlCmdText)
        {
            // Forwards all three arguments unchanged, so it has the same result and exceptions as
            // OleDbUpDate.
            return OleDbUpDate(UpdateDt, TableName, SqlCmdText);
        }
        /// <summary>
        /// 插入新数据
        /// </summary>
        /// <param name="TableName">表名</param>
        /// <param name="Items">记录名数组</param>
        /// <param name="values">记录值数组 和定义一致</param>
        public bool InsertData(string TableName, string[] Items, object[] values)
        {
            bool blnDone = false;
            Exception Err1 = null;

            // Builds insert into T (a,b) values (@a,@b): with table "Users" and Items
            // {"Name","Age"} it becomes insert into Users (Name,Age) values (@Name,@Age). Column
            // names double as parameter names, so each must also be a valid parameter identifier.
            StringBuilder str = new StringBuilder("insert into " + TableName + " (");
            for (int i = 0; i < Items.Length; i++)
            {
                if (i == Items.Length - 1)
                {
                    str.Append(Items[i]);
                }
                else
                {
                    str.Append(Items[i] + ",");
                }
            }
            str.Append(") values (");
            for (int i = 0; i < Items.Length; i++)
            {
                if (i == Items.Length - 1)
                {
                    str.Append("@" + Items[i]);
                }
                else
                {
                    str.Append("@" + Items[i] + ",");
                }
            }
            str.Append(")");

            MySql.Data.MySqlClient.MySqlConnection cn = null;
            MySql.Data.MySqlClient.MySqlCommand cmd = null;
            try
            {
                cn = new MySql.Data.MySqlClient.MySqlConnection(this.SqlConnStr);
                cmd = new MySql.Data.MySqlClient.MySqlCommand(str.ToString(), cn);
                // values is read by the same index as Items, so it needs at least Items.Length
                // entries; a shorter array throws IndexOutOfRangeException, which is captured and
                // thrown again, and extra entries are ignored.
                for (int i = 0; i < Items.Length; i++)
                {
                    cmd.Parameters.AddWithValue("@" + Items[i], values[i]);
                }
                // The connection was just created and is still closed, so this opens it every
                // time.
                if (cn.State != System.Data.ConnectionState.Open)
                { cn.Open(); }
                // The insert runs without a transaction, unlike ModifyDataBase; true means at
                // least one row was inserted.
                int iInsert = cmd.ExecuteNonQuery();
                if (iInsert > 0)
                {
                    blnDone = true;
                }


            }
            catch (Exception Err)
            {
                Err1 = Err;
            }
            finally
            {
                // The cleanup sits in finally but still runs before the throw below, because the
                // exception was already caught into Err1.
                try
                {
                    if (cmd != null)
                    { cmd.Dispose(); }
                }
                catch
                { }
                try
                {
                    if (cn != null)
                    {
                        cn.Close();
                        cn.Dispose();
                    }
                }
                catch
                { }
            }
            if (Err1 != null)
            {
                throw Err1;
            }
            return blnDone;
        }
        /// <summary>
        /// 修改数据
        /// </summary>
        /// <param name="TableName">表名</param>
        /// <param name="WhereName">条件字段名</param>
        /// <param name="WhereValue">条件字段值.使用参考 ='" + WhereValue + "'</param>
        /// <param name="Items">要修改的字段名</param>
        /// <param name="values">要修改的字段值</param>
        /// <returns></returns>
        public bool ModifyData(string TableName, string WhereName, string WhereValue, string[] Items, object[] values)
        {
            bool blnDone = false;
            Exception Err1 = null;

            // For Items {"Name","Age"} this builds update Users set Name=@Name,Age=@Age, and the
            // last item adds a space before Where.
            StringBuilder str = new StringBuilder("update " + TableName + " set ");
            for (int i = 0; i < Items.Length; i++)
            {
                if (i == Items.Length - 1)
                {
                    str.Append(Items[i] + "=@" + Items[i] + " ");
                }
                else
                {
                    str.Append(Items[i] + "=@" + Items[i] + ",");
                }
            }
            // WhereName and WhereValue are joined with nothing between them, so WhereValue must
            // begin with the operator and carry its own quotes: "UserNo" with "='u01'" gives Where
            // UserNo='u01'. Only the SET values are bound as parameters.
            str.Append("Where " + WhereName + WhereValue);

            MySql.Data.MySqlClient.MySqlConnection cn = null;
            MySql.Data.MySqlClient.MySqlCommand cmd = null;
            try
            {
                cn = new MySql.Data.MySqlClient.MySqlConnection(this.SqlConnStr);
                cmd = new MySql.Data.MySqlClient.MySqlCommand(str.ToString(), cn);
                // As in InsertData, values must be at least as long as Items.
                for (int i = 0; i < Items.Length; i++)
                {
                    cmd.Parameters.AddWithValue("@" + Items[i], values[i]);
                }
                if (cn.State != System.Data.ConnectionState.Open)
                { cn.Open(); }
                int iInsert = cmd.ExecuteNonQuery();
                // iInsert here counts updated rows; a WHERE that matches nothing returns false
                // without an error.
                if (iInsert > 0)
                {
                    blnDone = true;
                }


            }
            catch (Exception Err)
            {
                Err1 = Err;
            }
            finally
            {
                try
                {
                    if (cmd != null)
                    { cmd.Dispose(); }
                }
                catch { }
                try
                {
                    if (cn != null)
                    {
                        cn.Close();
                        cn.Dispose();
                    }
                }
                catch
                { }
            }
            if (Err1 != null)
            {
                throw Err1;
            }
            return blnDone;
        }
        #endregion.............................
    }
}

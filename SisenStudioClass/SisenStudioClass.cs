/*
 * Three helpers for SQL Server work that share no state. MD5String hashes a string's UTF-8 bytes
 * into 32 hex digits. GetDataStr doubles single quotes so a value can sit between quotes in SQL
 * text. SqlDBb keeps only a connection string and runs each statement on a fresh connection inside
 * its own transaction.
 */
using System;
using System.Data.SqlClient;
using System.Security.Cryptography;
using System.Text;

namespace SisenStudioClass
{
    /// <summary>
    /// 加密
    /// </summary>
    public class SisenJM
    {
        /// <summary>
        /// 字符串UTF-8字节的MD5十六进制值
        /// </summary>
        /// <param name="str"></param>
        /// <param name="upper">是否大写</param>
        public static string MD5String(string str, bool upper)
        {
            byte[] hash;
            using (MD5 md5 = MD5.Create())
            {
                hash = md5.ComputeHash(Encoding.UTF8.GetBytes(str));
            }
            // BitConverter gives upper-case pairs joined by dashes, such as 90-01-50-… for "abc".
            // Removing the dashes leaves 32 characters, 900150983CD24FB0D6963F7D28E17F72, which
            // are lowered only when upper is false.
            string hex = BitConverter.ToString(hash).Replace("-", "");
            return upper ? hex : hex.ToLower();
        }
    }

    namespace Data
    {
        /// <summary>
        /// Sql语句工具
        /// </summary>
        public class SQLTool
        {
            /// <summary>
            /// 单引号之间的值：null为空串，'变为''
            /// </summary>
            public static string GetDataStr(string str)
            {
                if (str == null)
                {
                    return "";
                }
                // Example: O'Brien becomes O''Brien, and the caller adds the surrounding quotes.
                return str.Replace("'", "''");
            }
        }

        /// <summary>
        /// 简单 Sql Server数据库操作类
        /// </summary>
        public class SqlDBb
        {
            public string SqlConnStr;

            public SqlDBb(string conntxt)
            {
                this.SqlConnStr = conntxt;
            }

            /// <summary>
            /// 在事务中执行insert update delete语句，有行受影响时返回true，出错回滚并抛出
            /// </summary>
            public bool ModifyDataBase(string SqlCmdText)
            {
                using (SqlConnection cn = new SqlConnection(this.SqlConnStr))
                {
                    cn.Open();
                    SqlTransaction trans = cn.BeginTransaction();
                    // ExecuteNonQuery's row count decides the result, so a statement that matches
                    // no rows still commits and returns false. Any exception in this block,
                    // Commit's included, is rolled back and rethrown unchanged.
                    try
                    {
                        int QueryCount;
                        using (SqlCommand ComSql = new SqlCommand(SqlCmdText, cn, trans))
                        {
                            QueryCount = ComSql.ExecuteNonQuery();
                        }
                        trans.Commit();
                        return QueryCount > 0;
                    }
                    catch
                    {
                        trans.Rollback();
                        throw;
                    }
                }
            }
        }
    }
}

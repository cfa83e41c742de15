using System;
using System.Data.Common;

namespace Origin.Data
{
    /// <summary>
    /// 表示查询数据库的命令
    /// 包含Text字符串和SQL参数列表
    /// </summary>
    public class QueryCommand
    {
        /// <summary>
        /// 构造函数
        /// 初始化Command Text字符串和SQL参数列表
        /// </summary>
        /// <param name="command">Text字符串</param>
        /// <param name="parameters">SQL参数列表</param>
        public QueryCommand(string command, DbParameter[] parameters)
        {
            if (string.IsNullOrWhiteSpace(command)) { throw new ArgumentNullException("command"); }
            if (parameters == null) { throw new ArgumentNullException("parameters"); }

            this.Command = command;
            this.Parameters = parameters;
        }

        /// <summary>
        /// Text字符串
        /// </summary>
        public string Command { get; set; }
        /// <summary>
        /// SQL参数列表
        /// </summary>
        public DbParameter[] Parameters { get; set; }
    }
}

using System;

namespace Seal.SoftDog.AllHelper
{
    using GCHost.Ghostc.UnReversible;

    using Seal.SoftDog.Dal;
    using Seal.SoftDog.Model;

    /// <summary>
    /// The disposable password.
    /// </summary>
    public class DisposablePassword
    {
        /// <summary>
        /// 创建一次性密码
        /// </summary>
        /// <param name="dueTime">
        /// 使用期限类型
        /// </param>
        /// <param name="password">
        /// 企业原始密码
        /// </param>
        /// <exception cref="ArgumentNullException">
        /// 参数为空异常
        /// </exception>
        /// <returns>
        /// 成功后返回一次性密文密码;
        /// 失败时返回空值;
        /// </returns>
        internal static string Create(string department, string signetId, string billId, DueTime dueTime, string password)
        {
            if (string.IsNullOrEmpty(department))
            {
                throw new ArgumentNullException("department");
            }
            if (string.IsNullOrEmpty(signetId))
            {
                throw new ArgumentNullException("signetId");
            }
            if (string.IsNullOrEmpty(password))
            {
                throw new ArgumentNullException("password");
            }
            var id = department + "-" + signetId + "-" + billId + "-" + password + "-";
            switch (dueTime)
            {
                case DueTime.Day:
                    id += "Day" + DateTime.Now.ToString("yyyyMMdd");
                    break;
                case DueTime.Week:
                    id += "Week" + (((DateTime.Now - DateTime.MinValue).Days / 7.00) + 1.00).ToString("0.00").Split('.')[0];
                    break;
                case DueTime.Month:
                    id += "Month" + DateTime.Now.ToString("yyyyMM");
                    break;
            }
            var pass = Register.MDANumberEncrypt(id, 6);
            return pass;
        }

        /// <summary>
        /// 行政章一次性密码创建
        /// </summary>
        /// <param name="department">
        /// 部门名称
        /// </param>
        /// <param name="signetId">
        /// 印章ID
        /// </param>
        /// <param name="password">
        /// 印章原始密码
        /// </param>
        /// <returns>
        /// 一次性密码
        /// </returns>
        public static string AdministrativeCreate(string department, string signetId, string password)
        {
            return Create(department, signetId, "", DueTime.Day, password);
        }

        /// <summary>
        /// 存管或公章一次性密码创建
        /// </summary>
        /// <param name="department">
        /// 部门名称
        /// </param>
        /// <param name="signetId">
        /// 印章ID
        /// </param>
        /// <param name="password">
        /// 印章原始密码
        /// </param>
        /// <returns>
        /// 一次性密码
        /// </returns>
        public static string PublicCreate(string department, string signetId, string password)
        {
            return Create(department, signetId, "", DueTime.Day, password);
        }

        /// <summary>
        /// 财务章一次性密码创建
        /// </summary>
        /// <param name="department">
        /// 被授权部门
        /// </param>
        /// <param name="signetId">
        /// 印章ID
        /// </param>
        /// <param name="billId">
        /// 单据ID
        /// </param>
        /// <param name="password">
        /// 印章原始密码
        /// </param>
        /// <returns>
        /// 一次性密码
        /// </returns>
        public static string FinanceCreate(string department, string signetId, string billId, string password)
        {
            return Create(department, signetId, billId, DueTime.Month, password);
        }
    }
}

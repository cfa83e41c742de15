/*
 * Validates an organisation identifier. It passes only when the string is exactly 12 characters
 * long and contains a run of 12 digits, which together mean every character is a digit. For
 * example, eleven digits followed by a letter fail.
 */
using System.Text.RegularExpressions;

namespace Seal.SoftDog.Dal
{
    /// <summary>
    /// 提供对单位信息的校验操作。
    /// </summary>
    public class Corporation
    {
        public bool CorporationIdSpecification(string CorporationId)
        {
            // A null identifier throws NullReferenceException here.
            int stringLength = CorporationId.Length;
            //正则表达式对象，验证单位id格式
            Regex regexCorporationId = new Regex(@"\d{12}");
            if (stringLength == 12 && regexCorporationId.IsMatch(CorporationId))
            {
                return true;
            }
            else
            {
                return false;
            }
        }
    }
}

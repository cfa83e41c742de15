/*
 * Reads and writes a company record stored on a hardware key through the DSoftDog driver: company
 * ID, company name, a fixed password and a variable password. Init stores the caller's key
 * password in PWD, and every later method opens its own DSoftDog with it. ReadContent fills the
 * shared model field from one contiguous cluster at fixed offsets and falls back to older
 * per-range reads if that throws; WriteContent mirrors this for writing. Text is stored as Unicode
 * bytes and passwords as Base64, all passed through BytesConfusion before reaching the key.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Text.RegularExpressions;
using SealCreatePassword.Data;
using SealCreatePassword.Model;
using GCHost.Ghostc.Reversible;
using Seal.SoftDog.Dal;


namespace SealCreatePassword.Server
{
    /// <summary>
    /// 软件狗
    /// </summary>
    public class SoftDog
    {

        #region 初始化
        /// <summary>
        /// Replaced by a new DSoftDog in each method that opens the key; it only keeps the latest
        /// instance so a finally block can close it.
        /// </summary>
        private DSoftDog softDog;
        /// <summary>
        /// Filled by ReadContent; the Get methods return one property from it, and ClearPassword
        /// and ChangePassword edit it before writing it back.
        /// </summary>
        private SealCreatePassword.Model.ModelSoftDogModel model;
        /// <summary>
        /// Key password used by every DSoftDog.Init call in this class; Init overwrites it with the
        /// caller's value.
        /// </summary>
        private string PWD = "<SOFTDOG_PASSWORD>";
        /// <summary>
        /// 加密狗密码  
        /// </summary>
        public bool Init(string password)
        {
            // Returns the driver's Init result; the key is closed in finally whatever the outcome,
            // so each later method opens it again itself.
            try
            {
                this.softDog = new DSoftDog();
                //存入本地
                this.PWD = password;
                //初始化加密狗
                return this.softDog.Init(password);
            }
            finally
            {
                this.softDog.SoftDogClose();
            }
        }
        #endregion
        #region 修改密码
        //修改密码请先读出数据再写内容
        /// <summary>
        /// 根据狗密码修改狗内加密信息
        /// </summary>
        /// <param name="NewPassword">加密狗新密码</param>
        /// <returns></returns>
        public bool ClearPassword( string NewPassword)
        {
            // Reads the current record first so the company ID, name and fixed password are
            // written back unchanged; only VariablePassword is replaced.
            try
            {
                //读取加密狗信息，得到各个信息变量
                ReadContent();

                //该密码为客户端传入密码，未经加密
                byte[] bNew = Encoding.Unicode.GetBytes(NewPassword);//转化为Unicode

                // The scrambled bytes are taken from bNew itself and Base64-encoded;
                // GetStringToByte later decodes that Base64 and runs SourceEncrypt again before
                // the bytes are written.
                BytesConfusion.SourceEncrypt(bNew);  //加密
                NewPassword = Convert.ToBase64String(bNew);  //得到base64字符串
                model.VariablePassword = NewPassword;


                //初始化加密狗
                this.softDog = new DSoftDog();
                this.softDog.Init(this.PWD);
                
                // True only if the cluster write succeeds or, after any exception there, the
                // range-by-range write succeeds.
                return WriteContent(model);
            }
            finally
            {
                this.softDog.SoftDogClose();
            }
        }
        /// <summary>
        /// 根据狗密码修改狗内加密信息
        /// </summary>
        /// <param name="OldPassword">加密狗原密码</param>
        /// <param name="NewPassword">加密狗新密码</param>
        /// <returns></returns>
        public bool ChangePassword(string OldPassword, string NewPassword)
        {
            try
            {
                byte[] bOld = Encoding.Unicode.GetBytes(OldPassword);
                //加密
                BytesConfusion.SourceEncrypt(bOld);
                // The old password is encoded the same way stored passwords are, so it compares
                // directly with the Base64 values ReadContent produces; a match with either the
                // fixed or the variable password is accepted.
                OldPassword = Convert.ToBase64String(bOld); //加密密码比较
                //该密码为客户端传入密码，未经加密
                byte[] bNew = Encoding.Unicode.GetBytes(NewPassword);

                BytesConfusion.SourceEncrypt(bNew);
                NewPassword = Convert.ToBase64String(bNew);

                //读取密码狗信息
                ReadContent();
                //判断旧密码是否相符
                if (model.VariablePassword.Equals(OldPassword) || model.FixedPassword.Equals(OldPassword))
                {
                    //修改密码狗信息
                    model.VariablePassword = NewPassword;

                    // Only VariablePassword changes; the other fields are written back as read.
                    return WriteContent(model);
                }
                else return false;
            }
            catch (Exception e)
            {
                // Any failure, such as a stored password left null because the read found no data,
                // reaches the caller as a plain Exception carrying the same message.
                throw new Exception(e.Message);
            }
        }
        #endregion
        #region 读取密码狗信息
        /// <summary>
        /// 读取企业信息（读取加密狗首位）
        /// </summary>
        public string GetCorporationId()
        {
            #region 获取
            // Returns "" if the read throws, and null when the cluster was read but was 200 bytes
            // or shorter, because ReadContent then leaves the model's fields unset.
            try
            {
                //读取密码狗内容
                ReadContent();
                return model.CorpId;
            }
            catch
            {
                return "";
            }
            #endregion
        }
        /// <summary>
        /// 读取企业名称（从加密狗读取）
        /// </summary>
        /// <returns></returns>
        public string GetCorporationName()
        {
            // Same pattern as GetCorporationId; each getter rereads the whole key rather than
            // caching.
            try
            {
                //读取密码狗内容
                ReadContent();
                return model.CorpName;
            }
            catch
            {
                return "";
            }
        }

        /// <summary>
        /// 读取固定密码(读取加密狗)
        /// </summary>
        public string GetPassword()
        {
            // The returned Base64 string is of bytes that SoftdogDataProvider still passes through
            // SourceDecrypt before reading them as Unicode text.
            try
            {
                //读取密码狗内容
                ReadContent();
                return model.FixedPassword;
            }
            catch
            {
                return "";
            }
        }
        /// <summary>
        /// 读取软密码(读取加密狗)
        /// </summary>
        public string GetSoftPassword()
        {
            // Same as GetPassword, but for the variable password field.
            try
            {
                //读取密码狗内容
                ReadContent();
                return model.VariablePassword;
            }
            catch
            {
                return "";
            }
        }
        #endregion

        #region 工具
        /// <summary>
        /// 数组转字符串
        /// </summary>
        /// <param name="byteArray"></param>
        /// <param name="base64">结果是否转成base64字符串</param>
        /// <returns></returns>
        private string GetByteToString(byte[] byteArray, bool base64)
        {
            // Null or empty input returns null. Otherwise the bytes are cut just after the last
            // non-zero byte, dropping the zero padding GetStringToByte adds; for 5A 13 00 07 00 00
            // the kept length is 4, because the zero at index 2 has a non-zero byte after it.
            if (byteArray != null && byteArray.Length > 0)
            {
                //需要解密的bytes数组
                byte[] sourceDecburr;
                int byteUsed = 0;
                //获取真正读取的字节数

                #region 读取有效字节长度
                //需要清除不用的字节
                for (int i = 0; i < byteArray.Length; i++)
                {
                    // byteUsed stays one past the last non-zero byte seen, so zeros inside the
                    // data are kept and only trailing zeros are dropped.
                    if (byteArray[i] != 0)
                        byteUsed = i + 1;
                    else
                    {
                        //如果该位为0且是最后位表示当前位是有效的
                        if (i > byteArray.Length - 1 && byteArray[i] != 0)
                            byteUsed++;
                    }
                }
                #endregion

                sourceDecburr = new byte[byteUsed];
                //从读取的bytes中复制有效的字节数
                Buffer.BlockCopy(byteArray, 0, sourceDecburr, 0, byteUsed);

                BytesConfusion.SourceDecrypt(sourceDecburr); //解密
                // base64 is true for the two password fields, which come back as Base64 text; the
                // ID and name are decoded as UTF-16 through Encoding.Unicode.
                if (!base64)
                {
                    return Encoding.Unicode.GetString(sourceDecburr);
                }
                else
                {
                    return Convert.ToBase64String(sourceDecburr);
                }
            }
            return null;
        }
        /// <summary>
        /// 读取狗里面内容
        /// </summary>
        /// <returns></returns>
        private void ReadContent()
        {
            // If anything in the cluster read throws, the older per-range read fills the same
            // model instance; an exception from that path goes to the caller.
            try
            {
                //1.初始化加密狗
                this.softDog = new DSoftDog();
                this.model = new ModelSoftDogModel();
                this.softDog.Init(this.PWD);

                //2.读取加密狗存储的簇
                byte[] cluster = this.softDog.SoftDogReadCluster();
                // Fixed layout: bytes 0–31 company ID, 32–135 name, 136–151 fixed password,
                // 152–167 variable password, 168 bytes in all. A cluster of 200 bytes or fewer is
                // skipped, leaving every model field null.
                if (cluster.Length > 200)
                {
                    //读取32个BYTE  企业ID
                    byte[] bCorpId = new byte[32];
                    Buffer.BlockCopy(cluster, 0, bCorpId, 0, 32);
                    model.CorpId = GetByteToString(bCorpId, false);
                    //读取104个BYTE 企业名称
                    byte[] bCorpName = new byte[104];
                    Buffer.BlockCopy(cluster, 32, bCorpName, 0, 104);
                    model.CorpName = GetByteToString(bCorpName, false);
                    //读取16个BYTE 固定密码
                    byte[] bFixedPassword = new byte[16];
                    Buffer.BlockCopy(cluster, 136, bFixedPassword, 0, 16);
                    model.FixedPassword = GetByteToString(bFixedPassword, true);
                    //读取16个BYTE 变量密码
                    byte[] bVariablePassword = new byte[16];
                    Buffer.BlockCopy(cluster, 152, bVariablePassword, 0, 16);
                    model.VariablePassword = GetByteToString(bVariablePassword, true);

                }
                this.softDog.SoftDogClose();
            }
            catch
            {
                //2.从加密狗中取出对象信息
                this.model = ReadContent(this.model);
            }
        }

        /// <summary>
        /// 读取密码狗内容(最初的读法）
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        private ModelSoftDogModel ReadContent(ModelSoftDogModel model)
        {
            //1.初始化加密狗
            DSoftDog softDog = new DSoftDog();
            // The two numbers passed to SoftDogRead for each field must stay identical to those
            // used by the range-by-range WriteContent, or reads and writes will address different
            // areas.
            softDog.Init(this.PWD);
            //2.获得公司ID信息
            byte[] comID = softDog.SoftDogRead(0, 3);
            model.CorpId = GetByteToString(comID, false);

            //3.获得公司名称信息
            byte[] comName = softDog.SoftDogRead(4, 16);
            model.CorpName = GetByteToString(comName, false);

            //4.获得加密密码信息
            byte[] fixedPwd = softDog.SoftDogRead(17, 18);
            model.FixedPassword = GetByteToString(fixedPwd, true);

            //5.获得可变密码信息
            byte[] varialblePwd = softDog.SoftDogRead(19, 20);
            model.VariablePassword = GetByteToString(varialblePwd, true);
            //6.关闭软件狗
            softDog.SoftDogClose();
            //7.返回信息
            return model;
        }
        #endregion

        #region 写入密码狗内容
        /// <summary>
        /// 字符串转byte
        /// </summary>
        /// <param name="content"></param>
        /// <param name="base64">是否为Base64字符串</param>
        /// <returns></returns>
        private byte[] GetStringToByte(string content, int length, bool base64)
        {
            // The result is zero-padded on the right to the fixed field length, and content longer
            // than length gives null. Example: a 12-digit company ID is 24 Unicode bytes, padded
            // to 32.
            byte[] bycontent = base64 ? Convert.FromBase64String(content) : Encoding.Unicode.GetBytes(content);
            // Scrambling runs before padding, so the padding bytes stay zero and GetByteToString
            // can trim them on read.
            GCHost.Ghostc.Reversible.BytesConfusion.SourceEncrypt(bycontent);
            if(bycontent.Length<=length)
            {
                byte[] param = new byte[length];
                bycontent.CopyTo(param, 0);
                return param;
            }

            return null;
        }

        /// <summary>
        /// Writes the 168-byte cluster; any failure, including an oversized field whose null array
        /// makes AddRange throw or a driver write returning false, falls back to the four range
        /// writes with the same values.
        /// </summary>
        private bool WriteContent(ModelSoftDogModel softdogModel)
        {
            try
            {
                if (softdogModel == null)
                {
                    throw new ArgumentNullException("softdogModel");
                }
                //2.初始化加密狗
                this.softDog = new DSoftDog();
                this.softDog.Init(this.PWD);

                //3.企业ID
                byte[] bCorpId = GetStringToByte(model.CorpId, 32, false);

                //4.企业名
                byte[] bCorpName = GetStringToByte(model.CorpName, 104, false);

                //5.固定密码
                byte[] bFixedPassword = GetStringToByte(model.FixedPassword, 16, true);
                //6.变量密码
                byte[] bVaribalePassword = GetStringToByte(model.VariablePassword, 16, true);

                // Order must match the offsets ReadContent uses: ID, name, fixed password,
                // variable password.
                List<byte> content = new List<byte>();
                content.AddRange(bCorpId);
                content.AddRange(bCorpName);
                content.AddRange(bFixedPassword);
                content.AddRange(bVaribalePassword);


                if (!this.softDog.SoftDogWriteCluster(content.ToArray()))
                {
                    throw new Exception("读取信息失败");
                }

                //8.关闭狗
                this.softDog.SoftDogClose();

                return true;
            }
            catch
            {
                return WriteContent(softdogModel.CorpId, softdogModel.CorpName, softdogModel.FixedPassword,
                    softdogModel.VariablePassword);
            }
        }

        /// <summary>
        /// Returns false without opening the key if the company ID is not exactly 12 digits or the
        /// name or fixed password is empty; fields are scrambled once and written unpadded.
        /// </summary>
        private  bool WriteContent(string corpId, string corpName, string fixedPassword, string varialblePassword)
        {

            if (string.IsNullOrEmpty(corpId))  //企业ID不能为空
            {
                return false;
            }
            else
            {
                if (!IsNumber(corpId))   // 12 位数字组成
                {
                    return false;
                }
            }
            if (string.IsNullOrEmpty(corpName))  //企业名称不能为空
            {
                return false;
            }
            if (string.IsNullOrEmpty(fixedPassword))  //企业公章密码不能为空
            {
                return false;
            }


            //把字符串分割成字节数
            byte[] comID = Encoding.Unicode.GetBytes(corpId);
            byte[] comName = Encoding.Unicode.GetBytes(corpName);

            //Base64String 转化为可加密的字节码（解码）
            byte[] fixPWD = Convert.FromBase64String(fixedPassword);
            byte[] varialblePWD = Convert.FromBase64String(varialblePassword);

            //字节加密
            BytesConfusion.SourceEncrypt(comID);
            BytesConfusion.SourceEncrypt(comName);
            BytesConfusion.SourceEncrypt(fixPWD);
            BytesConfusion.SourceEncrypt(varialblePWD);


            // The length stays the same after scrambling, so a name of 50 characters (100 bytes)
            // passes while one of 51 characters (102 bytes) is rejected.
            if (comName.Length > 100) //加密字节组较大则返回失败
                return false;

            DSoftDog softDog = new DSoftDog();
            softDog.Init(this.PWD);
            //写入字节流，任一写入失败则返回失败
            bool written = softDog.SoftDogWrite(0, comID, 3)
                && softDog.SoftDogWrite(4, comName, 16)
                && softDog.SoftDogWrite(17, fixPWD, 18)
                && softDog.SoftDogWrite(19, varialblePWD, 20);
            // The && chain stops at the first failed write, so any later ranges keep their old
            // contents and the result is false.
            softDog.SoftDogClose();
            return written;
        }
        #endregion

        #region 验证公司ID
        /// <summary>
        /// 判断CorporationId 是否为12位的数字
        /// </summary>
        /// <param name="CorporationId"></param>
        /// <returns></returns>
        public static bool IsNumber(string CorporationId)
        {

            // The regex is unanchored, so by itself it would accept 12 digits anywhere in a longer
            // string; requiring Length == 12 makes the whole string the match. "123456789012"
            // passes and "12345678901a" fails; null input throws.
            int Length = CorporationId.Length;

            Regex reg = new Regex("\\d{12}");
            if (Length == 12 && reg.IsMatch(CorporationId))
            {
                return true;
            }
            else
                return false;
        }
        #endregion

    }
}

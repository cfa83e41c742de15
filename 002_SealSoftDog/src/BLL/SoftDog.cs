/*
 * Manages a company record kept on a software dongle through DSoftDog: a corporation ID, a name, a
 * fixed password and a variable password. Init stores the dongle password in PWD, and later calls
 * open a fresh DSoftDog with it, so Init must come first. Reads fill the shared model field from
 * one cluster read, or from block reads if that throws. Writes pack the four fields into
 * fixed-width slots as one cluster, or fall back to block writes. Passwords are kept as Base64 of
 * Unicode bytes passed through BytesConfusion.
 */
namespace Seal.SoftDog.BLL
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Text;

    using GCHost.Ghostc.Reversible;
    using Seal.SoftDog.Dal;

    using Seal.SoftDog.Model;

    /// <summary>
    /// 软件加密狗数据管理器
    /// </summary>
    public class SoftDog
    {
        /// <summary>
        /// Each method that touches the dongle first assigns a new DSoftDog here, so no session is
        /// reused across public calls.
        /// </summary>
        private DSoftDog softDog;
        /// <summary>
        /// Holds the record last read or built. ReadContent overwrites it, and WriteContent packs
        /// its bytes from this field. Every caller passes this same object as the argument.
        /// </summary>
        private SoftDogData model;

        /// <summary>
        /// 序列号初始化并接入软件加密狗
        /// </summary>
        /// <param name="password">
        /// The password.
        /// </param>
        /// <returns>
        /// The System.Boolean.
        /// </returns>
        public bool Init(string password)
        {
            // PWD is set before the dongle call, so it keeps the password even when Init returns
            // false. The finally closes the session however Init ends.
            try
            {
                this.softDog = new DSoftDog();
                this.PWD = password;
                bool state = this.softDog.Init(password);
                return state;
            }
            finally
            {
                this.softDog.SoftDogClose();
            }
        }

        /// <summary>
        /// 修改物理密码
        /// </summary>
        /// <param name="oldpassword">
        /// The oldpassword.
        /// </param>
        /// <param name="password">
        /// The password.
        /// </param>
        /// <returns>
        /// The System.Boolean.
        /// </returns>
        public bool PhysicsPassword(string oldpassword, string password)
        {
            try
            {
                this.softDog = new DSoftDog();
                this.softDog.Init(this.PWD);
                // The session opens with the old PWD, which is then replaced by the new password
                // before the change is tried. PWD holds the new value even when
                // SoftDogChangePassword returns false.
                this.PWD = password;
                bool state = this.softDog.SoftDogChangePassword(oldpassword, password);
                return state;
            }
            finally
            {
                this.softDog.SoftDogClose();
            }
        }

        /// <summary>
        /// 企业入库
        /// </summary>
        /// <param name="CorporationId">
        /// 企业税号
        /// </param>
        /// <param name="CorporationName">
        /// 企业名称
        /// </param>
        /// <param name="Password">
        /// 固定密码
        /// </param>
        /// <exception cref="ArgumentNullException">
        /// 参数为空异常
        /// </exception>
        /// <returns>
        /// 成功或失败
        /// 请在调用前先初始化
        /// </returns>
        public bool Write(string CorporationId, string CorporationName, string Password)
        {
            // The record is built with the fixed password in EncryptPrimitive form and an empty
            // variable password. It is stored in model because WriteContent packs from that field.
            this.softDog = new DSoftDog();
            Corporation filter = new Corporation();
            if (string.IsNullOrEmpty(CorporationId))
            {
                throw new ArgumentNullException("CorporationId");
            }
            if (!filter.CorporationIdSpecification(CorporationId))
            {
                throw new InvalidOperationException("企业名称中包含特殊字符");
            }
            if (string.IsNullOrEmpty(CorporationName))
            {
                throw new ArgumentNullException("CorporationName");
            }
            if (string.IsNullOrEmpty(Password))
            {
                throw new ArgumentNullException("Password");
            }
            this.model = new SoftDogData
                             {
                                 CorpId = CorporationId,
                                 CorpName = CorporationName,
                                 FixedPassword = this.EncryptPrimitive(Password),
                                 VariablePassword = ""
                             };
            // Write returns true whatever WriteContent returns; only an exception escaping it
            // stops that.
            this.WriteContent(this.model);
            return true;
        }

        /// <summary>
        /// The r write.
        /// </summary>
        /// <param name="CorporationId">
        /// The corporation id.
        /// </param>
        /// <param name="CorporationName">
        /// The corporation name.
        /// </param>
        /// <param name="password">
        /// The password.
        /// </param>
        /// <returns>
        /// The System.Boolean.
        /// </returns>
        public bool RWrite(string CorporationId, string CorporationName, string password)
        {
            // Behaves exactly as Write, including its argument exceptions.
            bool state = this.Write(CorporationId, CorporationName, password);
            return state;
        }

        /// <summary>
        /// 清空软件加密狗
        /// </summary>
        /// <returns>
        /// The System.Boolean.
        /// </returns>
        public bool Clear()
        {
            try
            {
                this.softDog = new DSoftDog();
                this.softDog.Init(this.PWD);
                this.model = null;
                // model is dropped before the dongle is wiped, so no old record stays in memory.
                // If Init or Clear throws, the catch calls the Clear overload with arguments 0 and
                // 25 on the same DSoftDog.
                return this.softDog.Clear();
            }
            catch
            {
                return this.softDog.Clear(0, 25);
            }
            finally
            {
                this.softDog.SoftDogClose();
            }
        }

        /// <summary>
        /// 清空软加密时的密码
        /// </summary>
        /// <returns>
        /// The System.Boolean.
        /// </returns>
        public bool ClearPassword()
        {
            try
            {
                // ReadContent first loads the current record. Emptying VariablePassword then
                // writes EncryptPrimitive of an empty string, which is an empty Base64 string
                // padded to 16 zero bytes. On the next read those zeros trim to length 0 and come
                // back as an empty string, so IsPasswordNull returns true.
                this.ReadContent();
                this.model.VariablePassword = string.Empty;
                this.softDog = new DSoftDog();
                this.softDog.Init(this.PWD);
                return this.WriteContent(this.model);
            }
            finally
            {
                this.softDog.SoftDogClose();
            }
        }

        /// <summary>
        /// The cancel.
        /// </summary>
        /// <returns>
        /// The System.Boolean.
        /// </returns>
        /// <exception cref="Exception">
        /// </exception>
        public bool Cancel()
        {
            try
            {
                this.softDog = new DSoftDog();
                this.softDog.Init(this.PWD);
                // Opens a session with PWD only to close it and returns what SoftDogClose reports.
                // Any exception is rethrown as a plain Exception carrying only the original
                // message.
                return this.softDog.SoftDogClose();
            }
            catch (Exception err)
            {
                throw new Exception(err.Message);
            }
        }

        /// <summary>
        /// 软加密
        /// </summary>
        /// <param name="PrimitivePassword">
        /// 原始密码
        /// </param>
        /// <param name="Password">
        /// 软加密后的新密码
        /// </param>
        /// <returns>
        /// The System.Boolean.
        /// </returns>
        /// <exception cref="Exception">
        /// </exception>
        public bool Password(string PrimitivePassword, string Password)
        {
            try
            {
                this.ReadContent();
                // The stored fixed password is in EncryptPrimitive form, so the plain argument is
                // encrypted the same way before comparing. On a match, the plain new password goes
                // into model and WriteContent encrypts it on the way out.
                if (this.model.FixedPassword.Equals(this.EncryptPrimitive(PrimitivePassword)))
                {
                    this.model.VariablePassword = Password;
                    return this.WriteContent(this.model);
                }
                return false;
            }
            catch (Exception err)
            {
                // Rethrowing as a new Exception keeps the message but drops the original type and
                // stack trace.
                throw new Exception(err.Message);
            }
        }

        /// <summary>
        /// 软加密修改密码
        /// </summary>
        /// <param name="OldPassword">
        /// The old password.
        /// </param>
        /// <param name="NewPassword">
        /// The new password.
        /// </param>
        /// <returns>
        /// The System.Boolean.
        /// </returns>
        /// <exception cref="Exception">
        /// </exception>
        public bool ChangePassword(string OldPassword, string NewPassword)
        {
            try
            {
                this.ReadContent();
                // The stored variable password is compared with EncryptPrimitive of the old one,
                // the form WriteContent leaves on the dongle. A mismatch returns false without
                // writing.
                if (this.model.VariablePassword.Equals(this.EncryptPrimitive(OldPassword)))
                {
                    this.model.VariablePassword = NewPassword;
                    // The WriteContent result is not used; a match returns true.
                    this.WriteContent(this.model);
                    return true;
                }
                return false;
            }
            catch (Exception err)
            {
                throw new Exception(err.Message);
            }
        }

        /// <summary>
        /// 获取企业税号
        /// </summary>
        /// <returns>
        /// 企业税号
        /// 请在读写前先初始化
        /// </returns>
        public string GetCorporationId()
        {
            try
            {
                // Any failure during the read, including a field access on a null model, is
                // swallowed and reported as an empty string. That cannot be told apart from an
                // empty stored value.
                this.ReadContent();
                return this.model.CorpId;
            }
            catch
            {
                return "";
            }
        }

        /// <summary>
        /// 获取企业名称
        /// </summary>
        /// <returns>
        /// 企业名称
        /// 请在读写前先初始化
        /// </returns>
        public string GetCorporationName()
        {
            try
            {
                this.ReadContent();
                return this.model.CorpName;
            }
            catch
            {
                return "";
            }
        }

        /// <summary>
        /// 获取固定密码
        /// </summary>
        /// <returns>
        /// 密码
        /// 请在读写前先初始化
        /// </returns>
        public string GetPassword()
        {
            try
            {
                this.ReadContent();
                // FixedPassword holds Base64 text, so DecryptPrimitive turns it back into the
                // plain password. Malformed Base64 makes Convert.FromBase64String throw
                // FormatException, which ends in the catch.
                return this.DecryptPrimitive(this.model.FixedPassword);
            }
            catch
            {
                return "";
            }
        }

        /// <summary>
        /// 获取软件加密狗中的变动密码
        /// </summary>
        /// <returns>
        /// 变动密码
        /// 请在读写前先初始化
        /// </returns>
        public string GetSoftPassword()
        {
            try
            {
                this.ReadContent();
                return this.DecryptPrimitive(this.model.VariablePassword);
            }
            catch
            {
                return "";
            }
        }

        /// <summary>
        /// 获取变动密码是否为空
        /// </summary>
        /// <returns>
        /// 成功或失败
        /// 请在读写前先初始化
        /// </returns>
        public bool IsPasswordNull()
        {
            try
            {
                this.ReadContent();
                // Returns true only when the stored variable password is null, empty or
                // whitespace. A read failure returns false, the same answer as a set password.
                if (string.IsNullOrWhiteSpace(this.model.VariablePassword))
                {
                    return true;
                }
                return false;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Reads the whole cluster as one '|'-separated Unicode record, the layout WriteSoftDog
        /// writes. Bytes up to the first zero go through SourceDecrypt and are split on '|', and
        /// the first four parts fill model. An empty or whitespace result sets model to null, while
        /// fewer than four parts leave a fresh, unfilled SoftDogData.
        /// </summary>
        private void ReadSoftDog()
        {
            try
            {
                this.softDog = new DSoftDog();
                this.model = new SoftDogData();
                this.softDog.Init(this.PWD);
                byte[] dataByte = this.softDog.SoftDogReadCluster();
                this.softDog.SoftDogClose();
                int length = 0;
                int indexof = 0;
                // Counts bytes before the first zero. For dataByte {5, 7, 0, 9} the loop stops at
                // index 2, so length is 2 and only {5, 7} is kept.
                while (indexof < dataByte.Length)
                {
                    if (dataByte[indexof] != 0)
                    {
                        length++;
                    }
                    else
                    {
                        break;
                    }
                    indexof++;
                }
                byte[] newByte = new byte[length];
                Buffer.BlockCopy(dataByte, 0, newByte, 0, length);
                string readDog = Convert.ToBase64String(dataByte);
                BytesConfusion.SourceDecrypt(newByte);
                readDog = Encoding.Unicode.GetString(newByte);
                if (string.IsNullOrWhiteSpace(readDog))
                {
                    this.model = null;
                    return;
                }
                string[] array = readDog.Split(new[] { '|' });
                if (array.Length >= 4)
                {
                    this.model.CorpId = array[0];
                    this.model.CorpName = array[1];
                    this.model.FixedPassword = array[2];
                    this.model.VariablePassword = array[3];
                }
            }
            catch (Exception err)
            {
                throw new Exception(err.Message);
            }
        }

        /// <summary>
        /// Trims a fixed-width slot to just after its last non-zero byte, runs SourceDecrypt on the
        /// copy, and returns Unicode text or Base64. A null or empty array gives null. For {3, 0,
        /// 8, 0, 0}, length becomes 3 at index 2, so {3, 0, 8} is kept: zeros inside the data
        /// survive, and only trailing zeros are dropped.
        /// </summary>
        private string GetByteToString(byte[] byteArray, bool base64)
        {
            if (byteArray != null && byteArray.Length > 0)
            {
                int length = 0;
                for (int x = 0; x < byteArray.Length; x++)
                {
                    if (byteArray[x] != 0)
                    {
                        length = x + 1;
                    }
                    else
                    {
                        if (x > byteArray.Length - 1 && byteArray[x] != 0)
                        {
                            length++;
                        }
                    }
                }
                byte[] newByte = new byte[length];
                Buffer.BlockCopy(byteArray, 0, newByte, 0, length);
                BytesConfusion.SourceDecrypt(newByte);
                if (!base64)
                {
                    return Encoding.Unicode.GetString(newByte);
                }
                return Convert.ToBase64String(newByte);
            }
            else return null;
        }

        /// <summary>
        /// Fills model from one cluster read using fixed slots. Bytes 0–31 hold the corp ID, 32–135
        /// the name, 136–151 the fixed password and 152–167 the variable password, the same widths
        /// WriteContent packs. Any exception switches to the block-by-block reader on the same
        /// model object.
        /// </summary>
        private void ReadContent()
        {
            try
            {
                this.softDog = new DSoftDog();
                this.model = new SoftDogData();
                this.softDog.Init(this.PWD);
                byte[] dataByte = this.softDog.SoftDogReadCluster();
                // Only clusters longer than 200 bytes are parsed, although the four slots span 168
                // bytes. A shorter cluster leaves model as a new, unfilled SoftDogData.
                if (dataByte.Length > 200)
                {
                    byte[] CorpIdByte = new byte[32];
                    Buffer.BlockCopy(dataByte, 000, CorpIdByte, 000, 032);
                    this.model.CorpId = this.GetByteToString(CorpIdByte, false);

                    byte[] CorpNameByte = new byte[104];
                    Buffer.BlockCopy(dataByte, 032, CorpNameByte, 000, 104);
                    this.model.CorpName = this.GetByteToString(CorpNameByte, false);

                    byte[] FixedPasswordByte = new byte[16];
                    Buffer.BlockCopy(dataByte, 136, FixedPasswordByte, 000, 016);
                    this.model.FixedPassword = this.GetByteToString(FixedPasswordByte, true);

                    byte[] VariablePasswordByte = new byte[16];
                    Buffer.BlockCopy(dataByte, 152, VariablePasswordByte, 000, 016);
                    this.model.VariablePassword = this.GetByteToString(VariablePasswordByte, true);
                }

                this.softDog.SoftDogClose();
            }
            catch
            {
                this.model = this.ReadContent(this.model);
            }
        }

        /// <summary>
        /// Reads each field from its own block range (0–3, 4–16, 17–18, 19–20) through a local
        /// DSoftDog, leaving the softDog field untouched. The fields are decoded with
        /// GetByteToString as the cluster path does. Exceptions here propagate out of ReadContent.
        /// </summary>
        private SoftDogData ReadContent(SoftDogData model)
        {
            DSoftDog softDog = new DSoftDog();
            softDog.Init(this.PWD);
            byte[] corpIdByte = softDog.SoftDogRead(0, 3);
            model.CorpId = this.GetByteToString(corpIdByte, false);
            byte[] corpNameByte = softDog.SoftDogRead(4, 16);
            model.CorpName = this.GetByteToString(corpNameByte, false);
            byte[] fixedPasswordByte = softDog.SoftDogRead(17, 18);
            model.FixedPassword = this.GetByteToString(fixedPasswordByte, true);
            byte[] variablePasswordByte = softDog.SoftDogRead(19, 20);
            model.VariablePassword = this.GetByteToString(variablePasswordByte, true);
            softDog.SoftDogClose();
            return model;
        }

        /// <summary>
        /// Does the reverse of GetByteToString: decodes Base64 or Unicode text to bytes, runs
        /// SourceEncrypt, and zero-pads to the slot width. A 10-character name is 20 bytes, padded
        /// with 84 zeros to 104. A 53-character name is 106 bytes and returns null.
        /// </summary>
        private byte[] GetStringToByte(string content, int length, bool base64)
        {
            byte[] correctByte = base64 ? Convert.FromBase64String(content) : Encoding.Unicode.GetBytes(content);
            BytesConfusion.SourceEncrypt(correctByte);
            if (correctByte.Length <= length)
            {
                byte[] newByte = new byte[length];
                correctByte.CopyTo(newByte, 0);
                return newByte;
            }
            else return null;
        }

        /// <summary>
        /// Packs model into 32 + 104 + 16 + 16 = 168 bytes, in the order ReadContent unpacks them,
        /// and writes one cluster. Any exception goes to the block-writing overload with the
        /// argument's fields. That includes AddRange throwing ArgumentNullException when
        /// GetStringToByte returns null for an oversized field.
        /// </summary>
        private bool WriteContent(SoftDogData softdogModel)
        {
            try
            {
                if (softdogModel == null)
                {
                    throw new ArgumentNullException("softdogModel");
                }

                #region "64"
                softDog = new DSoftDog();
                softDog.Init(this.PWD);

                byte[] corpIdByte = GetStringToByte(model.CorpId, 32, false);
                byte[] corpNameByte = GetStringToByte(model.CorpName, 104, false);

                byte[] fixedPasswordByte = GetStringToByte(model.FixedPassword, 16, true);

                // Callers put the plain variable password in model. This line replaces it with the
                // Base64 form that the block writer decodes and that later comparisons expect.
                model.VariablePassword = this.EncryptPrimitive(model.VariablePassword);
                byte[] variablePasswordByte = GetStringToByte(model.VariablePassword, 16, true);

                List<byte> allDataByte = new List<byte>();
                allDataByte.AddRange(corpIdByte);
                allDataByte.AddRange(corpNameByte);
                allDataByte.AddRange(fixedPasswordByte);
                allDataByte.AddRange(variablePasswordByte);
                if (!softDog.SoftDogWriteCluster(allDataByte.ToArray()))
                {
                    // A failed cluster write is raised here so the catch retries with block
                    // writes.
                    throw new Exception("读取信息失败");
                }
                softDog.SoftDogClose();
                return true;

                #endregion
            }
            catch
            {
                return this.WriteContent(softdogModel.CorpId, softdogModel.CorpName, softdogModel.FixedPassword, softdogModel.VariablePassword);
            }
        }

        /// <summary>
        /// Converts to Unicode bytes, passes them through SourceEncrypt, then encodes as Base64.
        /// DecryptPrimitive applies the matching steps in the opposite order. An empty string gives
        /// an empty string.
        /// </summary>
        private string EncryptPrimitive(string primitive)
        {
            byte[] oldByte = Encoding.Unicode.GetBytes(primitive);
            BytesConfusion.SourceEncrypt(oldByte);
            return Convert.ToBase64String(oldByte);
        }

        public string DecryptPrimitive(string primitive)
        {
            byte[] oldByte = Convert.FromBase64String(primitive);
            BytesConfusion.SourceDecrypt(oldByte);
            return Encoding.Unicode.GetString(oldByte);
        }

        /// <summary>
        /// Validates the fields and returns false instead of throwing, then encrypts each one and
        /// writes it to the block range the block reader uses. fixedPassword and varialblePassword
        /// must already be Base64 text, because they go through FromBase64String.
        /// </summary>
        private bool WriteContent(string corpId, string corpName, string fixedPassword, string varialblePassword)
        {
            DSoftDog softDog = new DSoftDog();
            softDog.Init(this.PWD);

            Corporation filter = new Corporation();
            if (string.IsNullOrEmpty(corpId))
            {
                return false;
            }
            if (!filter.CorporationIdSpecification(corpId))
            {
                return false;
            }
            if (string.IsNullOrEmpty(corpName))
            {
                return false;
            }
            if (string.IsNullOrEmpty(fixedPassword))
            {
                return false;
            }
            byte[] corpIdByte = Encoding.Unicode.GetBytes(corpId);
            BytesConfusion.SourceEncrypt(corpIdByte);

            byte[] corpNameByte = Encoding.Unicode.GetBytes(corpName);
            BytesConfusion.SourceEncrypt(corpNameByte);

            byte[] fixedPasswordByte = Convert.FromBase64String(fixedPassword);
            BytesConfusion.SourceEncrypt(fixedPasswordByte);

            byte[] varialblePasswordByte = Convert.FromBase64String(varialblePassword);
            BytesConfusion.SourceEncrypt(varialblePasswordByte);

            // The name is checked after encoding. 50 characters make 100 UTF-16 bytes and pass,
            // while 51 make 102 and return false.
            if (corpNameByte.Length > 100)
            {
                return false;
            }

            softDog.SoftDogWrite(0, corpIdByte, 3);
            softDog.SoftDogWrite(4, corpNameByte, 16);
            softDog.SoftDogWrite(17, fixedPasswordByte, 18);
            softDog.SoftDogWrite(19, varialblePasswordByte, 20);
            softDog.SoftDogClose();

            return true;
        }

        /// <summary>
        /// Writes the record as one '|'-joined Unicode string through SourceEncrypt, the layout
        /// ReadSoftDog parses. A '|' inside any field would shift the parts on read.
        /// </summary>
        private bool WriteSoftDog(SoftDogData softdogModel)
        {
            try
            {
                if (softdogModel == null)
                {
                    throw new ArgumentNullException("softdogModel");
                }
                this.softDog = new DSoftDog();
                this.softDog.Init(this.PWD);
                string contentStr = softdogModel.CorpId + "|" + softdogModel.CorpName + "|" + softdogModel.FixedPassword + "|"
                                    + softdogModel.VariablePassword;
                byte[] contentByte = Encoding.Unicode.GetBytes(contentStr);
                BytesConfusion.SourceEncrypt(contentByte);
                bool state = this.softDog.SoftDogWriteCluster(contentByte);
                this.softDog.SoftDogClose();
                return state;
            }
            catch (Exception err)
            {
                throw new Exception(err.Message);
            }
        }

        /// <summary>
        /// Copies up to length bytes into a new zero-filled array of that size. {1, 2, 3} with
        /// length 5 gives {1, 2, 3, 0, 0}, and with length 2 gives {1, 2}. Null input or a
        /// non-positive length throws ArgumentNullException.
        /// </summary>
        private byte[] calculationByte(byte[] bytes, int length)
        {
            if (bytes == null)
            {
                throw new ArgumentNullException("二进制数组不能为空");
            }

            if (length <= 0)
            {
                throw new ArgumentNullException("二进制数组长度必须是有效值");
            }

            byte[] newByte = new byte[length];

            for (int i = 0; i < length; i++)
            {
                if (bytes.Length > i)
                {
                    newByte[i] = bytes[i];
                }
                else
                    break;
            }

            return newByte;
        }
        /// <summary>
        /// Set by Init and PhysicsPassword and passed to every DSoftDog.Init. It lives only in this
        /// instance, so each SoftDog object needs its own Init call.
        /// </summary>
        private string PWD = null;
    }
}

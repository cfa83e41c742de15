/*
 * Supplies the company record as plain text by combining two key readers. The company ID comes
 * from a static Seal.SoftDog.BLL.SoftDog opened in the constructor with a fixed password, while
 * the name and both passwords come from SoftDog. InitDataSource must run first with the key
 * password. GetData then turns each Base64 password back into text by decoding it, unscrambling it
 * with BytesConfusion and reading the bytes as Unicode.
 */
using System;
using System.Text;
using GCHost.Ghostc.Reversible;
using SealCreatePassword.Model;
using Seal.SoftDog.BLL;
namespace SealCreatePassword.Server
{
    /// <summary>
    /// 加密狗数据提供者
    /// </summary>
    public sealed  class SoftdogDataProvider: DataProviderBase<ModelSoftDogModel>
    {
        private SoftDog softdog ;

        /// <summary>
        /// Static, so each new provider replaces and re-initialises the one instance shared by all
        /// providers.
        /// </summary>
        private static Seal.SoftDog.BLL.SoftDog pwdKeeper = null;

        public SoftdogDataProvider()
        {
            this.softdog = new SoftDog();
            pwdKeeper = new Seal.SoftDog.BLL.SoftDog();
            pwdKeeper.Init("<SOFTDOG_PASSWORD>");
        }

        public override void InitDataSource(params object[] inputs)
        {
            
            // Only inputs[0] is used, via ToString; an empty array throws IndexOutOfRangeException
            // and a null first item throws NullReferenceException.
            if(!this.softdog.Init(inputs[0].ToString()))//初始加密狗
                throw new Exception("密码管家连接失败");
        }
        /// <summary>
        /// 获取加密狗信息
        /// </summary>
        /// <returns></returns>
        public override ModelSoftDogModel GetData()
        {
            ModelSoftDogModel model = new ModelSoftDogModel();

            model.CorpId = pwdKeeper.GetCorporationId(); //采用安全卡读取企业ID
            model.CorpName = this.softdog.GetCorporationName();  //加密狗读取企业名称

            string fixedPassword = this.softdog.GetPassword();  //加密狗读取密码 base64 字符串
            // A "" returned after a read failure decodes to an empty password, while a null value
            // makes FromBase64String throw ArgumentNullException.
            byte[] bFixedPassword = Convert.FromBase64String(fixedPassword); //base64字符串转化为可解密字节
            BytesConfusion.SourceDecrypt(bFixedPassword);  //解密
            fixedPassword = Encoding.Unicode.GetString(bFixedPassword); //可读企业密码（Unicode）
            model.FixedPassword = fixedPassword;   //存储信息至 model

            string variablePassword = this.softdog.GetSoftPassword(); //加密狗读取密码
            byte[] bVariablePassword = Convert.FromBase64String(variablePassword);
            BytesConfusion.SourceDecrypt(bVariablePassword);
            variablePassword = Encoding.Unicode.GetString(bVariablePassword);
            model.VariablePassword = variablePassword;

            return model;
        }
    }
}

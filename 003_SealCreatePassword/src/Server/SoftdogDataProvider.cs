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

        private static Seal.SoftDog.BLL.SoftDog pwdKeeper = null;

        public SoftdogDataProvider()
        {
            this.softdog = new SoftDog();
            pwdKeeper = new Seal.SoftDog.BLL.SoftDog();
            pwdKeeper.Init("<SOFTDOG_PASSWORD>");
        }

        public override void InitDataSource(params object[] inputs)
        {
            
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

            string pwd = this.softdog.GetPassword();  //加密狗读取密码 base64 字符串
            byte[] b_PWD = Convert.FromBase64String(pwd); //base64字符串转化为可解密字节
            BytesConfusion.SourceDecrypt(b_PWD);  //解密
            pwd = Encoding.Unicode.GetString(b_PWD); //可读企业密码（Unicode）
            model.FixedPassword = pwd;   //存储信息至 model

            string pwd1 = this.softdog.GetSoftPassword(); //加密狗读取密码
            byte[] b_PWD1 = Convert.FromBase64String(pwd1);
            BytesConfusion.SourceDecrypt(b_PWD1);
            pwd1 = Encoding.Unicode.GetString(b_PWD1);
            model.VariablePassword = pwd1;

            return model;
        }
    }
}

/*
 * Runs the login window. On load it reads ClientConfig.xml from the startup folder. If password
 * login is off, it loads soft-dog data and pre-fills the name; otherwise it waits for a user name.
 * It then starts an update check in the background. The login button, or Enter, checks input along
 * one of two paths. On success it sets the public static connection string and organization before
 * closing this window and opening MainWindow modally. Window_Loaded must have set clientConfig
 * before btnLogin_Click runs, since the click handler reads it without a null check.
 */
using System;
using System.Data;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Microsoft.Win32;
using System.Data.OleDb;
using SealCreatePassword.Model;
using SealCreatePassword.Server;
using SealCreatePassword.Helper;
using Util.Controls;
using SealCreatePassword.UI;
using System.Dynamic;


namespace SealCreatePassword
{
    /// <summary>
    /// Login.xaml 的交互逻辑
    /// </summary>
    public partial class Login : Window
    {
        /// <summary>
        /// Filled only when password login is off; its CorpName fills the name box and its two
        /// passwords are compared at login.
        /// </summary>
        public static ModelSoftDogModel softdogData;
        /// <summary>
        /// Set in both modes just before MainWindow opens; in password mode it is also passed to
        /// GetSealAccount to look up local accounts.
        /// </summary>
        public static string connectionString;
        public static ModelClientConfig clientConfig;
        /// <summary>
        /// An ExpandoObject built from either the server's login reply or a matching local account;
        /// both paths give it an OldPassword member.
        /// </summary>
        public static dynamic organization;
        public Login()
        {
            InitializeComponent();
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                string filePath = System.Windows.Forms.Application.StartupPath + "\\ClientConfig.xml";
                // If reading the file or any later step here throws, the catch below shows the
                // message and closes the window.
                clientConfig = ClientConfig.ReadFile(filePath);
                tbTitle.Text = clientConfig.SystemName;

                // With password login off, the user is identified by the soft-dog data, so only
                // the password remains to be typed.
                if (!clientConfig.IsPassWordLogin)
                {
                    SoftdogDataProvider softdogDataProvider = new SoftdogDataProvider();
                    softdogDataProvider.InitDataSource("98213473");
                    softdogData = softdogDataProvider.GetData();
                    txtUserName.Text = softdogData.CorpName;
                    pswPassword.Focus();
                }
                else
                {
                    txtUserName.Focus();
                }

                SoftUpdateCheck checkUpdate = new SoftUpdateCheck(this);
                // Runs on a thread-pool task so the window stays responsive; an exception inside
                // it is not caught by the surrounding try.
                System.Threading.Tasks.Task.Factory.StartNew(() =>
                {
                    checkUpdate.UpdateCheck();
                });
            }
            catch (Exception ex)
            {
                // MessageBoxX takes its text and cancel option through static properties, so each
                // dialog in this class sets them just before ShowDialog.
                MessageBoxX confirm = new MessageBoxX();
                MessageBoxX.Message = ex.Message;
                MessageBoxX.IsCancel = false;
                confirm.ShowDialog();
                this.Close();
            }
        }
        private void btnLogin_Click(object sender, RoutedEventArgs e)
        {
            // Soft-dog mode: a non-empty password is accepted when it equals either FixedPassword
            // or VariablePassword.
            if (!clientConfig.IsPassWordLogin)
            {
                if (string.IsNullOrEmpty(pswPassword.Password))
                {
                    MessageBoxX confirm = new MessageBoxX();
                    MessageBoxX.Message = "密码不能为空！";
                    MessageBoxX.IsCancel = false;
                    confirm.ShowDialog();
                    pswPassword.Focus();
                }
                else if (pswPassword.Password.Equals(softdogData.FixedPassword) || pswPassword.Password.Equals(softdogData.VariablePassword))
                {
                    connectionString = string.Format("Provider=Microsoft.Jet.OLEDB.4.0;Data Source={0}\\SealUseInfo.mdb;Jet OLEDB:Database Password='SealUseInfo'", System.Windows.Forms.Application.StartupPath);

                    MainWindow win = new MainWindow();
                    // Close comes before ShowDialog, so the login window is already gone while
                    // MainWindow is shown modally.
                    this.Close();
                    win.ShowDialog();
                }
                else
                {
                    MessageBoxX confirm = new MessageBoxX();
                    MessageBoxX.Message = "密码错误，请重试！";
                    MessageBoxX.IsCancel = false;
                    confirm.ShowDialog();
                    pswPassword.Focus();
                    pswPassword.Password = "";
                }
            }
            else
            {
                // Password mode checks the user name first, then the password; an empty field
                // stops with a message and focus on that field.
                if (string.IsNullOrEmpty(txtUserName.Text))
                {
                    MessageBoxX confirm = new MessageBoxX();
                    MessageBoxX.Message = "请输入用户名！";
                    MessageBoxX.IsCancel = false;
                    confirm.ShowDialog();
                    txtUserName.Focus();
                }

                else if (string.IsNullOrEmpty(pswPassword.Password))
                {
                    MessageBoxX confirm = new MessageBoxX();
                    MessageBoxX.Message = "密码不能为空！";
                    MessageBoxX.IsCancel = false;
                    confirm.ShowDialog();
                    pswPassword.Focus();
                }
                else
                {
                    connectionString = string.Format("Provider=Microsoft.Jet.OLEDB.4.0;Data Source={0}\\SealUseInfo.mdb;Jet OLEDB:Database Password='SealUseInfo'", System.Windows.Forms.Application.StartupPath);
                    // The local accounts choose the route: with none stored, login is checked by
                    // the server; otherwise the input must match a stored account.
                    var organizationAccountList = ServerSealInfo.serverSealInfo.GetSealAccount(connectionString);

                    if (organizationAccountList == null || organizationAccountList.Count == 0)
                    {
                        string responseUrl = $@"{clientConfig.SealAddress}/Service/Api.aspx?Action=OrganizationLogin";
                        // The same 14-digit timestamp, year down to second, is sent as ProduceDate
                        // and used in hashing the password, so both must come from this one value.
                        string timeStamp = DateTime.Now.ToString("yyyyMMddHHmmss");
                        string result = System.HttpHelper.Post(responseUrl, new
                        {
                            OrganizationName = EncryptionHelper.EncroptionAES(txtUserName.Text.Trim()),
                            OrganizationPassword = EncryptionHelper.EncryptoSHA1(pswPassword.Password.Trim(), timeStamp),
                            ProduceDate = timeStamp,
                            SalecontractNo = EncryptionHelper.EncryptoMD5()
                        }, 300);
                        var res = System.SerializeHelper.JsonDesrialize<OrganizationLoginResult>(result);
                        // On failure the server's message is shown, the password cleared, and the
                        // method returns without opening the main window.
                        if (!res.Success)
                        {
                            MessageBoxX confirm = new MessageBoxX();
                            MessageBoxX.Message = res.Message;
                            MessageBoxX.IsCancel = false;
                            confirm.ShowDialog();
                            pswPassword.Focus();
                            pswPassword.Password = "";
                            return;
                        }
                        // Serializing res.Organization and reading it back as an ExpandoObject
                        // lets the next line add OldPassword as a new member, copied from
                        // OrganizationPassword.
                        organization = System.SerializeHelper.JsonDesrialize<ExpandoObject>(System.SerializeHelper.JsonSerialize(res.Organization));
                        organization.OldPassword = organization.OrganizationPassword;
                    }
                    else if (organizationAccountList.Exists(x => (x.Name == txtUserName.Text.Trim() || x.USCC == txtUserName.Text.Trim()) && x.Password == pswPassword.Password.Trim()))
                    {
                        // Repeats the Exists predicate: the trimmed name may match either Name or
                        // USCC, and the trimmed password must equal Password; Find returns the
                        // first match.
                        ModelSealAccount account = organizationAccountList.Find(x => (x.Name == txtUserName.Text.Trim() || x.USCC == txtUserName.Text.Trim()) && x.Password == pswPassword.Password.Trim());
                        // Copies account fields onto organization; unlike the server path,
                        // OldPassword comes from the stored account rather than the current
                        // password.
                        organization = new ExpandoObject();
                        organization.OrganizationName = account.Name;
                        organization.OrganizationUSCC = account.USCC;
                        organization.OrganizationId = account.Id;
                        organization.OrganizationPassword = account.Password;
                        organization.OldPassword = account.OldPassword;
                    }
                    else
                    {
                        MessageBoxX confirm = new MessageBoxX();
                        MessageBoxX.Message = "登录账号或密码错误";
                        MessageBoxX.IsCancel = false;
                        confirm.ShowDialog();
                        pswPassword.Focus();
                        pswPassword.Password = "";
                        return;
                    }
                    MainWindow win = new MainWindow();
                    this.Close();
                    win.ShowDialog();
                }
            }
        }
        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }
        private void Window_KeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            switch (e.Key)
            {
                case System.Windows.Input.Key.Enter:
                    // Passes null sender and args, which the click handler never reads, so Enter
                    // anywhere in the window triggers the same login checks.
                    this.btnLogin_Click(null, null);
                    break;
            }
        }
        private void Window_MouseDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            // Only a left-button press starts DragMove, letting the window be moved by dragging
            // any area that does not handle the click itself.
            if (e.ButtonState == System.Windows.Input.MouseButtonState.Pressed && e.ChangedButton == System.Windows.Input.MouseButton.Left)
            {
                this.DragMove();
            }
        }
    }
}

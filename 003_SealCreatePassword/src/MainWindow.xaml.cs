/*
 * Main window shown after login: it displays the unit and system names, keeps a date label
 * current, and opens a modal child window for each menu button. Every branch reads static state on
 * Login, and clientConfig.IsPassWordLogin chooses between the SoftDog data path (softdogData) and
 * the password path (organization). On the SoftDog path, a timer checks the SoftDog every two
 * seconds and ends the process when the check fails. The import button fetches the organization's
 * seals from the configured service and replaces the local seal records with those whose status
 * qualifies.
 */
using System;
using System.Collections.Generic;
using SealCreatePassword.UI;
using SealCreatePassword.Model;
using SealCreatePassword.Server;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Forms;

namespace SealCreatePassword
{
    /// <summary>
    /// MainWindow.xaml 的交互逻辑
    /// </summary>
    public partial class MainWindow : Window
    {
        /// <summary>
        /// Static, so every MainWindow instance shares it. It is a Windows Forms timer, so Tick is
        /// raised on the thread that started it, which lets Timer_Tick write tbTip directly.
        /// </summary>
        public static Timer timer = new Timer();
        /// <summary>
        /// Makes sure TimerBind registers the clock job with ThreadTimer at most once per window
        /// instance.
        /// </summary>
        private bool isTimerBinded = false;
        public MainWindow()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Requires that Login.clientConfig is set, along with softdogData in SoftDog mode or
        /// organization in password mode; a null member here throws during load.
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            if (!Login.clientConfig.IsPassWordLogin)
            {
                tbTip.Text = "密码管家已连接";
                tbUnitName.Text = Login.softdogData.CorpName;
                tbSystemName.Text = Login.clientConfig.SystemName;
                // Interval is in milliseconds, so 2000 runs Timer_Tick every two seconds, and only
                // in SoftDog mode.
                timer.Tick += new EventHandler(Timer_Tick);
                timer.Interval = 2000;
                timer.Start();
            }
            else
            {
                // Password login starts no SoftDog polling, so the tip is cleared and the
                // organization name captured at login is shown.
                tbTip.Text = "";
                tbUnitName.Text = Login.organization.OrganizationName;
                tbSystemName.Text = Login.clientConfig.SystemName;
            }
            // Called in both modes, so the date label updates however the user logged in.
            TimerBind();
        }

        /// <summary>
        /// When Init returns false, the SoftDog data is read again and its CorpId, CorpName and
        /// FixedPassword are compared with the values captured at login. If all three match, the
        /// tick returns quietly; otherwise a message is shown and the process ends. When Init
        /// returns true, the tick does nothing.
        /// </summary>
        private void Timer_Tick(object sender, EventArgs e)
        {
            try
            {
                SoftDog softDog = new SoftDog();
                bool isUse = softDog.Init("<softdog-password>");
                ModelSoftDogModel modelSoftDog = new ModelSoftDogModel();
                SoftdogDataProvider softdogDataProvider = new SoftdogDataProvider();
                if (isUse == false)
                {
                    softdogDataProvider.InitDataSource("<softdog-password>");
                    modelSoftDog = softdogDataProvider.GetData();
                    // All three comparisons use string Equals, which is case-sensitive. A null
                    // field in Login.softdogData throws here and is handled by the catch path,
                    // which also exits.
                    if (Login.softdogData.CorpId.Equals(modelSoftDog.CorpId) && Login.softdogData.CorpName.Equals(modelSoftDog.CorpName) && Login.softdogData.FixedPassword.Equals(modelSoftDog.FixedPassword)) { return; }
                    tbTip.Text = "密码管家未连接！";
                    MessageBoxX msg = new MessageBoxX();
                    MessageBoxX.Message = "密码管家已退出，系统即将关闭！";
                    MessageBoxX.IsCancel = false;
                    // ShowDialog blocks until the user closes the message, so Environment.Exit(0)
                    // runs only after acknowledgement and skips the window's normal close.
                    msg.ShowDialog();
                    Environment.Exit(0);
                }
            }
            catch
            {
                // Any exception from Init, InitDataSource or GetData is handled exactly like a
                // data mismatch.
                tbTip.Text = "密码管家未连接！";
                MessageBoxX msg = new MessageBoxX();
                MessageBoxX.Message = "密码管家已退出，系统即将关闭！";
                MessageBoxX.IsCancel = false;
                msg.ShowDialog();
                Environment.Exit(0);
            }
        }

        /// <summary>
        /// Adds a ThreadTimer job with Id "TimeShow" and Interval 1, then starts ThreadTimer. The
        /// handler marshals onto the UI thread because WPF elements such as tbkDate may only be
        /// changed on their owning thread.
        /// </summary>
        private void TimerBind()
        {
            if (isTimerBinded)
            {
                return;
            }

            isTimerBinded = true;

            ThreadTimer.Add(new TimerArgument
            {
                Id = "TimeShow",
                Interval = 1,
                IsRunning = false,
                Handler = new EventHandler((object sender, EventArgs args) =>
                {
                    try
                    {
                        // Invoke is synchronous, so an exception thrown inside the lambda reaches
                        // the catch below.
                        this.Dispatcher.Invoke((Action)(() =>
                        {
                            this.tbkDate.Text = Utils.GetComputerTime();
                        }));
                    }
                    catch (Exception ex)
                    {
                        // The error is reported, but the job stays registered and keeps running.
                        MessageBoxX msg = new MessageBoxX();
                        MessageBoxX.Message = ex.Message;
                        MessageBoxX.IsCancel = false;
                        msg.ShowDialog();
                    }
                })
            });

            ThreadTimer.Start();
        }

        private void rbImportData_Click(object sender, RoutedEventArgs e)
        {
            MessageBoxX msg = new MessageBoxX();
            MessageBoxX.Message = "是否导入数据源！";
            MessageBoxX.IsCancel = true;
            msg.ShowDialog();
            // selectBtn is a static value set by the dialog; any value other than "OK" leaves the
            // import undone.
            if (MessageBoxX.selectBtn.Equals("OK"))
            {
                try
                {
                    // The organization code comes from the SoftDog CorpId in SoftDog mode, or from
                    // the logged-in OrganizationId in password mode.
                    string organizationCode = string.Empty;
                    if (Login.clientConfig.IsPassWordLogin == false)
                    {
                        organizationCode = Login.softdogData.CorpId;
                    }
                    else
                    {
                        organizationCode = Login.organization.OrganizationId;
                    }
                    string url = Login.clientConfig.ServiceAddress + "/ApiGetOrganization";
                    // The anonymous object supplies organizationCode as the request parameter, and
                    // 300 is passed as the third argument of HttpHelper.Get. Parse or network
                    // errors fall through to the catch below.
                    ApiResult entity = SerializeHelper.JsonDesrialize<ApiResult>(HttpHelper.Get(url, new { organizationCode }, 300, null, null));
                    if (entity.Success == true)
                    {
                        // If Success is true but Seals is null or empty, the method ends without
                        // showing any message.
                        if (entity.Seals != null && entity.Seals.Count > 0)
                        {
                            List<ModelSealInfo> listSealInfo = new List<ModelSealInfo>();
                            // Items are dynamic and must expose SealStatus, SealId, SealContent
                            // and SealType; a missing member throws at runtime and is reported by
                            // the catch. For example, with 5 seals of which 3 are 已交付 or 已备案, 3
                            // records are kept.
                            foreach (dynamic item in entity.Seals)
                            {
                                ModelSealInfo sealInfo = new ModelSealInfo();
                                if (item.SealStatus.ToString().Equals("已交付") || item.SealStatus.ToString().Equals("已备案"))
                                {
                                    sealInfo.SealId = item.SealId.ToString();
                                    sealInfo.SealContent = item.SealContent.ToString();
                                    sealInfo.SealTypeName = item.SealType.ToString();
                                    listSealInfo.Add(sealInfo);
                                }
                            }
                            if (listSealInfo.Count > 0)
                            {
                                List<ModelSealInfo> listAddSealInfo = new List<ModelSealInfo>();
                                // Any non-null result from GetSealInfo, even an empty list,
                                // triggers deletion of all local seal records. Deletion happens
                                // before the insert, so the import replaces the records rather
                                // than merging them.
                                listAddSealInfo = ServerSealInfo.serverSealInfo.GetSealInfo(Login.connectionString);
                                if (listAddSealInfo != null)
                                {
                                    ServerSealInfo.serverSealInfo.DelectAllSealInfo(Login.connectionString);
                                }
                                // Only password mode also writes the organization's account row;
                                // SoftDog mode skips it.
                                if (Login.clientConfig.IsPassWordLogin)
                                {
                                    ServerSealInfo.serverSealInfo.AddAcountInfo(Login.connectionString, () => new { Id = Login.organization.OrganizationId, Name = Login.organization.OrganizationName, USCC = Login.organization.OrganizationUSCC, Password = Login.organization.OrganizationPassword });
                                }
                                bool result = ServerSealInfo.serverSealInfo.AddListSealInfo(Login.connectionString, listSealInfo);
                                // A false result produces no message.
                                if (result == true)
                                {
                                    MessageBoxX msgInfo = new MessageBoxX();
                                    MessageBoxX.Message = "数据源导入成功！";
                                    MessageBoxX.IsCancel = false;
                                    msgInfo.ShowDialog();
                                }
                            }
                            else
                            {
                                MessageBoxX msgInfo = new MessageBoxX();
                                MessageBoxX.Message = "未调取到数据信息！";
                                MessageBoxX.IsCancel = false;
                                msgInfo.ShowDialog();
                            }
                        }
                    }
                    else
                    {
                        MessageBoxX msgInfo = new MessageBoxX();
                        MessageBoxX.Message = "未调取到数据信息！";
                        MessageBoxX.IsCancel = false;
                        msgInfo.ShowDialog();
                    }
                }
                catch (Exception ex)
                {
                    MessageBoxX msgInfo = new MessageBoxX();
                    MessageBoxX.Message = ex.Message;
                    MessageBoxX.IsCancel = false;
                    msgInfo.ShowDialog();
                }
            }
        }

        /// <summary>
        /// This handler and those below open their window modally, blocking the main window until
        /// the child window closes.
        /// </summary>
        private void rbSeal_Click(object sender, RoutedEventArgs e)
        {
            WinAddDelectSeal win = new WinAddDelectSeal();
            win.ShowDialog();
        }

        private void rbDynamicPassword_Click(object sender, RoutedEventArgs e)
        {
            WinDynamicPassword win = new WinDynamicPassword();
            win.ShowDialog();
        }

        private void rbLogPassword_Click(object sender, RoutedEventArgs e)
        {
            WinLogPassword win = new WinLogPassword();
            win.ShowDialog();
        }

        private void rbModifyPassword_Click(object sender, RoutedEventArgs e)
        {
            WinModifyPassword win = new WinModifyPassword();
            win.ShowDialog();
        }

        private void rbResetPassword_Click(object sender, RoutedEventArgs e)
        {
            WinResetPassword win = new WinResetPassword();
            win.ShowDialog();
        }

        private void rbHelp_Click(object sender, RoutedEventArgs e)
        {
            WinHelp win = new WinHelp();
            win.ShowDialog();
        }

        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            // Close runs the normal WPF closing sequence, unlike the Environment.Exit calls in
            // Timer_Tick.
            this.Close();
        }

        private void Window_MouseDown(object sender, MouseButtonEventArgs e)
        {
            // DragMove throws unless the left button is pressed, so dragging starts only on a
            // left-button press.
            if (e.ButtonState == MouseButtonState.Pressed && e.ChangedButton == MouseButton.Left)
            {
                this.DragMove();
            }
        }
    }
}

/*
 * Loads seal types and runs a first search when the window opens, then lets the user re-query the
 * disposable-password history with the filter controls and export the rows shown in the grid.
 * Every handler reports errors through MessageBoxX, whose Message and IsCancel are set on the type
 * itself before ShowDialog, so they are shared by all its dialogs.
 */
using System;
using System.Data;
using System.Windows;
using System.Windows.Input;
using System.Collections.Generic;

namespace SealCreatePassword.UI
{
    /// <summary>
    /// WinLogPassword.xaml 的交互逻辑
    /// </summary>
    public partial class WinLogPassword : Window
    {
        public WinLogPassword()
        {
            InitializeComponent();
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            this.tbSealContent.Focus();

            // Formatting the date with a 00:00:00 time and parsing it back gives midnight seven
            // days ago, so the default range starts on a whole day.
            this.dpBeginTime.SelectedDate = DateTime.Parse(DateTime.Now.AddDays(-7).ToString("yyyy/MM/dd 00:00:00"));//系统时间
            // Start of tomorrow minus one second is 23:59:59 today, so records from later today
            // fall inside the range.
            this.dpFinishTime.SelectedDate = DateTime.Today.AddDays(1).AddSeconds(-1);

            try
            {
                DataTable dt = Server.ServerCodeSealType.serverSealType.GetSealType(Login.connectionString);
                if (dt != null)
                {
                    List<string> list = new List<string>();
                    for (int i = 0; i < dt.Rows.Count; i++)
                    {
                        list.Add(dt.Rows[i]["SealTypeName"].ToString());
                    }
                    this.cbSealType.ItemsSource = list;
                    // Index 0 preselects the first type, so the first search gets a type name to
                    // filter on.
                    this.cbSealType.SelectedIndex = 0;
                }
                // The window fills on open with the last seven days of records; a failure here
                // shows in the same error dialog as the type lookup.
                this.btnSelect_Click(sender, e);
            }
            catch (Exception ex)
            {
                MessageBoxX dlg = new MessageBoxX();
                MessageBoxX.Message = ex.Message;
                MessageBoxX.IsCancel = false;
                dlg.ShowDialog();
            }
        }

        private void btnReport_Click(object sender, RoutedEventArgs e)
        {
            // ItemsSource stays null until a search succeeds, so exporting before then does
            // nothing.
            if (this.dgSeals.ItemsSource == null) return;

            List<Model.ModelSealDisposableHistory> list = new List<Model.ModelSealDisposableHistory>();
            // Items follows the grid's current view order, and each row is copied into a new model
            // object before being handed to the report builder.
            for (int i = 0; i < this.dgSeals.Items.Count; i++)
            {
                Model.ModelSealDisposableHistory dis = new Model.ModelSealDisposableHistory();
                dis.SealId = ((Model.ModelSealDisposableHistory)this.dgSeals.Items[i]).SealId;
                dis.SealContent = ((Model.ModelSealDisposableHistory)this.dgSeals.Items[i]).SealContent;
                dis.SealTypeName = ((Model.ModelSealDisposableHistory)this.dgSeals.Items[i]).SealTypeName;
                dis.DueTime = ((Model.ModelSealDisposableHistory)this.dgSeals.Items[i]).DueTime;
                dis.CreateTime = ((Model.ModelSealDisposableHistory)this.dgSeals.Items[i]).CreateTime;
                dis.Note = ((Model.ModelSealDisposableHistory)this.dgSeals.Items[i]).Note;
                list.Add(dis);
            }
            string sFile = string.Empty;
            try
            {
                Server.PrintTable PrintTable = new Server.PrintTable();
                // sFile is passed by ref and the return value is not used; the message only names
                // the ReportTable folder beside the program.
                string sFileName = PrintTable.CreateTable(list, ref sFile);
                string dir = System.Windows.Forms.Application.StartupPath + "\\ReportTable";

                MessageBoxX dlg = new MessageBoxX();
                MessageBoxX.Message = string.Format("生成历史表成功，已保存到{0}", dir);
                MessageBoxX.IsCancel = false;
                dlg.ShowDialog();
            }
            catch
            {
                MessageBoxX dlg = new MessageBoxX();
                MessageBoxX.Message = "生成历史表时产生异常，可能是缺少Excel 插件！";
                MessageBoxX.IsCancel = false;
                dlg.ShowDialog();
            }
        }

        private void btnClear_Click(object sender, RoutedEventArgs e)
        {
            this.tbSealContent.Text = "";
        }

        private void btnSelect_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // These keys are the filter names the search reads; an empty text box, or no seal
                // type selected, is passed as an empty string.
                Dictionary<string, string> dic = new Dictionary<string, string>();
                dic.Add("SealContent", this.tbSealContent.Text);
                dic.Add("SealId", this.tbSealId.Text);
                dic.Add("SealTypeName", Convert.ToString(this.cbSealType.SelectedValue));
                // Nullable DateTime.ToString gives culture-formatted text, or an empty string when
                // no date is picked.
                dic.Add("StartTime", this.dpBeginTime.SelectedDate.ToString());
                dic.Add("EndTime", this.dpFinishTime.SelectedDate.ToString());
                List<Model.ModelSealDisposableHistory> listSealDis = new List<Model.ModelSealDisposableHistory>();
                listSealDis = Server.ServerSealDisposableHistory.serverSealDisposableHistory.SearchSealDisposableHistory(Login.connectionString, dic);

                // Clearing the source first makes the grid rebind, because a plain List raises no
                // change events.
                this.dgSeals.ItemsSource = null;
                this.dgSeals.ItemsSource = listSealDis;

            }
            catch (Exception ex)
            {
                MessageBoxX dlg = new MessageBoxX();
                MessageBoxX.Message = ex.Message;
                MessageBoxX.IsCancel = false;
                dlg.ShowDialog();
            }
        }

        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        private void Window_MouseDown(object sender, MouseButtonEventArgs e)
        {
            // DragMove only works while the left button is held down, so other buttons are
            // ignored.
            if (e.ButtonState == MouseButtonState.Pressed && e.ChangedButton == MouseButton.Left)
            {
                this.DragMove();
            }
        }
    }
}

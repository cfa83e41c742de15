/*
 * Downloads one remote file in parallel byte ranges and checks it against a given MD5. The
 * constructor sets up state, then Start reads the file length, splits it into one range per thread
 * and starts a background thread per range running DownFile. Each thread writes its range to its
 * own temp file and adds to the shared downloaded count and finished-thread count under locker.
 * The thread whose finish brings the count to thrdCount runs AllComplete, which joins the temp
 * files into the save path, deletes them and compares the MD5. The static Flag.ExceptionFlag lets
 * a failing thread stop the others.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Net;
using System.IO;
using System.Windows;

namespace UpdCommon
{
    /// <summary>
    /// 下载器
    /// </summary>
    public class DownLoader
    {
        //线程数
        private int thrdCount;
        //要下载的文件URL地址
        private string fileUrl;
        //要下载的文件的字节长度
        private long fileSize;
        //要下载的文件保存在本地名（不含路径）
        private string fileName;
        //要下载的文件的本地存储路径
        private string fileSaveFullpath;
        //MD5值
        private string fileMd5;
        //线程完成数
        private int completeThrdCount;
        //已经下载长度
        private volatile int downloadSize;
        //下载线程
        private Thread[] downThreads = null;
        //存储碎片文件路径
        private List<string> tmpFiles = new List<string>();
        //文件碎片读取位置标志
        private Dictionary<string, FileCutFlag> fileReadFlag = new Dictionary<string, FileCutFlag>();
        //线程锁定对象
        private object locker = new object();

        /// <summary>
        /// Set to true only at the end of AllComplete, after the MD5 matches, and reset to false by
        /// the constructor.
        /// </summary>
        private bool complete;
        /// <summary>
        /// 更新完成
        /// </summary>
        public bool Complete
        {
            get { return complete; }
            set { complete = value; }
        }

        /// <summary>
        /// 下载时发生错误
        /// </summary>
        public event ThreadExceptionEventHandler downException = null;
        /// <summary>
        /// 已下载大小
        /// </summary>
        public event DownFileEventHandler downSize = null;
        /// <summary>
        /// 下载完成
        /// </summary>
        public event DownFileCompleteEventHandler downComplete = null;
        /// <summary>
        /// 构造函数过程中直接初使化要下载的文件
        /// </summary>
        /// <param name="threadCount">下载要开启的线程数量</param>
        /// <param name="url">要下载的文件URL地址</param>
        /// <param name="saveFullpath">文件保存本地路径</param>
        /// <param name="serverFileMD5">服务端文件MD5</param>
        public DownLoader(int threadCount, string url, string saveFullpath, string serverFileMD5)
        {
            //线程数
            thrdCount = threadCount;
            // One slot per thread, so threadCount must be positive; Start divides the file size by
            // it.
            downThreads = new Thread[thrdCount];
            //要下载的文件URL地址
            fileUrl = url;
            //要下载的文件保存在本地路径
            fileSaveFullpath = saveFullpath;

            tmpFiles.Clear();
            fileReadFlag.Clear();
            //初使下载长度
            downloadSize = 0;
            //已完成线程数
            completeThrdCount = 0;
            //服务端MD5
            fileMd5 = serverFileMD5;
            //下载完成标识
            Complete = false;
            //清除上次下载留下的异常标志
            Flag.ExceptionFlag = false;
        }
        /// <summary>
        /// 已下载大小
        /// </summary>
        /// <param name="fileName">文件名称</param>
        /// <param name="downLength">已下载的文件字节大小</param>
        /// <param name="totalLength">远程文件字节大小</param>
        private void OnDownFile(string fileName, long downLength, long totalLength)
        {
            // BeginInvoke runs the handler on a thread-pool thread, so the download thread does
            // not wait for progress handlers.
            if (null != downSize)
                downSize.BeginInvoke(fileName, downLength, totalLength, null, null);
        }
        /// <summary>
        /// 原文件下载完成
        /// </summary>
        /// <param name="fileName"></param>
        private void OnDownComplete(string fileName)
        {
            // Also asynchronous, so handlers may run after AllComplete has already returned.
            if (null != downComplete)
                downComplete.BeginInvoke(fileName, null, null);
        }

        /// <summary>
        /// 开始下载文件
        /// </summary>
        public void Start()
        {
            //创建WEB访问对象
            HttpWebRequest hwr = HttpWebRequest.Create(fileUrl) as HttpWebRequest;
            // Only the response headers are used here, for the length and the final URI after any
            // redirect.
            HttpWebResponse hwrs = hwr.GetResponse() as HttpWebResponse;
            //获取要下载文件的长度
            fileSize = hwrs.ContentLength;
            //获取要下载的文件名称
            fileName = Path.GetFileName(hwrs.ResponseUri.ToString());
            // The probe response is released before the range requests are made.
            hwrs.Close(); hwr.Abort();

            //根据给出的线程数量，给每条线程的开始及结束位置赋值
            int everyPartSize = (int)(fileSize / thrdCount);//平均每条线程下载的文件长度
            // Example: 1003 bytes on 4 threads gives everyPartSize 250 and inclusive ranges 0-249,
            // 250-499, 500-749 and 750-1002, the last taking the 3-byte remainder.
            for (int i = 0; i < thrdCount; i++)
            {
                FileCutFlag readFlag = new FileCutFlag();
                readFlag.Start = i * everyPartSize;
                //除不尽的补到最后一条线程上处理
                if (i == thrdCount - 1)//是最后一条线程
                    readFlag.End = i * everyPartSize + everyPartSize + (int)(fileSize % thrdCount) - 1;
                else
                    readFlag.End = i * everyPartSize + everyPartSize - 1;

                //读取位置相连带下载线程一起实例化
                downThreads[i] = new Thread(DownFile);
                //给线程赋名（用于区分不同的线程）
                downThreads[i].Name = i.ToString();
                // Background threads do not keep the process alive if the application exits
                // mid-download.
                downThreads[i].IsBackground = true;
                //按线程名记录读取位置
                fileReadFlag.Add(downThreads[i].Name, readFlag);
                // The 100 ms pause gives each earlier thread a head start; if one has already
                // failed, the remaining threads are never started.
                Thread.Sleep(100);
                //如果发生异常则直接返回
                if (Flag.ExceptionFlag)
                    return;
                //启动线程
                downThreads[i].Start();
            }
        }
        #region 真正实现文件下载的线程方法
        /// <summary>
        /// 真正实现文件下载的线程方法
        /// </summary>
        private void DownFile()
        {
            // Each thread finds its range through its Name, which Start set to its index, and
            // writes to UpdateTemp under the application base directory as fileName_index.tmp.
            Stream hrs = null;//下载文件的网络读取流
            Stream fsWriter = null;//往文件写的流
            bool allDone = false;//是否最后一条完成的线程

            try
            {
                /*******实现文件指定位置读取开始*******/
                //获取要创建的临存文件的路径
                string path = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, string.Format("UpdateTemp\\{0}_{1}.tmp", fileName, Thread.CurrentThread.Name));
                //如果不存在则创建
                if (!Directory.Exists(Path.GetDirectoryName(path)))
                    Directory.CreateDirectory(Path.GetDirectoryName(path));
                //如果发生异常则直接返回
                if (Flag.ExceptionFlag)
                    return;
                //将创建的临时文件实现路径添加到路径容器
                lock (locker)
                    tmpFiles.Add(path);

                //创建WEB访问对象
                HttpWebRequest hwr = HttpWebRequest.Create(fileUrl) as HttpWebRequest;
                //设置开始读取及结束读取位置
                FileCutFlag readFlag = fileReadFlag[Thread.CurrentThread.Name];
                // The range is inclusive at both ends, matching the End values computed in Start.
                hwr.AddRange(readFlag.Start, readFlag.End);
                //获取响应信息
                HttpWebResponse hwrs = hwr.GetResponse() as HttpWebResponse;
                //获取返回的响应流
                hrs = hwrs.GetResponseStream();
                //创建写的文件流
                fsWriter = new FileStream(path, FileMode.Create);
                //创建读取缓冲区大小
                int bufferLength = UpdConfig.ReadConfig().BufferSize;
                // The buffer size comes from UpdConfig on every thread start.
                byte[] bufferArr = new byte[bufferLength];
                //读取返回流读到的字节
                int getLen = hrs.Read(bufferArr, 0, bufferArr.Length);
                //将读取流写到磁盘上的文件里
                while (getLen > 0)
                {
                    //如果发生异常则直接返回
                    if (Flag.ExceptionFlag)
                        break;

                    //统计已经实际下载的长度
                    lock (locker)
                        downloadSize += getLen;
                    // The total passed to the progress event is read after the lock is released,
                    // so it may already include other threads' bytes.
                    fsWriter.Write(bufferArr, 0, getLen);
                    //触发已保存文件信息事件
                    OnDownFile(fileName, downloadSize, fileSize);
                    // The pause after each chunk limits each thread to about one buffer per 100
                    // ms, e.g. a 4096-byte buffer gives roughly 40 KB/s per thread.
                    Thread.Sleep(100);
                    //继续读下一个写下一个
                    getLen = hrs.Read(bufferArr, 0, bufferLength);
                }
                //刷新
                fsWriter.Flush();

                //关闭文件读取流
                hrs.Close();
                //关闭文件写出流
                fsWriter.Close();

                // Increment and compare happen under one lock, so only the thread whose increment
                // makes the count equal thrdCount goes on to merge.
                lock (locker)
                    //线程完成数，最后完成的线程负责合并
                    allDone = ++completeThrdCount == thrdCount;
            }
            catch (Exception ex)
            {
                //当出现异常时将全局取消标志置为true
                Flag.ExceptionFlag = true;
                // The failing thread never incremented, so this decrement keeps the count below
                // thrdCount and no thread merges after a failure.
                lock (locker)
                    completeThrdCount--;

                //中止其它线程
                foreach (Thread t in downThreads)
                {
                    try
                    {
                        // The current thread and threads that have already ended are skipped; any
                        // error from Abort is ignored.
                        if (null != t && t != Thread.CurrentThread && t.ThreadState != ThreadState.Stopped && t.ThreadState != ThreadState.Aborted)
                            t.Abort();
                    }
                    catch { }
                }

                // The error is raised asynchronously with this downloader as sender.
                if (null != downException)
                    downException.BeginInvoke(this, new ThreadExceptionEventArgs(ex), null, null);
            }
            finally
            {
                // Streams already closed in the try block can be closed again; this covers early
                // exits and exceptions.
                if (null != hrs)
                    hrs.Close();
                if (null != fsWriter)
                    fsWriter.Close();
            }

            //所有线程都完成时
            if (allDone)
            {
                try
                {
                    // The merge runs outside the download try block, so its errors are reported
                    // here without aborting other threads.
                    AllComplete();
                }
                catch (Exception ex)
                {
                    Flag.ExceptionFlag = true;
                    if (null != downException)
                        downException.BeginInvoke(this, new ThreadExceptionEventArgs(ex), null, null);
                }
            }
        }
        /// <summary>
        /// 所有线程下载完成时合并临时文件
        /// </summary>
        private void AllComplete()
        {
            //如果不存在则创建
            if (!Directory.Exists(Path.GetDirectoryName(fileSaveFullpath)))
                Directory.CreateDirectory(Path.GetDirectoryName(fileSaveFullpath));

            //创建用于保存原文件的文件对象
            Stream fsOut = new FileStream(fileSaveFullpath, FileMode.Create);
            // Temp files are joined in the order their paths were added to tmpFiles.
            using (BinaryWriter bwOut = new BinaryWriter(fsOut))
            {
                for (int i = 0; i < tmpFiles.Count; i++)
                {
                    using (FileStream fsWriter = new FileStream(tmpFiles[i], FileMode.Open))
                    {
                        using (BinaryReader brWriter = new BinaryReader(fsWriter))
                        {
                            // Each temp file is read wholly into memory before being written out.
                            bwOut.Write(brWriter.ReadBytes((int)fsWriter.Length));
                            bwOut.Flush();
                        }
                    }
                }
            }
            fsOut.Close();
            fsOut.Dispose();

            //删除临时文件
            foreach (string path in tmpFiles)
            {
                // Temp files are removed before the check, so a failed check leaves only the
                // joined file.
                File.Delete(path);
            }

            //校验
            string md5 = FileHelper.GetMd5Hash(fileSaveFullpath);
            // An exact, case-sensitive string compare, so fileMd5 must use the same format as
            // FileHelper.GetMd5Hash.
            if (md5 != fileMd5)
            {
                // This exception reaches the handler in DownFile, which raises downException and
                // leaves Complete false.
                throw new Exception("文件校验未通过,这会导致系统运行不正常,请重新更新文件!");
            }

            //原文件下载完成
            OnDownComplete(fileName);
            //更新完成
            Complete = true;
        }

        #endregion
    }
}

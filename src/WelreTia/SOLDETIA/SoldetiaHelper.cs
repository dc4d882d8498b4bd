/*
 * Proxy and upload helpers built on ConnectionFactory. One turns the client's configured proxy
 * into a host:port string. The other gzip-compresses a file stream into the body of an HTTP
 * request and records the outcome only through ClientLogger.
 */
using System;
using Zenmevio.Utils;
using System.Net;
using System.IO.Compression;
using System.IO;
using Zenmevio.Client.Utils;

namespace WelreTia.SOLDETIA
{
    /// <summary>
    /// Feip用到的帮助类
    /// </summary>
    internal sealed class SoldetiaHelper
    {
        #region 代码代理相关

        //获取IE代理设置
        internal static string GetProxyString()
        {
            IWebProxy proxy = Zenmevio.Client.Base.ConnectionFactory.WebProxy;
            if (proxy == null)
                return string.Empty;
            
            WebProxy wp = proxy as WebProxy;
            
            if (wp != null)
                return string.Format("{0}:{1}", wp.Address.Host, wp.Address.Port);
            //修改的时候可能用的就不是WebProxy了，从IE配置文件中读取
            string host;
            int? port;

            // If the setting is read but port comes back null, the null formats as empty and the
            // result ends in a bare colon.
            if (IeConfig.ReadIeHttpProxySetting(out host, out port))
                return string.Format("{0}:{1}", host, port);

            return string.Empty;
        }

        #endregion


        internal static void UploadSoldetiaFile(FileStream stream, string urlUpload, string fileName)
        {
            try
            {
                ClientLogger.WriteGeneral("上传Feip文件", fileName);

                HttpWebRequest request = null;

                byte[] buffer = new byte[2048];
                int iResult = 0;

                
                request = Zenmevio.Client.Base.ConnectionFactory.CreateHttpWebRequest(urlUpload, null, true, false);

                //用GZIP进行压缩
                using (Stream postData= request.GetRequestStream())
                using (GZipStream gZipStream = new GZipStream(postData, CompressionMode.Compress, true))
                {
                    // Reads from the stream's current position in 2048-byte chunks; the stream is
                    // neither rewound nor closed here, so the caller keeps ownership.
                    while ((iResult = stream.Read(buffer, 0, buffer.Length)) > 0)
                    {
                        gZipStream.Write(buffer, 0, iResult);
                    }
                }
                
                // By this point both usings have closed. Disposing the GZipStream first writes its
                // final compressed block, then the request stream closes, and the body must be
                // complete before GetResponse is called.
                if (request != null)
                {


                    // HttpWebRequest.GetResponse throws WebException for error statuses such as
                    // 404 or 500, so those reach the catch block rather than the else branch.
                    using (HttpWebResponse response = (HttpWebResponse)request.GetResponse())
                    {

                        HttpStatusCode repCode = response.StatusCode;
                        if (repCode == HttpStatusCode.OK)
                        {
                            ClientLogger.WriteGeneral("上传Feip文件成功", fileName);
                        }
                        else
                        {
                            ClientLogger.WriteGeneral("上传Feip文件失败", string.Format("应答码：{0}。", response.StatusCode));
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Every exception is logged and swallowed, so callers get no signal that the
                // upload failed.
                ClientLogger.WriteException(ex);
            }
        }
    }
}

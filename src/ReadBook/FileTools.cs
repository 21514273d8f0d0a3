/*
 * Uploads one byte array to a URL as a multipart form part named "files", carrying only the file
 * name taken from fileNamePath, and reports progress as a percent string. UploadFiles forwards to
 * UploadHttp, which builds a BestHTTP request through NetWorkManager.CreateMessage; that call
 * receives the success and failure callbacks, so the response handling happens there. UploadUnity
 * is a coroutine that sends the same form through UnityWebRequest, and it runs only when a caller
 * starts it with StartCoroutine.
 */
using System;
using SolreLor;
using UnityEngine;
using UnityEngine.Networking;
using BestHTTP;
using BestHTTP.Forms;
using System.IO;
using System.Collections;

namespace ReadBook
{
    public class FileTools : TSingleton<FileTools>
    {

        /// <summary>
        /// The progress callback is optional here and comes last, while UploadHttp takes it before
        /// failAction, so the arguments are reordered when forwarded.
        /// </summary>
        public void UploadFiles(string PathUrl, byte[] data, string fileNamePath, Action<string> succAction, Action failAction, Action<string> prossAction = null)
        {
            UploadHttp(PathUrl, data, fileNamePath, succAction, prossAction,failAction);
        }

        public void UploadHttp(string PathUrl, byte[] data, string fileNamePath, Action<string> succAction, Action<string> prossAction, Action failAction)
        {
                LogUtils.Log("开始上传" + fileNamePath);
                // Boundary text is the current tick count in hex, for example 255 ticks gives
                // "----------ff".
                String boundary = "----------" + DateTime.Now.Ticks.ToString("x");
                try
                {
                    // Null data returns silently after the start log, with no callback invoked.
                    if (data == null)
                    {
                        return;
                    }

                    var req = NetWorkManager.CreateMessage(HTTPMethods.Post, PathUrl, succAction, failAction);
                    req.AddHeader("Content-Type", "multipart/form-data; boundary=" + boundary);
                    // A slow upload can run up to 90 seconds before the request times out.
                    req.Timeout = TimeSpan.FromSeconds(90);

                    HTTPMultiPartForm form = new HTTPMultiPartForm();
                    form.AddBinaryData("files", data, Path.GetFileName(fileNamePath));

                    req.SetForm(form);
                    req.OnUploadProgress = (httpRequest, uploaded, length) =>
                    {
                        // Truncated to whole percent, so 512 of 2048 bytes gives 25.0 and the text
                        // "25%".
                        float ff = (uploaded / (float) length) * 100;
                        prossAction?.Invoke(StringUtils.LinkText(((int)ff).ToString(), "%"));
                    };
                    req.Send();
                }
                catch
                {
                    // Exceptions while building or sending are only logged; failAction is not
                    // invoked here.
                    Debug.LogError("UploadFiles fail");
                }
        }

        IEnumerator UploadUnity(string PathUrl, byte[] data, string fileNamePath, Action<string> succAction, Action<string> prossAction, Action failAction)
        {
            String boundary = "----------" + DateTime.Now.Ticks.ToString("x");
            WWWForm form = new WWWForm();
            form.AddBinaryData("files", data, Path.GetFileName(fileNamePath));
            UnityWebRequest www = UnityWebRequest.Post(PathUrl, form);
            www.SetRequestHeader("Content-Type", "multipart/form-data; boundary=" + boundary);
            yield return www.SendWebRequest();
            while (!www.isDone)
            {
                int mss = (int)(www.downloadProgress * 100);
                prossAction?.Invoke(StringUtils.LinkText(mss.ToString(), "%"));
                yield return 1;
            }
            if (www.isHttpError || www.isNetworkError)
            {
                LogUtils.Log("uploadfile" + www.error);
                failAction?.Invoke();
            }
            else
            {
                // The response body is decoded as UTF-8 text and passed to succAction.
                succAction?.Invoke(System.Text.Encoding.UTF8.GetString(www.downloadHandler.data));
                Debug.LogError("uploadfile Uploaded  = " + System.Text.Encoding.UTF8.GetString(www.downloadHandler.data));
            }
        }
    }
}

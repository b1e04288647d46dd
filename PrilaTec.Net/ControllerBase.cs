/*
 * Serves as the shared request pipeline for every controller. Post packs the parameters into form
 * fields, runs the HTTP call inside this instance's task queue, parses the JSON envelope into
 * ResponseResult<T> and routes the outcome. A success status delivers data to successAction
 * through the WPF dispatcher. A failed status delivers the message, or the code when isCode is
 * set. Parse and transport failures are logged and reach errorAction as an exception message.
 */
using PrilaTec.Utility;
using System;
using System.Collections.Specialized;
using System.Windows;

namespace PrilaTec.Net
{
    public class ControllerBase
    {
        /// <summary>
        /// An instance field, so each controller object owns its own queue.
        /// </summary>
        private AsyncTaskQueue asyncTaskQueue = new AsyncTaskQueue() { AutoCancelPreviousTask = false, UseSingleThread = false };

        /// <summary>
        /// Declared async void, so callers cannot await it or catch from it. Every outcome comes
        /// back only through the two callbacks.
        /// </summary>
        protected async void Post<T>(string url, string method, ParamBase param, Action<T> successAction, Action<string> errorAction, bool isCode = false)
        {
            NameValueCollection nvc = new NameValueCollection();
            nvc.Add("method", method);
            nvc.Add("content", JSONHelper.JsonSerializer(param));
            // The uid is sent a second time here, as its own form field next to the serialized
            // content.
            nvc.Add("uid", param.uid);
            ResponseResult<T> result = null;
            string resultStr = string.Empty;
            try
            {
                await this.asyncTaskQueue.Run<int>(() =>
                {
                    resultStr = HttpHelper.Post(url, nvc);
                    try
                    {
                        // Any parse failure, an empty reply included, is logged with its stack
                        // trace and turned into one fixed message, so callers never see the raw
                        // parser error.
                        result = JSONHelper.DeserializeObject<ResponseResult<T>>(resultStr);
                        if (result == null) throw new Exception("请求服务器数据失败.");
                    }
                    catch (Exception ex)
                    {
                        LogHelper.WriteErrToFile("ControllerBase", "Post", ex.StackTrace);
                        throw new Exception("请求服务器数据失败.");
                    }

                    if (result.IsSuccess)
                    {
                        Application.Current.Dispatcher.Invoke(new Action(delegate()
                        {
                            successAction?.Invoke(result.data);
                        }));
                    }
                    else
                    {
                        // The error callback runs on the UI thread as the success callback does.
                        Application.Current.Dispatcher.Invoke(new Action(delegate()
                        {
                            // isCode chooses which field reaches the caller: result.code for the
                            // device calls that set it, result.message otherwise.
                            if(isCode) errorAction?.Invoke(result.code);
                            else errorAction?.Invoke(result.message);
                        }));
                    }
                    return 1;
                });
            }
            catch (AggregateException ex)
            {
                // These catch blocks call errorAction directly, without Dispatcher.Invoke, on
                // whatever context the await resumes on. For a parse failure, the text passed is
                // the fixed message thrown above.
                errorAction?.Invoke(ex.InnerException.Message);
                LogHelper.WriteErrToFile("ControllerBase", "Post", ex.InnerException.Message);
            }
            catch (Exception ex)
            {
                errorAction?.Invoke(ex.Message);
                LogHelper.WriteErrToFile("ControllerBase", "Post", ex.Message);
            }
        }
    }
}

/*
 * Issues book-catalog queries through the inherited Post from one shared instance created on first
 * use. Four methods post to ApiDictionary.serverUrl, while GetLibraryTopicNames posts to
 * ApiDictionary.serverHomeUrl. Each method returns immediately and answers through its callbacks.
 */
using PrilaTec.Net.Params;
using PrilaTec.Net.Response;
using PrilaTec.Base;
using System;
using System.Collections.Generic;

namespace PrilaTec.Net.Controller
{
    public class FindBookController : ControllerBase
    {
        private static FindBookController instence;

        public static FindBookController Instence
        {
            get
            {
                // The first read creates the instance; later reads reuse it together with its
                // request queue.
                if (instence == null) instence = new FindBookController();
                return instence;
            }
        }

        public void GetLibraryBooks(ParamGetLibraryBooks param, Action<ResponseGetLibraryBooks> successAction, Action<string> errorAction = null)
        {
            Post(ApiDictionary.serverUrl, ApiDictionary.getLibraryBooks, param, successAction, errorAction);
        }

        public void SelectLibraryBooks(ParamSelectLibraryBooks param, Action<ResponseSelectLibraryBooks> successAction, Action<string> errorAction = null)
        {
            Post(ApiDictionary.serverUrl, ApiDictionary.selectLibraryBooks, param, successAction, errorAction);
        }

        /// <summary>
        /// Takes no parameter and sends a new empty ParamBase, so uid is null both in the
        /// serialized content and in the separate uid form field.
        /// </summary>
        public void SelectTopicClass(Action<List<ResponseSelectTopicClass>> successAction, Action<string> errorAction = null)
        {
            Post(ApiDictionary.serverUrl, ApiDictionary.selectTopicClass, new ParamBase(), successAction, errorAction);
        }

        /// <summary>
        /// The reply's data is read as a list of ResponseSelectSubDomainClass entries.
        /// </summary>
        public void SelectSubDomainClass(ParamSelectSubDomainClass param, Action<List<ResponseSelectSubDomainClass>> successAction, Action<string> errorAction = null)
        {
            Post(ApiDictionary.serverUrl, ApiDictionary.selectSubDomainClass, param, successAction, errorAction);
        }

        public void GetLibraryTopicNames(ParamGetLibraryTopicNames param,Action<ResponseGetLibraryTopicNames> successAction,Action<string> errorAction = null)
        {
            Post(ApiDictionary.serverHomeUrl, ApiDictionary.getLibraryTopicNames, param, successAction, errorAction);
        }
    }
}

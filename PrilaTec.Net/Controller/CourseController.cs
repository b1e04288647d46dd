/*
 * Exposes three course and schedule requests through one shared instance created on first use.
 * Each method hands its parameter object, its callbacks and an endpoint name to the inherited
 * Post, always against ApiDictionary.serverHomeUrl, and returns at once. Results arrive later
 * through successAction or errorAction.
 */
using PrilaTec.Net.Response;
using PrilaTec.Net.Params;
using PrilaTec.Base;
using System;
using System.Collections.Generic;

namespace PrilaTec.Net.Controller
{
    public class CourseController : ControllerBase
    {
        /// <summary>
        /// Backing field for the shared instance; it stays null until Instence is first read.
        /// </summary>
        private static CourseController instence;

        public static CourseController Instence
        {
            get
            {
                // Created on the first read and returned unchanged afterwards, so callers share
                // one object and its request queue.
                if (instence == null) instence = new CourseController();
                return instence;
            }
        }

        public void QuerySchedulePermission(ParamQuerySchedulePermission param, Action<ResponseQuerySchedulePermission> successAction, Action<string> errorAction = null)
        {
            Post(ApiDictionary.serverHomeUrl, ApiDictionary.querySchedulePermission, param, successAction, errorAction);
        }

        public void QueryClassList(ParamQueryClassList param, Action<List<ResponseQueryClassList>> successAction, Action<string> errorAction = null)
        {
            Post(ApiDictionary.serverHomeUrl, ApiDictionary.queryClassList, param, successAction, errorAction);
        }

        public void QueryScheduleByClassAndDate(ParamQueryScheduleByClassAndDate param, Action<ResponseQueryScheduleByClassAndDate> successAction, Action<string> errorAction = null)
        {
            Post(ApiDictionary.serverHomeUrl, ApiDictionary.queryScheduleByClassAndDate, param, successAction, errorAction);
        }
    }
}

/*
 * Adds no fields; the constructor only sets the inherited uid.
 */
using System;

namespace PrilaTec.Net.Params
{
    [Serializable]
    public class ParamQueryClassList : ParamBase
    {
        public ParamQueryClassList(string uid)
        {
            this.uid = uid;
        }
    }
}

/*
 * Holds a pair of string callbacks and routes a result message to the success one or the failure
 * one. Either callback may be null, and that outcome's message is then dropped without error.
 */
using System;

namespace SelleDor.Unity
{
    public class PPEventHandler
    {
        private Action<string> success;

        private Action<string> fail;

        public PPEventHandler(Action<string> success, Action<string> fail)
        {
            this.success = success;
            this.fail = fail;
        }

        public void Success(string msg)
        {
            if (success != null)
            {
                success(msg);
            }
        }

        public void Fail(string msg)
        {
            if (fail != null)
            {
                fail(msg);
            }
        }
    }
}
